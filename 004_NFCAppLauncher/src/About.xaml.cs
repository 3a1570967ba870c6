/*
 * Code-behind for an info page that shows when the app list was last synced and offers three
 * buttons: write a feedback email, open the buying options page, and open the store review for
 * this app.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace NFCAppLauncher
{
    public partial class About : PhoneApplicationPage
    {
        public About()
        {
            InitializeComponent();

            // DateTime.MinValue means no sync time has been recorded, and in that case the text
            // block is left unchanged.
            if (App.LastUpdateCheck > DateTime.MinValue)
            {
                TextBlockLastUpdated.Text = "App list last synced on: " + App.LastUpdateCheck.ToShortDateString() + "(UTC time)";
            }
        }

        private void Button_Click_Email(object sender, RoutedEventArgs e)
        {
            var emailComposeTask = new EmailComposeTask
            {
                Subject = "NFC Launchit feedback",
                To = "feedback@mail.example"
            };
            emailComposeTask.Show();
        }

        private void Button_Click_Buy(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/BuyingOptions.xaml", UriKind.Relative));
        }

        private void Button_Click_Review(object sender, RoutedEventArgs e)
        {
            var marketPlaceReviewTask = new MarketplaceReviewTask();
            marketPlaceReviewTask.Show();
        }
    }
}
