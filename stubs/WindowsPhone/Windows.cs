// Stand-in for the Windows Phone 7.1 SDK (Silverlight for Windows Phone): the System.Windows types and
// members that the app's code and XAML use, and the XAML loader. No drawing: what the phone would show
// is written to standard output. Members marked "host side" are for the phone emulator.
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exceptionObject)
        {
            ExceptionObject = exceptionObject;
        }

        public Exception ExceptionObject { get; private set; }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public static class MessageBox
    {
        /// <summary>
        /// Writes the text to standard output and returns nothing. Silverlight's MessageBox.Show
        /// opens a modal dialog and returns a MessageBoxResult.
        /// </summary>
        public static void Show(string messageBoxText)
        {
            Console.WriteLine("MessageBox: " + messageBoxText);
        }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class FrameworkElement
    {
        // the name scope of an element whose XAML was loaded into it
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();

        public event RoutedEventHandler Loaded;

        public FrameworkElement Parent { get; internal set; }

        public bool IsHitTestVisible { get; set; } = true;

        public Visibility Visibility { get; set; }

        /// <summary>
        /// Only the names that LoadComponent registered on this same element are found. Calling
        /// FindName on a nested element gives null here, unlike Silverlight, which searches the
        /// element's whole XAML name scope.
        /// </summary>
        public object FindName(string name)
        {
            object found;
            Names.TryGetValue(name, out found);
            return found;
        }

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class Application
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application()
        {
            // one app a process: nothing of an earlier app stays open
            Current = this;
            Controls.Primitives.Popup.Open = null;
            Microsoft.Phone.Tasks.Chooser.Open = null;
            Device.Location.GeoCoordinateWatcher.Started.Clear();
        }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static Application Current { get; private set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public FrameworkElement RootVisual { get; set; }

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        // host side: an exception that no handler of the app caught
        internal void RaiseUnhandledException(Exception exception)
        {
            UnhandledException?.Invoke(this, new ApplicationUnhandledExceptionEventArgs(exception));
        }

        // The XAML loader: "/Assembly;component/Path.xaml" is the embedded resource Assembly.Path.xaml.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString.Split(new[] { ";component" }, StringSplitOptions.None)[1];
            Apply(ReadXaml(component.GetType().Assembly, path), component, component);
        }

        internal static XElement ReadXaml(Assembly assembly, string path)
        {
            Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + path.Replace('/', '.'));
            return stream == null ? null : XElement.Load(stream);
        }

        internal static string ClassOf(XElement xaml)
        {
            return (string)xaml.Attribute(X + "Class");
        }

        static void Apply(XElement element, object target, object root)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in element.Attributes())
            {
                if (attribute.Name == X + "Name")
                {
                    ((FrameworkElement)root).Names[attribute.Value] = target;
                    continue;
                }
                if (attribute.Name.Namespace != XNamespace.None)
                {
                    continue;
                }
                // Attributes that name neither an event nor a writable property are skipped
                // silently. Values such as {Binding} or {StaticResource} are set or converted as
                // plain text. Silverlight's XAML parser instead throws on an unknown attribute and
                // resolves markup extensions.
                EventInfo handled = type.GetEvent(attribute.Name.LocalName);
                PropertyInfo property = type.GetProperty(attribute.Name.LocalName);
                if (handled != null)
                {
                    MethodInfo handler = root.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, root, handler));
                }
                else if (property != null && property.CanWrite)
                {
                    property.SetValue(target, property.PropertyType.IsAssignableFrom(typeof(string))
                        ? attribute.Value
                        : TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(attribute.Value));
                }
            }
            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                if (name.Contains('.'))
                {
                    PropertyInfo property = type.GetProperty(name.Substring(name.IndexOf('.') + 1));
                    foreach (XElement item in child.Elements())
                    {
                        Add(target, property, Create(item, root));
                    }
                }
                else
                {
                    Add(target, type.GetProperty(type.GetCustomAttribute<ContentPropertyAttribute>().Name), Create(child, root));
                }
            }
        }

        static object Create(XElement element, object root)
        {
            string space = element.Name.NamespaceName;
            string name = (space.StartsWith("clr-namespace:") ? space.Substring(14).Split(';')[0] : "System.Windows.Controls") + "." + element.Name.LocalName;
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(name)).First(found => found != null);
            object created = Activator.CreateInstance(type);
            Apply(element, created, root);
            return created;
        }

        static void Add(object owner, PropertyInfo property, object child)
        {
            IList list = property.GetValue(owner) as IList;
            if (list != null)
            {
                list.Add(child);
            }
            else
            {
                property.SetValue(owner, child);
            }
            if (child is FrameworkElement && owner is FrameworkElement)
            {
                ((FrameworkElement)child).Parent = (FrameworkElement)owner;
            }
        }
    }
}

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

