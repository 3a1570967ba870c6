/*
 * Reads and writes NDEF messages through the phone's proximity device and drives the page's
 * toasts, progress indicator, profile sequences and menu. Incoming messages reach
 * MessageReceivedHandler. An "NDEF" message is parsed, and each record is routed to the Set*
 * methods that fill the read pivot. A later "WriteableTag" message completes the tag analysis
 * using the size of the last NDEF message, kept in _lastMessageSize. PublishRecord keeps at most
 * one publication alive through _publishingMessageId, which MessageWrittenHandler clears after a
 * write. The profile methods move through settings pages on repeated calls, tracked by the shared
 * sequence flags.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using NdefLibrary.Ndef;
using Telerik.Windows.Controls;
using Windows.Networking.Proximity;
using Windows.System;

namespace NFCToolkit
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>The size in bytes of the last NDEF message read, for the tag analysis.</summary>
        private int _lastMessageSize;
        /// <summary>
        /// The timer of the toast now showing; ShowToast replaces it on each call.
        /// </summary>
        private DispatcherTimer _toastTimer;

        #region NDEF operations

        /// <summary>
        /// A page shown again after NFC was switched on gets the proximity device here;
        /// MainPage_Loaded then subscribes to it.
        /// </summary>
        private void AcquireProximityDevice(NavigationEventArgs e)
        {
            // Returns when a device is already held, so this method does not attach the arrival
            // and departure handlers a second time.
            if (_device != null)
                return;
            // GetDefault returns null when no proximity device is available. _device then stays
            // null and PublishRecord shows its warning instead of publishing.
            _device = ProximityDevice.GetDefault();
            if (_device != null)
            {
                _device.DeviceArrived += ProximityDeviceArrived;
                _device.DeviceDeparted += ProximityDeviceDeparted;
            }
        }

        /// <summary>
        /// "WriteableTag" tells the tag's writable size (4 bytes, little endian) and completes the
        /// tag analysis; "NDEF" fills the read pivot through the Set* methods, one record after the other.
        /// </summary>
        private void MessageReceivedHandler(ProximityDevice sender, ProximityMessage message)
        {
            byte[] data = message.Data.ToArray();
            if (message.MessageType == "WriteableTag")
            {
                // The first four bytes are read as the writable capacity. With a capacity of 137
                // and a last NDEF message of 20 bytes, the analysis shows 137 bytes and 117 bytes
                // left.
                TagWriteAbleSize = BitConverter.ToInt32(data, 0);
                SetanalyseResultSize(TagWriteAbleSize + " bytes");
                SetanalyseResultLeftSize((TagWriteAbleSize - _lastMessageSize) + " bytes");
                // A size of zero means no NDEF message was recorded since the last analysis, so
                // the tag is reported as empty.
                if (_lastMessageSize == 0)
                {
                    SetanalyseResultType("empty tag");
                }
                // Reset so the next tag's analysis does not reuse this message's size.
                _lastMessageSize = 0;
                return;
            }

            // Recorded before parsing, so even an unreadable message counts toward the space used.
            _lastMessageSize = data.Length;
            NdefMessage ndefMessage;
            try
            {
                ndefMessage = NdefMessage.FromByteArray(data);
            }
            catch (NdefException)
            {
                // A message that cannot be parsed stops here, before any record is shown.
                SetNotSupportedMSG("This tag holds no readable NDEF message.");
                SetanalyseResultType("unknown");
                return;
            }
            // Lists each record's specialized type with "Ndef" and "Record" removed. For example,
            // an NdefUriRecord followed by an NdefTextRecord gives "Uri, Text". A record with no
            // specialized type shows "unknown".
            SetanalyseResultType(string.Join(", ", ndefMessage.Select(r => r.CheckSpecializedType(true) == null ? "unknown" : r.CheckSpecializedType(true).Name.Replace("Ndef", "").Replace("Record", ""))));

            // Records of the same kind write to the same fields, so with two URI records only the
            // later one remains shown.
            foreach (NdefRecord record in ndefMessage)
            {
                Type type = record.CheckSpecializedType(true);
                // Checked before the type, so an empty record never reaches the specialized
                // branches.
                if (record.TypeNameFormat == NdefRecord.TypeNameFormatType.Empty)
                {
                    SetEmptyRecordMSG("The tag holds an empty record.");
                }
                else if (type == typeof(NdefMailtoRecord))
                {
                    var mail = new NdefMailtoRecord(record);
                    SetMailToAddressResultTBContent(mail.Address);
                    SetMailToSubjectResultTBTBContent(mail.Subject);
                    SetMailToBodyResutlTBContent(mail.Body);
                }
                else if (type == typeof(NdefWpSettingsRecord))
                {
                    SetSettingsResultTBContent(new NdefWpSettingsRecord(record).SettingsApp.ToString());
                }
                else if (type == typeof(NdefUriRecord))
                {
                    SetUriResultTBContent(new NdefUriRecord(record).Uri);
                }
                else if (type == typeof(NdefSpRecord))
                {
                    var sp = new NdefSpRecord(record);
                    // Only the first title is shown, while the count reports all of them. With no
                    // title, the title and language fields are cleared.
                    var title = sp.Titles.FirstOrDefault();
                    SetSPUriResultTBContent(sp.Uri);
                    SetSPTitleResultTBContent(title != null ? title.Text : String.Empty);
                    SetSPLanguageResultTBContent(title != null ? title.LanguageCode : String.Empty);
                    SetSPTitleCount(sp.TitleCount().ToString());
                }
                else if (type == typeof(NdefTextRecord))
                {
                    var text = new NdefTextRecord(record);
                    SetTextResultTBContent(text.Text);
                    SetTextLanguageResultTBContent(text.LanguageCode);
                }
                else if (type == typeof(NdefLaunchAppRecord))
                {
                    var launch = new NdefLaunchAppRecord(record);
                    // Prefers the WindowsPhone entry, else the first platform. With no platform at
                    // all, the app id is cleared and the platform is passed as null.
                    var platform = launch.PlatformIds.ContainsKey("WindowsPhone") ? "WindowsPhone" : launch.PlatformIds.Keys.FirstOrDefault();
                    // The name is not known from the tag; the Store look-up finds it.
                    SetReadAppNameTextTB(String.Empty);
                    SetAppResultTBContent(platform != null ? launch.PlatformIds[platform] : String.Empty);
                    SetAppPlatformResultTBContent(platform);
                }
                else if (type == typeof(NdefNokiaAccessoriesRecord))
                {
                    var accessory = new NdefNokiaAccessoriesRecord(record);
                    SetNokiaAccessoryNameTB(accessory.ProductName);
                    SetNokiaAccessorySerialTB(accessory.SerialNumber);
                }
                else
                {
                    SetNotSupportedMSG("This kind of record is not supported yet.");
                }
            }
        }

        /// <summary>
        /// Publishes the record as a one-record NDEF message: written to the next tag that comes
        /// near, or pushed to the next phone when not for a tag. A new publication replaces the last.
        /// </summary>
        private void PublishRecord(NdefRecord record, bool writeToTag)
        {
            // Without a proximity device nothing is published, and a red warning stays for four
            // seconds.
            if (_device == null)
            {
                ShowToast("NFC is off. Please go to settings and activate it.", true, 4);
                return;
            }
            // Zero means no publication is active. Any earlier one is stopped, so only the latest
            // record is offered.
            if (_publishingMessageId != 0)
            {
                _device.StopPublishingMessage(_publishingMessageId);
            }
            var message = new NdefMessage { record };
            // "NDEF:WriteTag" writes to a tag, while plain "NDEF" pushes to another phone. The
            // returned id is kept so the publication can be stopped later.
            _publishingMessageId = _device.PublishBinaryMessage(writeToTag ? "NDEF:WriteTag" : "NDEF", message.ToByteArray().AsBuffer(), MessageWrittenHandler);
            ShowToast(writeToTag ? "ready to write - hold a tag to your phone." : "ready to share - hold a phone to your phone.", false, 2);
        }

        private void MessageWrittenHandler(ProximityDevice sender, long messageId)
        {
            // Stopping after the first write keeps the message from being written again to each
            // following tag. The zero id lets PublishRecord skip its stop call.
            sender.StopPublishingMessage(messageId);
            _publishingMessageId = 0;
            // The toast touches UI elements, so it is queued on the page's dispatcher.
            Dispatcher.BeginInvoke(() => ShowToast("written to tag.", false, 2));
        }

        #endregion

        #region UI helpers

        /// <summary>Shows the text over the page for the given seconds; a warning on red.</summary>
        private void ShowToast(string text, bool isWarning, int seconds)
        {
            ToastText.Text = text;
            ToastGrid.Background = new SolidColorBrush(isWarning ? Colors.Red : Colors.Blue);
            ToastGrid.Visibility = Visibility.Visible;
            // The previous timer is stopped so its tick cannot collapse this newer toast early.
            if (_toastTimer != null)
            {
                _toastTimer.Stop();
            }
            _toastTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(seconds) };
            _toastTimer.Tick += (s, e) =>
            {
                // Stopped on its first tick, so each timer hides the toast only once.
                _toastTimer.Stop();
                ToastGrid.Visibility = Visibility.Collapsed;
            };
            _toastTimer.Start();
        }

        public void SetBackGroundImage()
        {
            // The background image is drawn at 30 percent opacity, loaded from the path App holds.
            var loBrush = new ImageBrush
            {
                ImageSource = new BitmapImage(new Uri(App.BackgroundImageString, UriKind.Relative)),
                Opacity = 0.3
            };
            LayoutRoot.Background = loBrush;
        }

        private void ShowProgressIndicator()
        {
            // Created once and attached to the system tray; later calls only make it visible
            // again.
            if (dlprogress == null)
            {
                dlprogress = new ProgressIndicator { IsIndeterminate = true, Text = "searching the Store..." };
                SystemTray.SetProgressIndicator(this, dlprogress);
            }
            dlprogress.IsVisible = true;
        }

        private void HideProgressIndicator()
        {
            if (dlprogress != null)
            {
                dlprogress.IsVisible = false;
            }
        }

        #endregion

        #region profiles

        /// <summary>
        /// The predefined profiles open their settings pages one after another: each run of the
        /// profile (at start and on each return to this page) opens the next page, and the last
        /// one finishes the sequence, as the settings buttons do.
        /// </summary>
        private async void LaunchWifiBT()
        {
            // The first call opens Wi-Fi settings and marks the sequence started. The second opens
            // Bluetooth, clears the flag and sets sequenceFinished, so a third call starts over
            // with Wi-Fi. Each flag changes only after its launch has been awaited.
            if (sequencealreadyStarted == false)
            {
                await Launcher.LaunchUriAsync(new Uri("ms-settings-wifi:"));
                sequencealreadyStarted = true;
            }
            else if (sequencealreadyStarted == true)
            {
                await Launcher.LaunchUriAsync(new Uri("ms-settings-bluetooth:"));
                sequencealreadyStarted = false;
                sequenceFinished = true;
            }
        }

        private async void LaunchWifiBTCell()
        {
            // Three steps: Wi-Fi first, then Bluetooth, which sets secondOnSequence, then
            // cellular, which clears both flags and sets sequenceFinished.
            if (sequencealreadyStarted == false)
            {
                await Launcher.LaunchUriAsync(new Uri("ms-settings-wifi:"));
                sequencealreadyStarted = true;
            }
            else if (secondOnSequence == false)
            {
                await Launcher.LaunchUriAsync(new Uri("ms-settings-bluetooth:"));
                secondOnSequence = true;
            }
            else
            {
                await Launcher.LaunchUriAsync(new Uri("ms-settings-cellular:"));
                sequencealreadyStarted = false;
                secondOnSequence = false;
                sequenceFinished = true;
            }
        }

        /// <summary>
        /// The same two-step pattern as LaunchWifiBT, opening Bluetooth and then cellular.
        /// </summary>
        private async void LaunchBTCell()
        {
            if (sequencealreadyStarted == false)
            {
                await Launcher.LaunchUriAsync(new Uri("ms-settings-bluetooth:"));
                sequencealreadyStarted = true;
            }
            else if (sequencealreadyStarted == true)
            {
                await Launcher.LaunchUriAsync(new Uri("ms-settings-cellular:"));
                sequencealreadyStarted = false;
                sequenceFinished = true;
            }
        }

        /// <summary>
        /// The same two-step pattern, opening Wi-Fi and then cellular.
        /// </summary>
        private async void LaunchWifiCell()
        {
            if (sequencealreadyStarted == false)
            {
                await Launcher.LaunchUriAsync(new Uri("ms-settings-wifi:"));
                sequencealreadyStarted = true;
            }
            else if (sequencealreadyStarted == true)
            {
                await Launcher.LaunchUriAsync(new Uri("ms-settings-cellular:"));
                sequencealreadyStarted = false;
                sequenceFinished = true;
            }
        }

        private async void lauchCarDashBoard()
        {
            var result = await RadMessageBox.ShowAsync("open car dashboard?", "car dashboard detected!", MessageBoxButtons.YesNoCancel);
            // A null ClickedButton means the box closed without a button being pressed, and
            // nothing happens.
            if (result.ClickedButton == null)
            {
                return;
            }
            // Only the first button opens the dashboard; the other buttons just close the box.
            if (result.ButtonIndex == 0)
            {
                NavigationService.Navigate(new Uri("/CarDashboard.xaml", UriKind.Relative));
            }
        }

        #endregion

        #region menu

        /// <summary>
        /// Each menu entry navigates to its page by a relative URI.
        /// </summary>
        private void settingsMenuItem_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/SettingsPage.xaml", UriKind.Relative));
        }

        private void aboutMenuItem_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/aboutPage.xaml", UriKind.Relative));
        }

        private void aboutNFCMenuItem_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/aboutNFCPage.xaml", UriKind.Relative));
        }

        private void buyNFCTagsMenuItem_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/BuyNFCTags.xaml", UriKind.Relative));
        }

        #endregion
    }
}
