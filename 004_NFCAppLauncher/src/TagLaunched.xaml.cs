using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace NFCAppLauncher
{
    public partial class TagLaunched : PhoneApplicationPage
    {
        public TagLaunched()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles a navigation to the page.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {

            // Remove the back stack entry - as there is nowhere to return to.

            NavigationService.RemoveBackEntry();

            // Removing the entry means Back from here skips PerformLaunchAction, whose
            // OnNavigatedTo would otherwise run the tag action again.
            base.OnNavigatedTo(e);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Opens the store review page for this app; nothing comes back to this page.
            MarketplaceReviewTask marketplaceReviewTask = new MarketplaceReviewTask();

            marketplaceReviewTask.Show();

        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/BuyingOptions.xaml", UriKind.Relative));
        }
    }
}
