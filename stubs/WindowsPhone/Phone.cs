// Stand-in for the Windows Phone 7.1 SDK: the Microsoft.Phone types and members that the app's code and
// XAML use. The frame navigates between the app's XAML pages; launchers and choosers write what the
// phone would show to standard output. Members marked "host side" are for the phone emulator.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : FrameworkElement
    {
        readonly Stack<PhoneApplicationPage> pages = new Stack<PhoneApplicationPage>();

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        public object Content
        {
            get { return pages.Count == 0 ? null : pages.Peek(); }
        }

        // makes the page whose XAML has that path, e.g. "/MainPage.xaml"
        public bool Navigate(Uri source)
        {
            // Finishes the whole navigation, including page creation and Navigated, before
            // returning; the SDK frame's Navigate returns first and navigates asynchronously.
            Assembly assembly = Application.Current.GetType().Assembly;
            XElement xaml = Application.ReadXaml(assembly, source.OriginalString);
            if (xaml == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return false;
            }
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(Application.ClassOf(xaml)));
            page.NavigationService = new NavigationService(this);
            pages.Push(page);
            Show(page);
            return true;
        }

        // host side: the back key; false when it closes the app
        internal bool GoBack()
        {
            CancelEventArgs e = new CancelEventArgs();
            pages.Peek().OnBackKeyPress(e);
            if (e.Cancel)
            {
                return true;
            }
            pages.Pop();
            if (pages.Count == 0)
            {
                return false;
            }
            Show(pages.Peek());
            return true;
        }

        void Show(PhoneApplicationPage page)
        {
            Navigated?.Invoke(this, new NavigationEventArgs());
            page.RaiseLoaded();
        }
    }

    public class PhoneApplicationPage : UserControl
    {
        public NavigationService NavigationService { get; internal set; }

        public ApplicationBar ApplicationBar { get; set; }

        protected internal virtual void OnBackKeyPress(CancelEventArgs e)
        {
        }
    }

    public class Pivot : ItemsControl
    {
    }

    public class PivotItem : ContentControl
    {
    }
}

namespace Microsoft.Phone.Controls.Maps
{
    [DataContract(Namespace = "http://dev.virtualearth.net/webservices/v1/common")]
    public class Credentials
    {
        [DataMember]
        public string ApplicationId { get; set; }
    }
}

namespace Microsoft.Phone.Controls.Maps.Platform
{
    [DataContract(Namespace = "http://dev.virtualearth.net/webservices/v1/common")]
    public class Location
    {
        [DataMember]
        public double Latitude { get; set; }

        [DataMember]
        public double Longitude { get; set; }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        /// <summary>
        /// Nothing raises these four events: only this class could, and it never does. The phone
        /// raises Launching on a fresh start, Closing when back leaves the first page, and
        /// Deactivated and Activated around a switch away and back.
        /// </summary>
        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ClosingEventArgs> Closing;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public static PhoneApplicationService Current { get; private set; }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }
    }

    [ContentProperty("Buttons")]
    public class ApplicationBar
    {
        /// <summary>
        /// Takes any number of buttons here, while the SDK application bar holds at most four icon
        /// buttons and throws on more.
        /// </summary>
        public IList Buttons { get; } = new List<object>();

        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public event EventHandler Click;

        public string Text { get; set; }

        // host side: a touch
        internal void Tap()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult
    {
        None,
        OK,
        Cancel
    }

    public class TaskEventArgs : EventArgs
    {
        public TaskResult TaskResult { get; set; }
    }

    public class PhoneNumberResult : TaskEventArgs
    {
        public string DisplayName { get; set; }

        public string PhoneNumber { get; set; }
    }

    public class EmailResult : TaskEventArgs
    {
        public string DisplayName { get; set; }

        public string Email { get; set; }
    }

    // A launcher's Show() writes one line: what the phone would show, with the values the app set.
    public abstract class Launcher
    {
        public void Show()
        {
            Console.WriteLine(GetType().Name + ": " + string.Join("; ", GetType().GetProperties().Select(p => p.Name + "=" + p.GetValue(this))));
        }
    }

    public class PhoneCallTask : Launcher
    {
        public string DisplayName { get; set; }

        public string PhoneNumber { get; set; }
    }

    public class SmsComposeTask : Launcher
    {
        public string To { get; set; }

        public string Body { get; set; }
    }

    public class EmailComposeTask : Launcher
    {
        public string To { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }
    }

    public class ShareLinkTask : Launcher
    {
        public Uri LinkUri { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }
    }

    public class ShareStatusTask : Launcher
    {
        public string Status { get; set; }
    }

    // A chooser opens and waits: the user's pick, or the back key (no value: Cancel), completes it.
    public abstract class Chooser
    {
        // host side: the chooser that is open
        internal static Chooser Open;

        internal abstract void Complete(string displayName, string value);
    }

    public abstract class ChooserBase<TTaskEventArgs> : Chooser where TTaskEventArgs : TaskEventArgs
    {
        public event EventHandler<TTaskEventArgs> Completed;

        public void Show()
        {
            Open = this;
            Console.WriteLine(GetType().Name + ": open");
        }

        protected void Raise(TTaskEventArgs result, string value)
        {
            Open = null;
            result.TaskResult = value == null ? TaskResult.Cancel : TaskResult.OK;
            Completed?.Invoke(this, result);
        }
    }

    public class PhoneNumberChooserTask : ChooserBase<PhoneNumberResult>
    {
        internal override void Complete(string displayName, string value)
        {
            Raise(new PhoneNumberResult { DisplayName = displayName, PhoneNumber = value }, value);
        }
    }

    public class EmailAddressChooserTask : ChooserBase<EmailResult>
    {
        internal override void Complete(string displayName, string value)
        {
            Raise(new EmailResult { DisplayName = displayName, Email = value }, value);
        }
    }
}
