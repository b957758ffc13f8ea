/*
 * Runs the emergency page: it finds the device position, turns it into an address and local
 * emergency numbers, then sends alerts by call, SMS, email or status sharing. Control flows
 * through a chain of asynchronous callbacks: the position watcher fills the coordinate text and
 * map link, then starts a reverse geocode request. Its completion fills country and address and
 * starts a web download, and that download fills the police, fire and medical numbers. Those text
 * blocks and the map link are the shared state that the call, SMS, email and share handlers read
 * when clicked, so each alert uses whatever the chain has filled in so far.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO;
using Microsoft.Phone.Tasks;
using System.Xml.Linq;
using System.Device.Location;
using Microsoft.Phone.Controls.Maps;
using emMango.GeoServiceRef;

namespace emMango
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// This value is sent as the credentials ApplicationId on every reverse geocode request
        /// built in watcher_PositionChanged.
        /// </summary>
        const string BingMapsKey = "YOUR_BING_MAPS_KEY";
        /// <summary>
        /// One task instance serves all three call buttons; each button sets DisplayName and
        /// PhoneNumber before calling Show.
        /// </summary>
        PhoneCallTask callTask;
        /// <summary>
        /// Stays null until GetCurrentLocation creates it; the checkbox handlers use that null to
        /// choose between creating a watcher and restarting or stopping the existing one.
        /// </summary>
        GeoCoordinateWatcher watcher;
        /// <summary>
        /// A single popup is reused for the contact screen, and OnBackKeyPress reads its IsOpen
        /// state.
        /// </summary>
        Popup urlScreen;

        // Constructor
        public MainPage()
        {
            InitializeComponent();
            this.Loaded += new System.Windows.RoutedEventHandler(MainPage_Loaded);

            CheckLocationApi.Checked += new RoutedEventHandler(CheckLocationApi_Checked);
            CheckLocationApi.Unchecked += new RoutedEventHandler(CheckLocationApi_Unchecked);


            callTask = new PhoneCallTask();
            urlScreen = new Popup();


            // When there is no network, HasNetwork has already shown its message, and no watcher
            // is created here.
            if (HasNetwork())
            {
                // IsChecked is a nullable bool; its text "True" or "False" is parsed back to a
                // bool, and a null value gives empty text, which Boolean.Parse does not accept.
                if (Boolean.Parse(CheckLocationApi.IsChecked.ToString()))
                {
                    GetCurrentLocation();
                }
                else
                {
                    MessageBox.Show("please enable location in settings tab first...");
                }
            }
        }

        private void CheckLocationApi_Checked(object sender, RoutedEventArgs e)
        {
            // A watcher that already exists is restarted with its handlers still attached;
            // otherwise GetCurrentLocation builds one and checks the box state again.
            if (watcher != null)
            {
                watcher.Start();
            }
            else
            {
                GetCurrentLocation();
            }
        }

        private void CheckLocationApi_Unchecked(object sender, RoutedEventArgs e)
        {
            // With no watcher created yet, unchecking does nothing and shows no message.
            if (watcher != null)
            {
                watcher.Stop();
                MessageBox.Show("location disabled...");
            }
        }

        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("location API is being used for getting the user's current geo-cordinates and reverse geo code them to get the user's address. Location data will be sent along with your emergency alerts. You can disable the location API from the settings tab");
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // While the popup is open, the back key only closes it, and setting Cancel keeps the
            // page from navigating away.
            if (urlScreen.IsOpen)
            {
                urlScreen.IsOpen = false;
                e.Cancel = true;
            }
            else
            {
                base.OnBackKeyPress(e);
            }
        }
        private bool HasNetwork()
        {
            // Every caller that gets false has already shown the message, so a caller that checks
            // twice can show it twice.
            if (NetworkInterface.GetIsNetworkAvailable() == false)
            {
                MessageBox.Show("oops..no internet connection is available!");
                return false;
            }
            return true;
        }

        void watcher_PositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
        {
            // The checkbox is read again here, so a position event that arrives while location is
            // unchecked triggers no lookup.
            if (Boolean.Parse(CheckLocationApi.IsChecked.ToString()))
            {
                GeoCoordinate coord = e.Position.Location;

                // The format keeps five decimals, e.g. 47.6097 becomes "47.60970", and the same
                // strings appear in both the coordinate text and the map link.
                string latitude = coord.Latitude.ToString("0.00000");
                string longitude = coord.Longitude.ToString("0.00000");
                textblockCood.Text = latitude + ", " + longitude;
                string googleMapsUrl = "http://maps.google.com/maps?q=" + latitude + "," + longitude;
                // The SMS, email and share handlers read this link, so it reflects the latest
                // position that came through this handler.
                mapsUrlLink.NavigateUri = new Uri(googleMapsUrl, UriKind.Absolute);
                mapsUrlLink.Content = "click to view map";

                // The request uses the full-precision coordinates rather than the rounded strings
                // shown on screen.
                ReverseGeocodeRequest rgc = new ReverseGeocodeRequest();
                rgc.Credentials = new Microsoft.Phone.Controls.Maps.Credentials();
                rgc.Credentials.ApplicationId = BingMapsKey;
                Microsoft.Phone.Controls.Maps.Platform.Location ncoord = new Microsoft.Phone.Controls.Maps.Platform.Location();
                ncoord.Latitude = coord.Latitude;
                ncoord.Longitude = coord.Longitude;
                rgc.Location = ncoord;

                // Each position change creates a new client and request; the completion handler
                // writes its result into the shared text blocks.
                GeocodeServiceClient gclient = new GeocodeServiceClient("BasicHttpBinding_IGeocodeService");
                gclient.ReverseGeocodeCompleted += new EventHandler<ReverseGeocodeCompletedEventArgs>(geocodeService_ReverseGeocodeCompleted);
                gclient.ReverseGeocodeAsync(rgc);

            }
            else
            {
                MessageBox.Show("please enable location in settings tab first...");
            }
        }

        private void geocodeService_ReverseGeocodeCompleted(object sender, ReverseGeocodeCompletedEventArgs e)
        {
            // Only the first result is used; with an error or an empty result list, the address,
            // country and numbers keep their earlier values.
            if (e.Error == null && e.Result.Results.Count > 0)
            {
                textblockCountry.Text = e.Result.Results[0].Address.CountryRegion;
                textblockAddress.Text = e.Result.Results[0].Address.FormattedAddress.ToString();
                // The number lookup starts only after the country text is set, because
                // GetEmergnecyContactNumbers builds its query from that text.
                GetEmergnecyContactNumbers();
            }
        }
        private void watcher_StatusChanged(object sender, GeoPositionStatusChangedEventArgs e)
        {
            // Only the Disabled and NoData statuses change anything, and nothing is shown at all
            // while no network is available.
            if (HasNetwork())
            {
                switch (e.Status)
                {
                    case GeoPositionStatus.Disabled:
                        MessageBox.Show("gps is disabled / unsupported...");
                        break;
                    case GeoPositionStatus.NoData:
                        textblockCood.Text = "location not available";
                        break;
                }
            }
        }

        private void menuEmergencyContact_Click(object sender, EventArgs e)
        {
            // The page ignores touches while the popup is open; the Closed handler below turns hit
            // testing back on.
            this.IsHitTestVisible = false;

            // The popup content gets this page as its argument.
            urlScreen.Child = new UrlPopup(this);
            urlScreen.IsOpen = true;

            // Set Popup Position
            urlScreen.VerticalOffset = 70;
            // These offsets place the popup 70 units down and 35 units right.
            urlScreen.HorizontalOffset = 35;

            // Closing the popup in any way, including the back key, restores input to the page.
            urlScreen.Closed += (s1, e1) => { this.IsHitTestVisible = true; };
        }

        private void GetCurrentLocation()
        {
            // A new watcher replaces any earlier one; callers only reach this point when watcher
            // is null or from the constructor.
            watcher =
                new GeoCoordinateWatcher(GeoPositionAccuracy.Default);

            // Position events come only after a move of at least 20 metres, which also limits how
            // often reverse geocode requests are sent.
            watcher.MovementThreshold = 20; // meters

            // Handlers are attached before Start, so the first status and position events are not
            // missed.
            watcher.StatusChanged += new EventHandler<GeoPositionStatusChangedEventArgs>(watcher_StatusChanged);
            watcher.PositionChanged += new EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>>(watcher_PositionChanged);
            if (HasNetwork())
            {
                if (Boolean.Parse(CheckLocationApi.IsChecked.ToString()))
                {
                    watcher.Start();
                }
                else
                {
                    MessageBox.Show("please enable location in settings tab first...");
                }
            }
        }

        private void HowToAppBarButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/howtouse.xaml", UriKind.Relative));
        }

        private void AboutAppBarButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/about.xaml", UriKind.Relative));
        }

        private void GetEmergnecyContactNumbers()
        {
            // Spaces are removed from the country name, e.g. "United States" becomes
            // "UnitedStates" in the query.
            string uri = "http://emergencynumbers.example/distressmanager/emergencycontactnumbers.aspx?country=" + textblockCountry.Text.Replace(" ", "").Trim();
            WebClient wc = new WebClient();
            wc.DownloadStringCompleted += new DownloadStringCompletedEventHandler(wc_DownloadStringCompleted);
            wc.DownloadStringAsync(new Uri(uri));
        }
        private void wc_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // A failed download leaves the three number text blocks as they were, with no message.
            if (e.Error != null)
            {
                return;
            }

            // Only the first line of the response is used; it holds either the literal text "not
            // found" or an XML document.
            var getresponse = e.Result.Split('\n')[0];

            if (getresponse == "not found")
            {
                textblockPolice.Text = "not found";
                textblockMedical.Text = "not found";
                textblockFire.Text = "not found";
            }
            else
            {
                // Each RESPONSE element gives one police, fire and medical triple; with several,
                // the last one written wins, and with none the text blocks stay unchanged.
                XDocument XMLdoc = XDocument.Parse(getresponse);
                var result = from resp in XMLdoc.Descendants("RESPONSE")
                             select new
                             {
                                 police = resp.Element("POLICE").Value,
                                 fire = resp.Element("FIRE").Value,
                                 medical = resp.Element("MEDICAL").Value
                             };
                foreach (var item in result)
                {
                    textblockFire.Text = item.fire;
                    textblockMedical.Text = item.medical;
                    textblockPolice.Text = item.police;
                }
            }
        }
        private void policeButton_Click(object sender, RoutedEventArgs e)
        {
            callTask.DisplayName = "police";
            // The number dialed is whatever the text block holds at click time, trimmed, including
            // text such as "not found".
            callTask.PhoneNumber = textblockPolice.Text.Trim();
            callTask.Show();
        }

        private void fireButton_Click(object sender, RoutedEventArgs e)
        {
            callTask.DisplayName = "fire";
            callTask.PhoneNumber = textblockFire.Text.Trim();
            callTask.Show();
        }

        private void medicalButton_Click(object sender, RoutedEventArgs e)
        {
            callTask.DisplayName = "medical";
            callTask.PhoneNumber = textblockMedical.Text.Trim();
            callTask.Show();
        }
        private void btnSMS_Click(object sender, RoutedEventArgs e)
        {
            IsolatedStorageFileStream fileStream = null;
            StreamReader reader = null;
            busyIndicator.BusyText = "sending emergency alert SMS. Please wait...";
            busyIndicator.IsBusy = true;
            try
            {
                IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
                // OpenOrCreate makes an empty file when none exists, so the first run ends in the
                // "no SMS contacts" branch.
                fileStream = new IsolatedStorageFileStream("contactsdata.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite, isoStore);
                reader = new StreamReader(fileStream);
                string contactslist = reader.ReadToEnd();
                if (!string.IsNullOrEmpty(contactslist))
                {
                    // Entries are separated by commas, and each is split at colons with the second
                    // part as the number, e.g. "a:111,b:222" gives the recipients "111;222".
                    string[] details = contactslist.Split(',');
                    SmsComposeTask smsTask = new SmsComposeTask();
                    for (int i = 0; i < details.Length; i++)
                    {
                        // The first recipient gets no separator; an entry without a colon throws
                        // an index error, which the catch below reports as a failed send.
                        smsTask.To += (i == 0 ? "" : ";") + details[i].Split(':')[1].Trim();
                        if (string.IsNullOrEmpty(txtEmergencyMessage.Text))
                        {
                            // The body depends only on the message box and the map link, so every
                            // pass through the loop sets the same text.
                            smsTask.Body = "help! I am in an emergency situation, Location: " + mapsUrlLink.NavigateUri.AbsoluteUri;
                        }
                        else
                        {
                            smsTask.Body = txtEmergencyMessage.Text.Trim() + ", Location: " + mapsUrlLink.NavigateUri.AbsoluteUri;
                        }
                    }
                    smsTask.Show();
                    MessageBox.Show("emergency alert SMS sent to contacts...");
                }
                else
                {
                    MessageBox.Show("no SMS contacts are added...");
                }
            }
            catch (Exception)
            {
                MessageBox.Show("sending emergency alert SMS failed...");
            }
            finally
            {
                // Whether or not reading succeeded, the busy indicator is cleared and the reader
                // and stream are closed in that order.
                busyIndicator.IsBusy = false;
                if(reader != null)
                reader.Close();
                if(fileStream != null)
                fileStream.Close();
            }
        }
        private void btnEmail_Click(object sender, RoutedEventArgs e)
        {
            busyIndicator.BusyText = "sending emergency alert Email. Please wait...";
            busyIndicator.IsBusy = true;
            IsolatedStorageFileStream fileStream = null;
            StreamReader reader = null;
            try
            {
                IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
                // Email contacts use their own file in the same comma and colon format as the SMS
                // list.
                fileStream = new IsolatedStorageFileStream("emailcontactsdata.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite, isoStore);
                reader = new StreamReader(fileStream);
                string contactslist = reader.ReadToEnd();
                if (!string.IsNullOrEmpty(contactslist))
                {
                    string[] details = contactslist.Split(',');
                    string emaillist = string.Empty;
                    for (int i = 0; i < details.Length; i++)
                    {
                        // The part before the first colon of each entry is taken, e.g.
                        // "e1:n1,e2:n2" builds "e1;e2;" before the trailing separator is removed.
                        emaillist += details[i].Split(':')[0].Trim() + ";";
                    }
                    // chomp the end.
                    if (emaillist.EndsWith(";"))
                    {
                        emaillist = emaillist.Remove(emaillist.Length - 1);
                    }

                    string body = string.Empty;
                    if (string.IsNullOrEmpty(txtEmergencyMessage.Text))
                    {
                        // An empty message box falls back to the default text; the address,
                        // country and map link are added in either case.
                        body = "Help! I am in an emergency situation. Current Location: " + textblockAddress.Text + ", " + textblockCountry.Text + " View Map: " + mapsUrlLink.NavigateUri.AbsoluteUri;
                    }
                    else
                    {
                        body = txtEmergencyMessage.Text.Trim() + " Current Location: " + textblockAddress.Text + ", " + textblockCountry.Text + " View Map: " + mapsUrlLink.NavigateUri.AbsoluteUri;
                    }
                    string subject = "Attention! Urgent help needed";
                    EmailComposeTask emailcomposeTask = new EmailComposeTask();
                    emailcomposeTask.To = emaillist;
                    emailcomposeTask.Subject = subject;
                    emailcomposeTask.Body = body;
                    emailcomposeTask.Show();
                }
                else
                {
                    MessageBox.Show("no Email contacts are added...");
                }
            }
            catch (Exception)
            {
                MessageBox.Show("sending emergency alert Email failed...");
            }
            finally
            {
                busyIndicator.IsBusy = false;
                if(reader != null)
                reader.Close();
                if(fileStream != null)
                fileStream.Close();
            }
        }

        private void menuAlertFacebook_Click(object sender, EventArgs e)
        {
            // Sharing is allowed only while the settings checkbox is on; the shared link is the
            // current map link.
            if (Boolean.Parse(CheckFacebookPosts.IsChecked.ToString()))
            {
                ShareLinkTask shareLinkTask = new ShareLinkTask();
                shareLinkTask.LinkUri = mapsUrlLink.NavigateUri;
                shareLinkTask.Title = "post emergency alert to facebook";
                if (string.IsNullOrEmpty(txtEmergencyMessage.Text))
                {
                    shareLinkTask.Message = "Help! I am in an emergnecy situation. Current Location: " + textblockAddress.Text + "," + textblockCountry.Text;
                }
                else
                {
                    // The user's message is used untrimmed here, unlike the SMS and email bodies.
                    shareLinkTask.Message = txtEmergencyMessage.Text + " Current Location: " + textblockAddress.Text + "," + textblockCountry.Text;
                }
                shareLinkTask.Show();
            }
            else
            {
                MessageBox.Show("please enable alert via facebook in settings...");
            }
        }

        private void menuAlertTwitter_Click(object sender, EventArgs e)
        {
            // A status share goes out only while its settings checkbox is on, using the same
            // message and address text as the link share.
            if (Boolean.Parse(CheckTwitterOtherApps.IsChecked.ToString()))
            {
                ShareStatusTask statusTask = new ShareStatusTask();
                if (string.IsNullOrEmpty(txtEmergencyMessage.Text))
                {
                    statusTask.Status = "Help! I am in an emergnecy situation. Current Location: " + textblockAddress.Text + "," + textblockCountry.Text;
                }
                else
                {
                    statusTask.Status = txtEmergencyMessage.Text + " Current Location: " + textblockAddress.Text + "," + textblockCountry.Text;
                }
                statusTask.Show();
            }
            else
            {
                MessageBox.Show("please enable alert via other apps in settings...");
            }
        }
    }
}
