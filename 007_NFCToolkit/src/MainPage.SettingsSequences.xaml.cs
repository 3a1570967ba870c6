/*
 * Opens settings pages in two-click sequences. Each of the three button handlers launches one
 * settings URI when no sequence is under way and a different one on the next click. Progress is
 * kept in the page's shared sequencealreadyStarted and sequenceFinished fields. All three handlers
 * use the same flag, so the second page shown depends on that flag, not on which button began the
 * sequence.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using NFCToolkit.Resources;

using Windows.Networking.Proximity;
using Telerik.Windows.Controls;
using Windows.System;
using NdefLibrary.Ndef;
using Microsoft.Phone.Tasks;
using Microsoft.Devices;

namespace NFCToolkit
{
    public partial class MainPage : PhoneApplicationPage
    
    {
        private async void buttonNFCSettings_Click(object sender, RoutedEventArgs e)
        {

            // The flag is set only after the launch finishes, so the next click on any of the
            // three buttons takes the second branch.
            if (sequencealreadyStarted == false)
            {
                await Launcher.LaunchUriAsync(new Uri("ms-settings-wifi:"));
                sequencealreadyStarted = true;
            }
            else if (sequencealreadyStarted == true)
            {
                // On the second click, open cellular settings, mark the sequence finished and
                // clear the flag so the next click starts over.
                await Launcher.LaunchUriAsync(new Uri("ms-settings-cellular:"));
                sequenceFinished = true;
                sequencealreadyStarted = false;
            }

            
        }
        private async void buttonGPSSettings_Click(object sender, RoutedEventArgs e)
        {
            if (sequencealreadyStarted == false)
            {
                // After this first click, a click on the airplane-mode button opens Wi-Fi
                // settings, not Bluetooth.
                await Launcher.LaunchUriAsync(new Uri("ms-settings-location:"));
                sequencealreadyStarted = true;
            }
            else if (sequencealreadyStarted == true)
            {
                await Launcher.LaunchUriAsync(new Uri("ms-settings-bluetooth:"));
                sequencealreadyStarted = false;
                sequenceFinished = true;
            }
            
        }
        private async void buttonNFCOnOffSettings_Click(object sender, RoutedEventArgs e)
            
        {
            if (sequencealreadyStarted == false)
            {
                await Launcher.LaunchUriAsync(new Uri("ms-settings-airplanemode:"));
                sequencealreadyStarted = true;
            }
            else if (sequencealreadyStarted == true)
            {
                // The launch result is not checked, so both flags change even if the page does not
                // open.
                await Launcher.LaunchUriAsync(new Uri("ms-settings-wifi:"));
                sequencealreadyStarted = false;
                sequenceFinished = true;
            }
        }

        

    }
}
