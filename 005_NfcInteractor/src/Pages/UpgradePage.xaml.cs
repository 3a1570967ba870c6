/*
 * Offers an upgrade from the trial. The page clears the busy indicator when it is created, applies
 * orientation and background on each visit, and its button logs an analytics event and opens the
 * store through MarketplaceDetailTask.
 */
using NfcInteractor.Analytics;
using NfcInteractor.Tools;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using System.Windows.Navigation;

namespace NfcInteractor.Pages
{
    public partial class UpgradePage : PhoneApplicationPage
    {
        public UpgradePage()
        {
            InitializeComponent();

            // anyone landing here should be automatically be out of "Busy" (app has restarted)
            SystemTrayHandler.SetBusy(false, this);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            PageSettings.SwitchPageOrientation(((PhoneApplicationFrame)Application.Current.RootVisual).Orientation);
            PageSettings.ApplyBackgroundImage(this.Orientation);

            AnalyticsInsights.LogPageView("Phone/Page/Upgrade");
        }

        /// <summary>
        /// The event is logged before the store opens; a MarketplaceDetailTask with no content
        /// identifier shows the current app's own store page.
        /// </summary>
        private void UpgradeButton_Click(object sender, RoutedEventArgs e)
        {
            AnalyticsInsights.LogEvent("Phone/Trial/GoToStore");

            // go to store
            var marketplaceTask = new MarketplaceDetailTask();
            marketplaceTask.Show();
        }

        protected override void OnOrientationChanged(Microsoft.Phone.Controls.OrientationChangedEventArgs e)
        {
            base.OnOrientationChanged(e);

            // set background image for current orientation
            PageSettings.SwitchPageOrientation(e.Orientation);
        }

    }
}
