/*
 * Popup control that edits the emergency contact lists. Phone and email entries are loaded from
 * two comma-separated files in isolated storage into the fixed items of contactsList and
 * emailsList, filled from the platform chooser tasks when an item is tapped, and written back when
 * Go is pressed. The chooser Completed handlers write into whichever list item is currently
 * selected, so a tap is expected to have selected the item before the chooser returns. Taps on the
 * extra items work only when the matching checkbox on the MainPage passed to the constructor is
 * checked. The control closes itself through its parent Popup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Tasks;

namespace emMango
{
    public partial class UrlPopup : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Each chooser task is created once per control and reused by every tap handler; its
        /// Completed event is wired in the constructor.
        /// </summary>
        private PhoneNumberChooserTask addcontact = null;
        private EmailAddressChooserTask addemail = null;
        /// <summary>
        /// Supplies the settings checkboxes read by the extra-contact tap handlers; the
        /// parameterless constructor leaves it null.
        /// </summary>
        private MainPage mainPageObject = null;
        public UrlPopup()
        {
            InitializeComponent();
            addcontact = new PhoneNumberChooserTask();
            addcontact.Completed += new EventHandler<PhoneNumberResult>(addcontact_Completed);
            addemail = new EmailAddressChooserTask();
            addemail.Completed += new EventHandler<EmailResult>(addemail_Completed);
            LoadContacts();
            LoadEmailContacts();
        }
        public UrlPopup(MainPage mainPageObject)
        {
            InitializeComponent();
            this.mainPageObject = mainPageObject;
            addcontact = new PhoneNumberChooserTask();
            addcontact.Completed += new EventHandler<PhoneNumberResult>(addcontact_Completed);
            addemail = new EmailAddressChooserTask();
            addemail.Completed += new EventHandler<EmailResult>(addemail_Completed);
            LoadContacts();
            LoadEmailContacts();
        }
        void addemail_Completed(object sender, EmailResult e)
        {
            if (TaskResult.OK == e.TaskResult)
            {
                // The returned address goes into the selected item as "email : name"; commas are
                // stripped because the save file uses commas as its separator.
                ListBoxItem emailitem = emailsList.Items[emailsList.SelectedIndex] as ListBoxItem;
                emailitem.Content = (e.Email + " : " + e.DisplayName).Replace(",", "");
                return;
            }    
        }
        private void LoadEmailContacts()
        {
            try
            {
                var isofile = IsolatedStorageFile.GetUserStoreForApplication();
                // OpenOrCreate creates an empty file on first use, so ReadToEnd returns an empty
                // string and the list keeps its XAML contents.
                var filestream = new IsolatedStorageFileStream("emailcontactsdata.txt", System.IO.FileMode.OpenOrCreate,System.IO.FileAccess.ReadWrite, isofile);
                var streamreader = new System.IO.StreamReader(filestream);
                var filesrtings = streamreader.ReadToEnd();
                if (!string.IsNullOrEmpty(filesrtings))
                {
                    // Each comma-separated entry fills the list item at the same position; for
                    // example "a@x : Ann,b@y : Bob" fills items 0 and 1 and leaves the rest
                    // unchanged. Any exception, such as more entries than items, is caught and
                    // reported with a message box.
                    string[] lines = filesrtings.Split(new char[] { ',' });
                    for (int i = 0; i < lines.Length; ++i )
                    {
                        ListBoxItem item = emailsList.Items[i] as ListBoxItem;
                        item.Content = lines[i];
                    }
                }
                streamreader.Close();
            }
            catch (Exception)
            {
                MessageBox.Show("loading email contacts failed...");
            }
        }
        private void LoadContacts()
        {
            try
            {
                // Same scheme as LoadEmailContacts, applied to the phone contacts file and
                // contactsList.
                var isofile = IsolatedStorageFile.GetUserStoreForApplication();
                var filestream = new IsolatedStorageFileStream("contactsdata.txt", System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, isofile);
                var streamreader = new System.IO.StreamReader(filestream);
                var filesrtings = streamreader.ReadToEnd();
                if (!string.IsNullOrEmpty(filesrtings))
                {
                    string[] lines = filesrtings.Split(new char[] { ',' });
                    for (int i = 0; i < lines.Length; ++i)
                    {
                        ListBoxItem item = contactsList.Items[i] as ListBoxItem;
                        item.Content = lines[i];
                    }
                }
                streamreader.Close();
            }
            catch (Exception)
            {
                MessageBox.Show("loading emergency contacts failed...");
            }
        }
        
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ClosePopup();
        }
        bool HasNetwork()
        {
            // make sure there is an internet connection available
            if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBox.Show("oops..no internet connection is available!");
                return false;
            }
            return true;

        }
        private void btnGo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var isofile = IsolatedStorageFile.GetUserStoreForApplication();
                // FileMode.Create truncates any previous file, so the saved list is exactly what
                // is built below.
                var filestream = new IsolatedStorageFileStream("contactsdata.txt", System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, isofile);
                var streamwriter = new System.IO.StreamWriter(filestream);
                string filecontent = string.Empty;
                foreach (ListBoxItem item in contactsList.Items)
                {
                    // Placeholder items and repeats are skipped. The leading comma makes the check
                    // match whole entries: with filecontent "Ann : 1," the test string ",Ann : 1,"
                    // contains ",Ann : 1,", so a second "Ann : 1" is dropped while "Ann : 12" is
                    // kept.
                    if (item.Content.ToString().Trim() != "click to add emergency phone contact" &&
                        !("," + filecontent).Contains("," + item.Content.ToString().Trim() + ","))
                        filecontent += item.Content.ToString().Trim() + ",";
                }
                // Every kept entry ends with a comma, so the last one is removed; an empty list
                // writes an empty file.
                if (filecontent.EndsWith(","))
                    filecontent = filecontent.Remove(filecontent.Length - 1);
                streamwriter.Write(filecontent);
                streamwriter.Close();

                var Emailisofile = IsolatedStorageFile.GetUserStoreForApplication();
                var Emailfilestream = new IsolatedStorageFileStream("emailcontactsdata.txt", System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, Emailisofile);
                var Emailstreamwriter = new System.IO.StreamWriter(Emailfilestream);
                string Emailfilecontent = string.Empty;
                foreach (ListBoxItem item in emailsList.Items)
                {
                    // Same filtering as the phone list, using the email placeholder text.
                    if (item.Content.ToString().Trim() != "click to add emergency email contact" &&
                        !("," + Emailfilecontent).Contains("," + item.Content.ToString().Trim() + ","))
                        Emailfilecontent += item.Content.ToString().Trim() + ",";
                }
                if (Emailfilecontent.EndsWith(","))
                    Emailfilecontent = Emailfilecontent.Remove(Emailfilecontent.Length - 1);
                Emailstreamwriter.Write(Emailfilecontent);
                Emailstreamwriter.Close();
                // The popup closes only after both files are written; if either save throws, it
                // stays open and the failure message is shown.
                ClosePopup();
                MessageBox.Show("contacts saved successfully...");
            }
            catch (Exception)
            {
                MessageBox.Show("failed to save contacts...");
            }

        }
        private void ClosePopup()
        {
            // Expects the control to be the direct Child of a Popup.
            var popup = this.Parent as Popup;
            popup.IsOpen = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local before the null check so an unsubscribe between the
            // check and the call cannot leave it null.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        private void contact1_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The first phone item is always available, unlike the other phone items, which need
            // the multiple contacts setting.
            addcontact.Show();
        }

        private void addcontact_Completed(object sender, PhoneNumberResult e)
        {
            if (TaskResult.OK == e.TaskResult)
            {
                    // Writes "name : number" into the selected phone item, with commas removed for
                    // the same reason as in the email list.
                    ListBoxItem contactitem = contactsList.Items[contactsList.SelectedIndex] as ListBoxItem;
                    contactitem.Content = (e.DisplayName + " : " + e.PhoneNumber).Replace(",", "");   
            }
        }

        private void contact2_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // IsChecked is a nullable bool; converting it through ToString and bool.Parse yields
            // true when the box is checked.
            if (bool.Parse(mainPageObject.CheckMultipleContacts.IsChecked.ToString()))
                addcontact.Show();
            else MessageBox.Show("please enable multiple contacts in settings");
        }

        private void contact3_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same check as contact2; this handler and the next one run on button up rather than
            // button down.
            if (bool.Parse(mainPageObject.CheckMultipleContacts.IsChecked.ToString()))
                addcontact.Show();
            else MessageBox.Show("please enable multiple contacts in settings");
        }

        private void contact4_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (bool.Parse(mainPageObject.CheckMultipleContacts.IsChecked.ToString()))
                addcontact.Show();
            else MessageBox.Show("please enable multiple contacts in settings"); 
        }

        private void contact5_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Email items use the separate multiple email contacts setting and open the email
            // chooser.
            if (bool.Parse(mainPageObject.CheckMultipleemailContacts.IsChecked.ToString()))
                addemail.Show();
            else MessageBox.Show("please enable multiple email contacts in settings");
        }

        private void contact6_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (bool.Parse(mainPageObject.CheckMultipleemailContacts.IsChecked.ToString()))
                addemail.Show();
            else MessageBox.Show("please enable multiple email contacts in settings");
        }

        private void contact7_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (bool.Parse(mainPageObject.CheckMultipleemailContacts.IsChecked.ToString()))
                addemail.Show();
            else MessageBox.Show("please enable multiple email contacts in settings");
        }
    }
}
