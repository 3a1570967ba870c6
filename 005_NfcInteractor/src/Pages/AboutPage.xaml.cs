using System;
using System.Windows;
using Microsoft.Phone.Controls;
using NfcInteractor.Analytics;

namespace NfcInteractor.Pages
{
    /// <summary>
    /// What the app is, with the way to its version history.
    /// </summary>
    public partial class AboutPage : PhoneApplicationPage
    {
        public AboutPage()
        {
            InitializeComponent();
            AnalyticsInsights.LogPageView("Phone/Page/About");
        }

        private void VersionHistoryButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/VersionHistory.xaml", UriKind.Relative));
        }
    }
}
