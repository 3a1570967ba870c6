// Stand-in of Microsoft.Phone.Tasks' chooser tasks: the phone leaves the page for the chooser, which returns the host's next `choose` value (`cancel`, or none queued, cancels).
using System;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.UserData;
using PhoneStandIn;

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult { None = 0, OK = 1, Cancel = 2 }

    public class TaskEventArgs : EventArgs
    {
        public TaskEventArgs() { }
        public TaskEventArgs(TaskResult taskResult) { TaskResult = taskResult; }
        public Exception Error { get; internal set; }
        public TaskResult TaskResult { get; internal set; }
    }

    public class PhoneNumberResult : TaskEventArgs
    {
        public string PhoneNumber { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    public class EmailResult : TaskEventArgs
    {
        public string Email { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    public abstract class ChooserBase<TTaskEventArgs> where TTaskEventArgs : TaskEventArgs
    {
        public event EventHandler<TTaskEventArgs> Completed;

        /// <summary>Builds the result for the value the user chose.</summary>
        internal abstract TTaskEventArgs Choose(string value);

        /// <summary>The page is left for the chooser; when the chooser returns, Completed comes first, then the page is navigated to again.</summary>
        public void Show()
        {
            TaskPrinter.Show(this);
            string value = Handset.ChooserResults.Count > 0 ? Handset.ChooserResults.Dequeue() : "cancel";
            Page page = Driver.Frame?.Content as Page;
            Uri source = Driver.Frame?.CurrentSource;
            Dispatcher.Enqueue(() =>
            {
                page?.CallNavigatedFrom(new NavigationEventArgs(null, source, NavigationMode.New));
                TTaskEventArgs result = value == "cancel" ? Cancelled() : Choose(value);
                Handset.Print("chosen", result.TaskResult == TaskResult.OK ? "\"" + value + "\"" : "cancelled");
                Completed?.Invoke(this, result);
                if (page != null && Driver.Frame?.Content == page) page.CallNavigatedTo(new NavigationEventArgs(page, source, NavigationMode.Back));
            });
        }

        private static TTaskEventArgs Cancelled()
        {
            TTaskEventArgs e = (TTaskEventArgs)Activator.CreateInstance(typeof(TTaskEventArgs), true);
            e.TaskResult = TaskResult.Cancel;
            return e;
        }
    }

    /// <summary>Chooses a phone number: a contact's name or number; a number no contact has comes back as its own name.</summary>
    public sealed class PhoneNumberChooserTask : ChooserBase<PhoneNumberResult>
    {
        internal override PhoneNumberResult Choose(string value)
        {
            Contact c = Contacts.AddressBook.Find(x => x.DisplayName == value) ?? Contacts.AddressBook.Find(x => x.HasNumber(value));
            string number = c == null ? value : (c.DisplayName == value ? c.PhoneNumbers[0].PhoneNumber : value);
            return new PhoneNumberResult { TaskResult = TaskResult.OK, PhoneNumber = number, DisplayName = c?.DisplayName ?? value };
        }
    }

    /// <summary>Chooses an e-mail address: a contact's name or address; an address no contact has comes back as its own name.</summary>
    public sealed class EmailAddressChooserTask : ChooserBase<EmailResult>
    {
        internal override EmailResult Choose(string value)
        {
            Contact c = Contacts.AddressBook.Find(x => x.DisplayName == value) ?? Contacts.AddressBook.Find(x => x.EmailAddresses.Exists(m => m.EmailAddress == value));
            string email = c == null ? value : (c.DisplayName == value ? c.EmailAddresses[0].EmailAddress : value);
            return new EmailResult { TaskResult = TaskResult.OK, Email = email, DisplayName = c?.DisplayName ?? value };
        }
    }
}
