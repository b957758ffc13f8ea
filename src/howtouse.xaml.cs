/*
 * Shows the usage instructions page; its two app bar handlers navigate by relative URI to the
 * about page or back to the main page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace emMango
{
    public partial class howtouse : PhoneApplicationPage
    {
        public howtouse()
        {
            InitializeComponent();
        }

        private void AboutAppBarButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/about.xaml", UriKind.Relative));
        }

        private void HomeToAppBarButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
    }
}
