// Stand-in for the phone: the console host that does the phone's part. It starts the web-services
// replacement, creates App, navigates its RootFrame to the manifest's start page, and takes the user's
// actions from standard input, one a line (README: tap, check, uncheck, type, gps, pick, back, show, quit).
using System;
using System.Device.Location;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace emMango.PhoneEmulator
{
    public class Phone
    {
        readonly Dispatcher dispatcher = new Dispatcher();

        readonly App app;

        static Phone()
        {
            WebServices.Server.Start();
        }

        public Phone()
        {
            SynchronizationContext.SetSynchronizationContext(dispatcher);
            app = new App();
            app.RootFrame.Navigated += (sender, e) => Console.WriteLine("page: " + app.RootFrame.Content.GetType().Name);
            XElement manifest = XElement.Load(typeof(App).Assembly.GetManifestResourceStream("emMango.Properties.WMAppManifest.xml"));
            string start = (string)manifest.Descendants().First(task => task.Name.LocalName == "DefaultTask").Attribute("NavigationPage");
            app.RootFrame.Navigate(new Uri("/" + start, UriKind.Relative));
            dispatcher.Pump();
        }

        public static void Main()
        {
            Phone phone = new Phone();
            string line;
            while ((line = Console.ReadLine()) != null && phone.Do(line))
            {
            }
        }

        PhoneApplicationPage Page
        {
            get { return (PhoneApplicationPage)app.RootFrame.Content; }
        }

        // one action of the user's; false when the app has closed
        public bool Do(string line)
        {
            SynchronizationContext.SetSynchronizationContext(dispatcher);
            string[] words = line.Trim().Split(' ');
            string rest = line.Trim().Substring(words[0].Length).Trim();
            try
            {
                switch (words[0])
                {
                    case "tap":
                        Tap(Find(rest), rest);
                        break;
                    case "check":
                    case "uncheck":
                        CheckBox box = Find(rest) as CheckBox;
                        if (box != null)
                        {
                            box.IsChecked = words[0] == "check";
                        }
                        break;
                    case "type":
                        TextBox text = Find(words[1]) as TextBox;
                        if (text != null)
                        {
                            text.Text = rest.Substring(words[1].Length).Trim();
                        }
                        break;
                    case "gps":
                        GeoCoordinateWatcher.Feed(rest == "off" ? null : new GeoCoordinate(double.Parse(words[1], CultureInfo.InvariantCulture), double.Parse(words[2], CultureInfo.InvariantCulture)));
                        break;
                    case "pick":
                        if (Chooser.Open == null)
                        {
                            Console.WriteLine("no picker is open");
                            break;
                        }
                        Chooser.Open.Complete(rest.Split('|')[0], rest.Split('|')[1]);
                        break;
                    case "back":
                        if (Chooser.Open != null)
                        {
                            Chooser.Open.Complete(null, null);
                        }
                        else if (!app.RootFrame.GoBack())
                        {
                            Console.WriteLine("app closed");
                            return false;
                        }
                        break;
                    case "show":
                        Show(Page);
                        if (Popup.Open != null)
                        {
                            Console.WriteLine("popup:");
                            Show(Popup.Open.Child);
                        }
                        break;
                    case "quit":
                        return false;
                    default:
                        Console.WriteLine("unknown command: " + words[0]);
                        break;
                }
                dispatcher.Pump();
            }
            catch (Exception e)
            {
                // An exception from an action goes to the app's UnhandledException handlers and is
                // printed, and then Do still returns true, so the session goes on; on a phone, an
                // exception that those handlers leave unhandled closes the app.
                app.RaiseUnhandledException(e);
                Console.WriteLine("unhandled exception: " + e.Message);
            }
            return true;
        }

        // a name on the open popup, else on the page (app-bar buttons and menu items included)
        object Find(string name)
        {
            object found = (Popup.Open == null ? null : Popup.Open.Child.FindName(name)) ?? Page.FindName(name);
            if (found == null)
            {
                Console.WriteLine("no element named " + name);
            }
            return found;
        }

        static void Tap(object element, string name)
        {
            if (element is Button)
            {
                ((Button)element).Tap();
            }
            else if (element is ListBoxItem)
            {
                ((ListBoxItem)element).Tap();
            }
            else if (element is ApplicationBarMenuItem)
            {
                ((ApplicationBarMenuItem)element).Tap();
            }
            else if (element != null)
            {
                Console.WriteLine(name + " can't be tapped");
            }
        }

        // each named element with its text, state or content
        static void Show(FrameworkElement scope)
        {
            foreach (var named in scope.Names)
            {
                var shown = new[] { "Text", "IsChecked", "IsBusy", "NavigateUri", "Content" }
                    .Select(property => named.Value.GetType().GetProperty(property)).FirstOrDefault(property => property != null);
                object value = shown == null ? null : shown.GetValue(named.Value);
                if (shown != null && !(value is FrameworkElement))
                {
                    Console.WriteLine(named.Key + ": " + value);
                }
            }
        }
    }
}
