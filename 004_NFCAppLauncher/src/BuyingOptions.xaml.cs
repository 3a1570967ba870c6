using System;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using System.Diagnostics;
using System.Windows.Navigation;

namespace NFCAppLauncher
{
    public partial class BuyingOptions : PhoneApplicationPage
    {
        public BuyingOptions()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // When this page is reached by navigating back (not initiated by the app) and a buy
            // link exists, it leaves straight away, so returning from the browser does not open
            // the link again.
            if (!e.IsNavigationInitiator && App.serverBuyLink != "")
            {
                NavigationService.GoBack(); // prevent the navigation into the action from blocking the action.
                return;
            }
            else if (App.serverBuyLink != "") // this is the reference url for pricing.
            {
                try
                {
                    // A malformed server link makes the Uri constructor throw; the catch below
                    // swallows it and the page stays open.
                    var task = new WebBrowserTask { Uri = new Uri(App.serverBuyLink) };
                    task.Show();
                }
                catch (Exception) // catch all exceptions as there is no user action possible from it anyways.
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break(); // for Debugging only
                    }
                }
            }
            base.OnNavigatedTo(e);
        }

        private void Button_Click_Amazon(object sender, RoutedEventArgs e)
        {
            // The link from the server wins; the built-in Amazon link is used when none is stored
            // or the stored one fails to open.
            if (App.serverAmazonBuyLink != "")
            {
                try
                {
                    var task = new WebBrowserTask { Uri = new Uri(App.serverAmazonBuyLink) };
                    task.Show();
                }
                catch (Exception) // catch all exceptions as there is no user action possible from it anyways. Just go to default browser.
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break(); // for Debugging only
                    }
                    // Fallback after the server link fails; this Uri constructor is not guarded.
                    var task = new WebBrowserTask { Uri = new Uri(App.AmazonBuyLink) };
                    task.Show();
                }
            }
            else
            {
                var task = new WebBrowserTask { Uri = new Uri(App.AmazonBuyLink) };
                task.Show();
            }
        }

        private void Button_Click_eBay(object sender, RoutedEventArgs e)
        {
            // Same order as Amazon: server link first, built-in eBay link as fallback.
            if (App.serverEBayBuyLink != "")
            {
                try
                {
                    var task = new WebBrowserTask { Uri = new Uri(App.serverEBayBuyLink) };
                    task.Show();
                }
                catch (Exception) // catch all exceptions as there is no user action possible from it anyways. Just go to default browser.
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break(); // for Debugging only
                    }
                    var task = new WebBrowserTask { Uri = new Uri(App.eBayBuyLink) };
                    task.Show();
                }
            }
            else
            {
                var task = new WebBrowserTask { Uri = new Uri(App.eBayBuyLink) };
                task.Show();
            }
        }
    }
}
