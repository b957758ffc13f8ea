/*
 * Information page whose two application bar buttons navigate by relative URI to the how-to-use
 * page and back to the main page.
 */
using System;

using System.Windows;

using Microsoft.Phone.Controls;



namespace emMango

{

    public partial class about : PhoneApplicationPage

    {

        public about()

        {

            InitializeComponent();

         }

        private void HowToAppBarButton_Click(object sender, EventArgs e)

        {

            this.NavigationService.Navigate(new Uri("/howtouse.xaml", UriKind.Relative));

        }

        private void HomeToAppBarButton_Click(object sender, EventArgs e)

        {

            this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));

        }

    }

}
