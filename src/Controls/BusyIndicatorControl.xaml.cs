/*
 * Exposes two properties over the control's XAML: BusyText reads and writes the Text of the
 * busyText element, and IsBusy is true exactly when LayoutRoot is Visible; setting it false
 * collapses LayoutRoot.
 */
using System.Windows;
using System.Windows.Controls;

namespace emMango.Controls
{
    public partial class BusyIndicatorControl : UserControl
    {
        public BusyIndicatorControl()
        {
            InitializeComponent();
        }

        public string BusyText
        {
            get { return busyText.Text; }
            set { busyText.Text = value; }
        }

        public bool IsBusy
        {
            get { return LayoutRoot.Visibility == Visibility.Visible; }
            set { LayoutRoot.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
    }
}
