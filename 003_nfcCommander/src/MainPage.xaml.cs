/*
 * Shows the main page on the shared view model and, when the phone has a proximity device,
 * subscribes to NDEF messages. Each message read is parsed into an NFCtag, stored both in the
 * phone state under "taginfo" and on the view model, and then the tag data page is opened.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using NdefLibrary.Ndef;
using Windows.Networking.Proximity;

namespace nfc_Commander
{
    public partial class MainPage : PhoneApplicationPage
    {
        public MainPage()
        {
            InitializeComponent();
            App.ViewModel.LoadData();
            DataContext = App.ViewModel;
            ProximityDevice device = ProximityDevice.GetDefault();
            // GetDefault returns null on a phone without a proximity device, and then no tags are
            // read.
            if (device != null)
                device.SubscribeForMessage("NDEF", TagRead);
        }

        // A tag with an NDEF message was read: hand its records to the tag data page and show it.
        private void TagRead(ProximityDevice sender, ProximityMessage message)
        {
            NFCtag tag = new NFCtag { records = NdefMessage.FromByteArray(message.Data.ToArray()) };
            // The message handler is not on the UI thread, so the state, the view model and
            // navigation are changed through the dispatcher. The bytes are parsed before that.
            Dispatcher.BeginInvoke(() =>
            {
                PhoneApplicationService.Current.State["taginfo"] = tag;
                App.ViewModel.newtag = tag;
                NavigationService.Navigate(new Uri("/tagdata.xaml", UriKind.Relative));
            });
        }
    }
}
