using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Windows.Networking.Proximity;

namespace NFCAppLauncher
{
    /// <summary>
    /// Writes App.EnQueuedData to the next tag that comes near: an app to launch as the phone's
    /// LaunchApp tag, any other action as its link.
    /// </summary>
    public partial class TapNFC : PhoneApplicationPage
    {
        private ProximityDevice device;
        private long publishedMessageId;

        public TapNFC()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            device = ProximityDevice.GetDefault();
            ActionItem actionItem = App.EnQueuedData;

            if (actionItem.action == ActionType.LaunchApp)
            {
                // No launch arguments, then the app's platform and id.
                publishedMessageId = device.PublishMessage("LaunchApp:WriteTag", "\tWindowsPhone\t" + actionItem.ActionData, TagWrittenHandler);
            }
            else
            {
                publishedMessageId = device.PublishBinaryMessage("WindowsUri:WriteTag", Encoding.Unicode.GetBytes(actionItem.ActionData.ToString()).AsBuffer(), TagWrittenHandler);
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            device.StopPublishingMessage(publishedMessageId);
            base.OnNavigatedFrom(e);
        }

        private void TagWrittenHandler(ProximityDevice sender, long messageId)
        {
            sender.StopPublishingMessage(messageId);
            Dispatcher.BeginInvoke(() => NavigationService.Navigate(new Uri("/TagWritten.xaml", UriKind.Relative)));
        }
    }
}
