/*
 * Settings page that mirrors four app-wide flags, kept as static fields on App, into toggle
 * switches. Each change is written back both to App and to IsolatedStorageSettings, under a key
 * spelled like the flag's name. OnNavigatedTo pushes App's current values into the switches. After
 * that, each switch's Checked and Unchecked handlers own the flag, updating its label text, the
 * App field and the stored value. The music switch's Unchecked handler can refuse the change,
 * based on the device manufacturer and the culture's country code, and turns the switch back on. A
 * separate method paints the page background from an image path held on App.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Info;
using Telerik.Windows.Controls;

namespace NFCToolkit
{
    public partial class SettingsPage : PhoneApplicationPage
    {

        public SettingsPage()
        {

            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {

            // Setting IsChecked here can raise the switch's Checked or Unchecked handler when the
            // value differs, and that handler rewrites the same flag to App and to storage.
            if (App.isLocationAllowed == false)
            {
                allowLocationToApp.IsChecked = false;
                allowLocationToApp.Content = "no";
            }
            else if (App.isLocationAllowed == true)
            {
                allowLocationToApp.IsChecked = true;
                allowLocationToApp.Content = "yes";
            }

            // The labels "active" and "inactive" match what ScreenIdleDetection_Checked and
            // ScreenIdleDetection_Unchecked set, so the text agrees whichever way the switch was
            // restored.
            if (App.IdleDetectionIsChecked == false)
            {
                ScreenIdleDetection.IsChecked = false;
                ScreenIdleDetection.Content = "inactive";
            }
            else if (App.IdleDetectionIsChecked == true)
            {
                ScreenIdleDetection.IsChecked = true;
                ScreenIdleDetection.Content = "active";
                
            }

            // These two switches get no label here; their Content text is set only by their own
            // Checked and Unchecked handlers.
            if (App.MusicAppSwitchIsChecked == false)
            {
                MusicAppSwitch.IsChecked = false;
            }
            else if (App.MusicAppSwitchIsChecked == true)
            {
                MusicAppSwitch.IsChecked = true;
            }

            if (App.NavigationAppSwitchIsChecked == false)
            {
                NavigationAppSwitch.IsChecked = false;
            }
            else if (App.NavigationAppSwitchIsChecked == true)
            {
                NavigationAppSwitch.IsChecked = true;
            }

            base.OnNavigatedTo(e);
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// The key is removed before it is added because ApplicationSettings.Add throws when the
        /// key is already present; every handler below uses the same remove-then-add pattern.
        /// </summary>
        private void allowLocationToApp_Checked(object sender, RoutedEventArgs e)
        {
            App.isLocationAllowed = true;
            allowLocationToApp.Content = "yes";
            if (IsolatedStorageSettings.ApplicationSettings.Contains("isLocationAllowed"))
            {
                IsolatedStorageSettings.ApplicationSettings.Remove("isLocationAllowed");
            }
            IsolatedStorageSettings.ApplicationSettings.Add("isLocationAllowed", App.isLocationAllowed);
        }

        private void allowLocationToApp_Unchecked(object sender, RoutedEventArgs e)
        {
            App.isLocationAllowed = false;
            allowLocationToApp.Content = "no";
            if (IsolatedStorageSettings.ApplicationSettings.Contains("isLocationAllowed"))
            {
                IsolatedStorageSettings.ApplicationSettings.Remove("isLocationAllowed");
            }
            IsolatedStorageSettings.ApplicationSettings.Add("isLocationAllowed", App.isLocationAllowed);
        }

       

        /// <summary>
        /// Enabled lets the phone lock the screen after user inactivity; the Unchecked handler
        /// below sets Disabled, so the screen is not locked by inactivity while the app runs.
        /// </summary>
        private void ScreenIdleDetection_Checked(object sender, RoutedEventArgs e)
        {
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
            ScreenIdleDetection.Content = "active";
            App.IdleDetectionIsChecked = true;
            if (IsolatedStorageSettings.ApplicationSettings.Contains("IdleDetectionIsChecked"))
            {
                IsolatedStorageSettings.ApplicationSettings.Remove("IdleDetectionIsChecked");
            }
            IsolatedStorageSettings.ApplicationSettings.Add("IdleDetectionIsChecked", App.IdleDetectionIsChecked);
        }

        private void ScreenIdleDetection_Unchecked(object sender, RoutedEventArgs e)
        {
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            ScreenIdleDetection.Content = "inactive";
            App.IdleDetectionIsChecked = false;
            if (IsolatedStorageSettings.ApplicationSettings.Contains("IdleDetectionIsChecked"))
            {
                IsolatedStorageSettings.ApplicationSettings.Remove("IdleDetectionIsChecked");
            }
            IsolatedStorageSettings.ApplicationSettings.Add("IdleDetectionIsChecked", App.IdleDetectionIsChecked);
        }

        /// <summary>
        /// The chosen mode is shown only through the label text; App.NavigationAppSwitchIsChecked
        /// carries the choice to the rest of the program.
        /// </summary>
        private void NavigationAppSwitch_Unchecked(object sender, RoutedEventArgs e)
        {
            App.NavigationAppSwitchIsChecked = false;
            NavigationAppSwitch.Content = "HERE Drive +";
            if (IsolatedStorageSettings.ApplicationSettings.Contains("NavigationAppSwitchIsChecked"))
            {
                IsolatedStorageSettings.ApplicationSettings.Remove("NavigationAppSwitchIsChecked");
            }
            IsolatedStorageSettings.ApplicationSettings.Add("NavigationAppSwitchIsChecked", App.NavigationAppSwitchIsChecked);
        }

        private void NavigationAppSwitch_Checked(object sender, RoutedEventArgs e)
        {
            App.NavigationAppSwitchIsChecked = true;
            NavigationAppSwitch.Content = "any navigation app";
            if (IsolatedStorageSettings.ApplicationSettings.Contains("NavigationAppSwitchIsChecked"))
            {
                IsolatedStorageSettings.ApplicationSettings.Remove("NavigationAppSwitchIsChecked");
            }
            IsolatedStorageSettings.ApplicationSettings.Add("NavigationAppSwitchIsChecked", App.NavigationAppSwitchIsChecked);
        }

        /// <summary>
        /// Unchecking asks for MixRadio instead of the local collection. It is accepted only when
        /// the manufacturer string is exactly "NOKIA" and the culture ends in a supported country
        /// code; otherwise a message is awaited and the switch is turned back on.
        /// </summary>
        private async void MusicAppSwitch_Unchecked(object sender, RoutedEventArgs e)
        {

            if (DeviceStatus.DeviceManufacturer != "NOKIA")
            {
                await RadMessageBox.ShowAsync("MixRadio is only available on Lumia devices. We are continuing with your local music collection.", "Sorry :(");
                // Turning the switch back on can raise MusicAppSwitch_Checked, which restores the
                // label and flag. The value stored next is whatever App.MusicAppSwitchIsChecked
                // holds at that point, because this branch does not set it itself.
                MusicAppSwitch.IsChecked = true;
                if (IsolatedStorageSettings.ApplicationSettings.Contains("MusicAppSwitchIsChecked"))
                {
                    IsolatedStorageSettings.ApplicationSettings.Remove("MusicAppSwitchIsChecked");
                }
                IsolatedStorageSettings.ApplicationSettings.Add("MusicAppSwitchIsChecked", App.MusicAppSwitchIsChecked);
            }
            else if (DeviceStatus.DeviceManufacturer == "NOKIA")
            {
                // The country code is the last two characters of the culture name, e.g. "en-GB"
                // gives "GB", which is looked up in App.supportedMixRadioCountriesArray. A culture
                // name shorter than two characters would make Substring throw.
                if (App.supportedMixRadioCountriesArray.Contains((App.GetCurrentCulture().Substring(App.GetCurrentCulture().Length - 2)).ToString()))
                {
                    MusicAppSwitch.Content = "MixRadio";
                    App.MusicAppSwitchIsChecked = false;
                    if (IsolatedStorageSettings.ApplicationSettings.Contains("MusicAppSwitchIsChecked"))
                    {
                        IsolatedStorageSettings.ApplicationSettings.Remove("MusicAppSwitchIsChecked");
                    }
                    IsolatedStorageSettings.ApplicationSettings.Add("MusicAppSwitchIsChecked", App.MusicAppSwitchIsChecked);
                }
                else if (!App.supportedMixRadioCountriesArray.Contains((App.GetCurrentCulture().Substring(App.GetCurrentCulture().Length - 2)).ToString()))
                {
                    // The message is awaited before the switch is re-checked, so the user sees why
                    // the choice was reverted before the state changes.
                    await RadMessageBox.ShowAsync("MixRadio is not available in your country. We are continuing with your local music collection.", "Sorry :(");
                    MusicAppSwitch.IsChecked = true;
                    if (IsolatedStorageSettings.ApplicationSettings.Contains("MusicAppSwitchIsChecked"))
                    {
                        IsolatedStorageSettings.ApplicationSettings.Remove("MusicAppSwitchIsChecked");
                    }
                    IsolatedStorageSettings.ApplicationSettings.Add("MusicAppSwitchIsChecked", App.MusicAppSwitchIsChecked);
                }
            }
        }

        /// <summary>
        /// Checked always means the local music collection and is never refused, so it needs no
        /// device or country test.
        /// </summary>
        private void MusicAppSwitch_Checked(object sender, RoutedEventArgs e)
        {
            MusicAppSwitch.Content = "local music collection";
            App.MusicAppSwitchIsChecked = true;
            if (IsolatedStorageSettings.ApplicationSettings.Contains("MusicAppSwitchIsChecked"))
            {
                IsolatedStorageSettings.ApplicationSettings.Remove("MusicAppSwitchIsChecked");
            }
            IsolatedStorageSettings.ApplicationSettings.Add("MusicAppSwitchIsChecked", App.MusicAppSwitchIsChecked);
        }

        public void SetBackGroundImage()
        {
           
            // Builds an image brush from the relative path in App.BackgroundImageString. An
            // opacity of 0.3 draws the image at 30% strength behind the children of LayoutRoot.
            ImageBrush bg = new ImageBrush();
            bg.ImageSource = new BitmapImage(new Uri(App.BackgroundImageString, UriKind.Relative));
            bg.Opacity = 0.3;
            LayoutRoot.Background = bg;
        }

        
    }
}
