// Stand-in of Telerik's rate-application reminder: shown as the phone's message box (answered from the host's queue); answered OK it opens the store's review task.
using System.Windows;
using Microsoft.Phone.Tasks;
using Telerik.Windows.Controls.Reminders;

namespace Telerik.Windows.Controls
{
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
