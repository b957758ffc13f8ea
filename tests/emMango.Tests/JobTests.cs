/*
 * Drives the emergency app end to end through the emulator's Phone by handing it action strings
 * (taps, GPS fixes, contact picks, checkbox changes, typed text, back), then asserts on what the
 * app writes to the console. Each Run call captures only the output of its own actions. The Phone
 * built by a test's first Run is kept for that test's later calls, so app state carries over
 * between them. Files in isolated storage are wiped before every test, and parallel runs are
 * disabled for the assembly because the console and the store are shared by the whole process.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using emMango.PhoneEmulator;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace emMango.Tests
{
    // Each job as a user runs it: the emulator's actions on App, its frame and its pages.
    public class JobTests
    {
        /// <summary>
        /// Opens the contacts page and fills two phone slots (1 and 2) and two email slots (5 and
        /// 6) with "name|value" picks, then taps btnBuy to save them. Tests reuse this list to
        /// start from a saved set of contacts.
        /// </summary>
        static readonly string[] SaveContacts =
        {
            "tap menuEmergencyContact",
            "tap contact1", "pick Doe, Jane|+447700900123",
            "tap contact2", "pick Raj Patel|+447700900456",
            "tap contact5", "pick Doe, Jane|jane@example.com",
            "tap contact6", "pick Raj Patel|raj@example.com",
            "tap btnBuy"
        };

        /// <summary>
        /// Built lazily by Run and kept for the rest of the test. xUnit makes a new JobTests
        /// instance for every test, so each test starts with a fresh Phone.
        /// </summary>
        Phone phone;

        /// <summary>
        /// Deletes every file the app saved, so contacts stored by one test cannot show up in the
        /// next.
        /// </summary>
        public JobTests()
        {
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            foreach (string file in store.GetFileNames())
            {
                store.DeleteFile(file);
            }
        }

        /// <summary>
        /// A new StringWriter is installed before any action runs, so the returned text holds only
        /// this call's output. Run() with no actions just creates the Phone and drops its startup
        /// output.
        /// </summary>
        string Run(params string[] actions)
        {
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            phone = phone ?? new Phone();
            foreach (string action in actions)
            {
                phone.Do(action);
            }
            return output.ToString();
        }

        [Fact]
        public void StartOpensMainPageWithTheLocationNotice()
        {
            string shown = Run("show");
            Assert.StartsWith("page: MainPage", shown);
            Assert.Contains("MessageBox: location API is being used", shown);
            Assert.Contains("CheckLocationApi: True", shown);
        }

        [Fact]
        public void PositionGivesCoordinatesMapCountryAddressAndNumbers()
        {
            string shown = Run("gps 51.5012 -0.1416", "show");
            Assert.Contains("textblockCood: 51.50120, -0.14160", shown);
            Assert.Contains("mapsUrlLink: http://maps.google.com/maps?q=51.50120,-0.14160", shown);
            Assert.Contains("textblockCountry: United Kingdom", shown);
            Assert.Contains("textblockAddress: Buckingham Palace, London SW1A 1AA", shown);
            Assert.Contains("textblockPolice: 999", shown);
            Assert.Contains("textblockMedical: 999", shown);
            Assert.DoesNotContain("gps is disabled", shown);
            // Switching the GPS off makes the app report that location is unavailable.
            Assert.Contains("MessageBox: gps is disabled / unsupported...", Run("gps off"));
            // A fix at 0, 0 must not end in an unhandled exception.
            Assert.DoesNotContain("unhandled exception", Run("gps 0 0"));
        }

        [Fact]
        public void CountryWithoutNumbersShowsNotFound()
        {
            string shown = Run("gps 41.9022 12.4539", "show");
            Assert.Contains("textblockCountry: Vatican City", shown);
            Assert.Contains("textblockPolice: not found", shown);
            Assert.Contains("textblockFire: not found", shown);
            Assert.Contains("textblockMedical: not found", shown);
        }

        [Fact]
        public void CallButtonsDialTheirOwnNumber()
        {
            string calls = Run("gps 48.8584 2.2945", "tap policeButton", "tap fireButton", "tap medicalButton");
            Assert.Contains("PhoneCallTask: DisplayName=police; PhoneNumber=17", calls);
            Assert.Contains("PhoneCallTask: DisplayName=fire; PhoneNumber=18", calls);
            Assert.Contains("PhoneCallTask: DisplayName=medical; PhoneNumber=15", calls);
        }

        [Fact]
        public void LocationSettingStopsAndRestartsTheWatcher()
        {
            // After the setting is unchecked, the Berlin fix is ignored, so the coordinates stay
            // at the Paris ones. Once it is checked again, the same Berlin fix gives Germany.
            Assert.Contains("MessageBox: location disabled...", Run("gps 48.8584 2.2945", "uncheck CheckLocationApi"));
            Assert.Contains("textblockCood: 48.85840, 2.29450", Run("gps 52.5163 13.3777", "show"));
            Assert.Contains("textblockCountry: Germany", Run("check CheckLocationApi", "gps 52.5163 13.3777", "show"));
        }

        [Fact]
        public void ContactsArePickedSavedReloadedAndTheExtraOnesNeedTheirSetting()
        {
            Assert.Contains("contacts saved successfully...", Run(SaveContacts));
            // With multiple contacts off, tapping slot 3 is refused before any chooser opens.
            // Slots saved earlier are reloaded, and the picked "Doe, Jane" is shown without its
            // comma.
            string shown = Run("uncheck CheckMultipleContacts", "tap menuEmergencyContact", "tap contact3", "show");
            Assert.Contains("please enable multiple contacts in settings", shown);
            Assert.DoesNotContain("PhoneNumberChooserTask", shown);
            Assert.Contains("contact1: Doe Jane : +447700900123", shown);
            Assert.Contains("contact2: Raj Patel : +447700900456", shown);
            Assert.Contains("contact5: jane@example.com : Doe Jane", shown);
            // Going back closes the contacts popup, so no popup appears in the next show.
            Assert.DoesNotContain("popup:", Run("back", "show"));
        }

        [Fact]
        public void SmsAlertGoesToEachSavedPhoneContact()
        {
            Assert.Contains("no SMS contacts are added...", Run("tap btnSMS"));
            Run(SaveContacts);
            // With contacts saved but no position yet, sending fails. Once a fix exists, the typed
            // message plus the map link goes to both saved numbers.
            Assert.Contains("sending emergency alert SMS failed...", Run("tap btnSMS"));
            string sent = Run("gps 51.5012 -0.1416", "type txtEmergencyMessage I fell", "tap btnSMS");
            Assert.Contains("SmsComposeTask: To=+447700900123;+447700900456; Body=I fell, Location: http://maps.google.com/maps?q=51.50120,-0.14160", sent);
            Assert.Contains("emergency alert SMS sent to contacts...", sent);
        }

        [Fact]
        public void EmailAlertGoesToAllSavedAddresses()
        {
            Assert.Contains("no Email contacts are added...", Run("tap btnEmail"));
            Run(SaveContacts);
            // As with SMS, the email fails until a position is known. Once it is, the email
            // carries the address, the country and the map link.
            Assert.Contains("sending emergency alert Email failed...", Run("tap btnEmail"));
            string sent = Run("gps 51.5012 -0.1416", "tap btnEmail");
            Assert.Contains("EmailComposeTask: To=jane@example.com;raj@example.com; Subject=Attention! Urgent help needed; Body=Help! I am in an emergency situation. Current Location: Buckingham Palace, London SW1A 1AA, United Kingdom View Map: http://maps.google.com/maps?q=51.50120,-0.14160", sent);
        }

        [Fact]
        public void SharingUsesTheLocationAndIsRefusedWhenItsSettingIsOff()
        {
            string shared = Run("gps 51.5012 -0.1416", "tap menuAlertFacebook");
            Assert.Contains("ShareLinkTask: LinkUri=http://maps.google.com/maps?q=51.50120,-0.14160; Title=post emergency alert to facebook; Message=Help! I am in an emergnecy situation. Current Location: Buckingham Palace, London SW1A 1AA,United Kingdom", shared);
            Assert.Contains("ShareStatusTask: Status=", Run("tap menuAlertTwitter"));
            // Unchecking the other-apps setting stops the Twitter share before any ShareStatusTask
            // runs.
            string refused = Run("uncheck CheckTwitterOtherApps", "tap menuAlertTwitter");
            Assert.Contains("please enable alert via other apps in settings...", refused);
            Assert.DoesNotContain("ShareStatusTask", refused);
        }

        [Fact]
        public void AppBarsNavigateBetweenPagesAndBackReturns()
        {
            // Creates the Phone first, so the startup MainPage line is not part of the list below.
            Run();
            string[] pages = Run("tap HowToAppBarButton", "tap AboutAppBarButton", "tap HomeToAppBarButton", "back")
                .Split('\n').Where(line => line.StartsWith("page: ")).Select(line => line.Trim()).ToArray();
            // The Home button opens MainPage as a new page, so back returns to the about page
            // rather than to howtouse.
            Assert.Equal(new[] { "page: howtouse", "page: about", "page: MainPage", "page: about" }, pages);
        }
    }
}