namespace System.Windows.Controls
{
    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public List<FrameworkElement> Children { get; } = new List<FrameworkElement>();
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    [ContentProperty("Content")]
    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class UserControl : ContentControl
    {
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        // host side: a touch
        internal void Tap()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class HyperlinkButton : Button
    {
        public Uri NavigateUri { get; set; }
    }

    public class CheckBox : ContentControl
    {
        bool? isChecked = false;

        public event RoutedEventHandler Checked;

        public event RoutedEventHandler Unchecked;

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                // Setting null raises Unchecked here, unlike Silverlight's ToggleButton, which
                // raises Indeterminate for null.
                isChecked = value;
                (value == true ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs());
            }
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class TextBox : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    [ContentProperty("Items")]
    public class ItemsControl : FrameworkElement
    {
        public List<object> Items { get; } = new List<object>();
    }

    public class ListBox : ItemsControl
    {
        /// <summary>
        /// This is a plain value: setting it raises no event and selects no item. In Silverlight,
        /// setting SelectedIndex updates SelectedItem and raises SelectionChanged.
        /// </summary>
        public int SelectedIndex { get; set; } = -1;
    }

    public class ListBoxItem : ContentControl
    {
        public event MouseButtonEventHandler MouseLeftButtonDown;

        public event MouseButtonEventHandler MouseLeftButtonUp;

        // host side: a touch selects the item in its list, then presses and lifts
        internal void Tap()
        {
            ListBox list = (ListBox)Parent;
            list.SelectedIndex = list.Items.IndexOf(this);
            MouseLeftButtonDown?.Invoke(this, new MouseButtonEventArgs());
            MouseLeftButtonUp?.Invoke(this, new MouseButtonEventArgs());
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
        // host side: the popup that is open
        internal static Popup Open;

        FrameworkElement child;

        bool isOpen;

        public event EventHandler Closed;

        public double VerticalOffset { get; set; }

        public double HorizontalOffset { get; set; }

        public FrameworkElement Child
        {
            get { return child; }
            set
            {
                child = value;
                // Setting Child to null throws here, whereas Silverlight's Popup accepts a null
                // child.
                child.Parent = this;
            }
        }

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                if (isOpen == value)
                {
                    return;
                }
                // Opening the popup raises no event in this stub, unlike Silverlight's Popup,
                // which raises Opened.
                isOpen = value;
                Open = value ? this : null;
                if (!value)
                {
                    Closed?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}

namespace System.Windows.Input
{
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class MouseButtonEventArgs : RoutedEventArgs
    {
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
    }

    public class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }
    }
}

namespace System.Windows.Threading
{
    // The UI thread's queue: the completions of the app's web calls are posted here and run on the
    // host's thread when it pumps, as they run on the phone's UI thread.
    public class Dispatcher : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        int pending;

        public override void Post(SendOrPostCallback d, object state)
        {
            queue.Add(() => d(state));
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref pending);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref pending);
            queue.Add(() => { }); // wakes the pump: the call's completion may be taken before it ends
        }

        // host side: runs what is posted until no web call is under way
        internal void Pump()
        {
            Action work;
            while ((pending > 0 || queue.Count > 0) && queue.TryTake(out work, 30000))
            {
                work();
            }
        }
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard
    {
    }
}
