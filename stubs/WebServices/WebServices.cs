// Replacement of the two web services that the app calls and that can't be reached here, on one loopback
// server: the geocode service (SOAP ReverseGeocode: the nearest place of places.tsv within about a
// degree) and the emergency numbers service (the numbers.tsv line of the country). The app keeps its own
// URLs: Start() points the HTTP proxy setting at this server.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace WebServices
{
    public static class Server
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Contracts = "http://dev.virtualearth.net/webservices/v1/geocode/contracts";
        static readonly XNamespace Geocode = "http://dev.virtualearth.net/webservices/v1/geocode";
        static readonly XNamespace Common = "http://dev.virtualearth.net/webservices/v1/common";

        public static WebApplication Start()
        {
            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            builder.Logging.ClearProviders();
            WebApplication app = builder.Build();
            string[][] places = Read("places.tsv");
            string[][] numbers = Read("numbers.tsv");

            app.MapPost("/webservices/v1/geocodeservice/GeocodeService.svc", async (HttpRequest request) =>
            {
                XElement envelope = await XElement.LoadAsync(request.Body, LoadOptions.None, request.HttpContext.RequestAborted);
                double latitude = (double)envelope.Descendants(Common + "Latitude").Single();
                double longitude = (double)envelope.Descendants(Common + "Longitude").Single();
                // no place within about a degree (at sea, say): no result
                string[] place = places.Where(p => Distance(latitude, longitude, p) < 1).OrderBy(p => Distance(latitude, longitude, p)).FirstOrDefault();
                XElement answer = new XElement(Soap + "Envelope", new XElement(Soap + "Body",
                    new XElement(Contracts + "ReverseGeocodeResponse", new XElement(Contracts + "ReverseGeocodeResult",
                        new XElement(Geocode + "Results", place == null ? null : new XElement(Common + "GeocodeResult", new XElement(Common + "Address",
                            new XElement(Common + "CountryRegion", place[2]),
                            new XElement(Common + "FormattedAddress", place[3]))))))));
                return Results.Text(answer.ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8");
            });

            app.MapGet("/distressmanager/emergencycontactnumbers.aspx", (string country) =>
            {
                string[] line = numbers.FirstOrDefault(n => n[0].Replace(" ", "") == country);
                return line == null ? "not found" : "<RESPONSE><POLICE>" + line[1] + "</POLICE><FIRE>" + line[2] + "</FIRE><MEDICAL>" + line[3] + "</MEDICAL></RESPONSE>";
            });

            app.StartAsync().Wait();
            WebProxy proxy = new WebProxy(app.Urls.First());
            HttpClient.DefaultProxy = proxy;
            WebRequest.DefaultWebProxy = proxy;
            return app;
        }

        static string[][] Read(string name)
        {
            using (StreamReader reader = new StreamReader(typeof(Server).Assembly.GetManifestResourceStream("WebServices." + name)))
            {
                return reader.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(line => line.Split('\t')).ToArray();
            }
        }

        // squared degrees on a local flat map: enough to tell the nearest place
        static double Distance(double latitude, double longitude, string[] place)
        {
            double placeLatitude = double.Parse(place[0], CultureInfo.InvariantCulture);
            double placeLongitude = double.Parse(place[1], CultureInfo.InvariantCulture);
            double east = (longitude - placeLongitude) * Math.Cos(latitude * Math.PI / 180);
            return east * east + (latitude - placeLatitude) * (latitude - placeLatitude);
        }
    }
}
