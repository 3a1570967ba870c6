// Stand-in of Microsoft.Phone.Tasks' choosers (phone number, e-mail address) and the store's detail task: showing one prints it, a chooser completes with what the host queued
// (`choose VALUE|cancel`; a contact's name chooses its number or address), and then the page the chooser was opened from is navigated to again.
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.UserData;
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

        /// <summary>The phone leaves the page for the chooser; when it returns, Completed comes first, then the page is navigated to again.</summary>
        public static void Complete(Action completion)
        {
            Page page = Driver.Frame?.Content as Page;
            Uri source = Driver.Frame?.CurrentSource;
            page?.CallNavigatedFrom(new NavigationEventArgs(null, source, NavigationMode.New));
            System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                completion();
                if (page != null && Driver.Frame?.Content == page) page.CallNavigatedTo(new NavigationEventArgs(page, source, NavigationMode.Back));
            });
        }

        /// <summary>The contact the user chose: by its name, or the one with the chosen number or address.</summary>
        public static Contact ContactOf(string value)
        {
            return Handset.AddressBook.Find(c => c.DisplayName == value)
                ?? Handset.AddressBook.Find(c => c.PhoneNumbers.Any(n => Contacts.Digits(n.PhoneNumber) == Contacts.Digits(value)) || c.EmailAddresses.Any(m => m.EmailAddress == value));
        }
    }

    public sealed class PhoneNumberChooserTask
    {
        public event EventHandler<PhoneNumberResult> Completed;

        public void Show()
        {
            TaskPrinter.Show(this);
            string number = ChooserAnswer.Next();
            // A contact's name chooses its number; a number no contact has comes back as its own name.
            Contact contact = number == null ? null : ChooserAnswer.ContactOf(number);
            if (contact != null && contact.DisplayName == number && contact.PhoneNumbers.Any()) number = contact.PhoneNumbers.First().PhoneNumber;
            PhoneNumberResult result = new PhoneNumberResult(number == null ? TaskResult.Cancel : TaskResult.OK) { PhoneNumber = number, DisplayName = contact?.DisplayName ?? number };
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
            // A contact's name chooses its address; an address no contact has comes back as its own name.
            Contact contact = email == null ? null : ChooserAnswer.ContactOf(email);
            if (contact != null && contact.DisplayName == email && contact.EmailAddresses.Any()) email = contact.EmailAddresses.First().EmailAddress;
            EmailResult result = new EmailResult(email == null ? TaskResult.Cancel : TaskResult.OK) { Email = email, DisplayName = contact?.DisplayName ?? email };
            ChooserAnswer.Complete(() => Completed?.Invoke(this, result));
        }
    }
}
