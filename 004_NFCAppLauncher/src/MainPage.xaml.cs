/*
 * Main menu page: it shows and saves the accessibility setting through App.accessibilityEnabled,
 * and opens the search and About pages from its buttons. A navigation that carries jumpto=about
 * goes straight on to the About page.
 */
using System;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace NFCAppLauncher
{
    public partial class MainPage : PhoneApplicationPage
    {
        public MainPage()
        {
            InitializeComponent();
            // The stored value, false before anything has been saved, sets the box's initial
            // state.
            AccessibilityCheckBox.IsChecked = App.accessibilityEnabled;
        }

        /// <summary>
        /// jumpto=about opens the About page; coming back from it stays here.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            string jumpTo;
            // The Back test stops the page from sending the user to About again each time they
            // return from it. The jumpto value must be exactly "about".
            if (e.NavigationMode != NavigationMode.Back && NavigationContext.QueryString.TryGetValue("jumpto", out jumpTo) && jumpTo == "about")
            {
                NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
            }
        }

        private void Button_Click_Search(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/Search.xaml", UriKind.Relative));
        }

        private void Button_Click_About(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }

        private void AccessibilityCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            // An indeterminate (null) IsChecked is saved as false.
            App.accessibilityEnabled = AccessibilityCheckBox.IsChecked == true;
        }
    }
}
