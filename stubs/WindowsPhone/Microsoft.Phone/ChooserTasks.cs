// Stand-in of Microsoft.Phone.Tasks' choosers (phone number, e-mail address) and the store's detail task: showing one prints it, a chooser completes with what the host queued (`choose VALUE|cancel`).
using System;
using PhoneStandIn;

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { None = 0, OK = 1, Cancel = 2 }

    public class TaskEventArgs : EventArgs
    {
        public TaskEventArgs() { }
        public TaskEventArgs(TaskResult taskResult) { TaskResult = taskResult; }
        public TaskResult TaskResult { get; set; }
        public Exception Error { get; internal set; }
    }

    public class PhoneNumberResult : TaskEventArgs
    {
        public PhoneNumberResult() { }
        public PhoneNumberResult(TaskResult taskResult) : base(taskResult) { }
        public string PhoneNumber { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    public class EmailResult : TaskEventArgs
    {
        public EmailResult() { }
        public EmailResult(TaskResult taskResult) : base(taskResult) { }
        public string Email { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    /// <summary>The next queued chooser answer: a value, or null when the user cancels (or nothing is queued).</summary>
    internal static class ChooserAnswer
    {
        public static string Next()
        {
            string answer = Handset.ChooserResults.Count > 0 ? Handset.ChooserResults.Dequeue() : "cancel";
            return answer == "cancel" ? null : answer;
        }

        public static void Complete(Action completion)
        {
            System.Windows.Deployment.Current.Dispatcher.BeginInvoke(completion);
        }
    }

    public sealed class PhoneNumberChooserTask
    {
        public event EventHandler<PhoneNumberResult> Completed;

        public void Show()
        {
            TaskPrinter.Show(this);
            string number = ChooserAnswer.Next();
            PhoneNumberResult result = new PhoneNumberResult(number == null ? TaskResult.Cancel : TaskResult.OK) { PhoneNumber = number };
            ChooserAnswer.Complete(() => Completed?.Invoke(this, result));
        }
    }

    public sealed class EmailAddressChooserTask
    {
        public event EventHandler<EmailResult> Completed;

        public void Show()
        {
            TaskPrinter.Show(this);
            string email = ChooserAnswer.Next();
            EmailResult result = new EmailResult(email == null ? TaskResult.Cancel : TaskResult.OK) { Email = email };
            ChooserAnswer.Complete(() => Completed?.Invoke(this, result));
        }
    }
}
