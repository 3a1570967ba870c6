// Stand-in of Telerik's message box and rate-application reminder: each is shown as the phone's message box (answered from the host's queue); a reminder answered OK opens the store's review task.
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Phone.Tasks;
using Telerik.Windows.Controls.Reminders;

namespace Telerik.Windows.Controls
{
    public enum MessageBoxButtons { OK = 0, OKCancel = 1, YesNo = 2 }

    public enum DialogResult { OK = 0, Cancel = 1 }

    public sealed class MessageBoxClosedEventArgs
    {
        internal MessageBoxClosedEventArgs(DialogResult result) { Result = result; }
        public DialogResult Result { get; private set; }
    }

    public static class RadMessageBox
    {
        public static Task<MessageBoxClosedEventArgs> ShowAsync(string title, MessageBoxButtons buttons, string message, string checkBoxContent,
            bool isCheckBoxChecked, bool vibrate, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            MessageBoxResult result = MessageBox.Show(message, title, buttons == MessageBoxButtons.OK ? MessageBoxButton.OK : MessageBoxButton.OKCancel);
            return Task.FromResult(new MessageBoxClosedEventArgs(result == MessageBoxResult.OK ? DialogResult.OK : DialogResult.Cancel));
        }
    }

    /// <summary>Notify shows the reminder each time it is called (the app decides when).</summary>
    public class RadRateApplicationReminder
    {
        public MessageBoxInfoModel MessageBoxInfo { get; set; }
        public bool AllowUsersToSkipFurtherReminders { get; set; }
        public int RecurrencePerUsageCount { get; set; }

        public void Notify()
        {
            MessageBoxInfoModel info = MessageBoxInfo ?? new MessageBoxInfoModel();
            MessageBoxResult result = MessageBox.Show(info.Content as string, info.Title, info.Buttons == MessageBoxButtons.OK ? MessageBoxButton.OK : MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
                new MarketplaceReviewTask().Show();
        }
    }
}

namespace Telerik.Windows.Controls.Reminders
{
    public class MessageBoxInfoModel
    {
        public MessageBoxButtons Buttons { get; set; }
        public string Title { get; set; }
        public object Content { get; set; }
        public string SkipFurtherRemindersMessage { get; set; }
    }
}
