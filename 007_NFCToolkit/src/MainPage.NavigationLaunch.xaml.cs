/*
 * Sends the user from the current NFC profile to another app: a navigation app for the two
 * navigation profile names, or the profile's own URI scheme for any other name. When an address is
 * chosen, its coordinates and name are formatted into a guidance URI and launched, and the app
 * then terminates itself. The profile fields on App decide each branch, so they must be set before
 * these methods run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;


namespace NFCToolkit
{
    public partial class MainPage : PhoneApplicationPage
    {
        private async void LaunchProfileApp()
        {
            if (App.custProfileLaunchAppName == "Here Drive+")
            {
                this.LaunchNavigationApp();
            }

            // Because the else-if excludes both navigation names, each profile name reaches
            // exactly one launch path.
            if (App.custProfileLaunchAppName == "navigate to")
            {
                this.LaunchNavigationApp();

            }
            else if (App.custProfileLaunchAppName != "Here Drive+" && App.custProfileLaunchAppName != "navigate to")
            {
                await Windows.System.Launcher.LaunchUriAsync(new Uri(App.custProfileLaunchAppUriScheme));
            }

        }

        private async void dialNavigationButton_Click(object sender, EventArgs e)
        {
            if (App.custProfileLaunchAppName == "Here Drive+")
            {

                // Commas become dots so that coordinates stored with a comma decimal separator
                // (60,17 becomes 60.17) are valid in the URI; the format receives latitude,
                // longitude and then the address name.
                await Windows.System.Launcher.LaunchUriAsync(new Uri(string.Format(HereDriveGuidanceUri, ((NavigationAddress)this.chooseAdressesListBox.SelectedItem).latitude.Replace(",", "."), ((NavigationAddress)this.chooseAdressesListBox.SelectedItem).longitude.Replace(",", "."), ((NavigationAddress)this.chooseAdressesListBox.SelectedItem).AdressForNavigationName)));
                // To force close the app         
                Application.Current.Terminate();

            }

            if (App.custProfileLaunchAppName == "navigate to")
            {
                await Windows.System.Launcher.LaunchUriAsync(new Uri(String.Format(AnyNavigationAppDriveToUri, ((NavigationAddress)this.chooseAdressesListBox.SelectedItem).latitude.Replace(",", "."), ((NavigationAddress)this.chooseAdressesListBox.SelectedItem).longitude.Replace(",", "."), ((NavigationAddress)this.chooseAdressesListBox.SelectedItem).AdressForNavigationName)));
                // To force close the app         
                Application.Current.Terminate();


            }
        }


        private async void launchHere_Click(object sender, RoutedEventArgs e)
        {
            // The URI is taken unchanged from the ms_nfp_launchargs query parameter and may be
            // either relative or absolute.
            await Windows.System.Launcher.LaunchUriAsync(new Uri(this.NavigationContext.QueryString["ms_nfp_launchargs"], UriKind.RelativeOrAbsolute));
            // To force close the app
            Application.Current.Terminate();
        }
    }

    #region Json models classes

    /// <summary>
    /// Holds one app result, with its ID, name and logo as strings.
    /// </summary>
    internal class MarketplacSearchResults
    {
        public string AppID { get; set; }
        public string AppName { get; set; }
        public string AppLogo { get; set; }
    }

    #endregion


}
