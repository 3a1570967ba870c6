// Stand-in of Microsoft.Phone.UserData's address book: a search finds the contacts the host or a test put on the phone (Host/AddressBook.cs), none at first.
using System;
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.Phone.UserData
{
    public enum FilterKind { None = 0, PinnedToStart = 1, EmailAddress = 2, PhoneNumber = 3, DisplayName = 4, Identifier = 5 }

    public sealed class CompleteName
    {
        public string FirstName { get; internal set; }
        public string LastName { get; internal set; }
    }

    public sealed class ContactPhoneNumber
    {
        public string PhoneNumber { get; internal set; }
    }

    public sealed class ContactEmailAddress
    {
        public string EmailAddress { get; internal set; }
    }

    public sealed class Contact
    {
        internal readonly List<ContactPhoneNumber> Numbers = new List<ContactPhoneNumber>();
        internal readonly List<ContactEmailAddress> Addresses = new List<ContactEmailAddress>();
        internal Contact() { }
        public string DisplayName { get; internal set; }
        public CompleteName CompleteName { get; internal set; }
        public IEnumerable<ContactPhoneNumber> PhoneNumbers { get { return Numbers; } }
        public IEnumerable<ContactEmailAddress> EmailAddresses { get { return Addresses; } }
    }

    public sealed class ContactsSearchEventArgs : EventArgs
    {
        internal ContactsSearchEventArgs(IEnumerable<Contact> results, string filter, object state) { Results = results; Filter = filter; State = state; }
        public IEnumerable<Contact> Results { get; private set; }
        public string Filter { get; private set; }
        public object State { get; private set; }
    }

    public sealed class Contacts
    {
        public event EventHandler<ContactsSearchEventArgs> SearchCompleted;

        public void SearchAsync(string filter, FilterKind filterKind, object state)
        {
            ContactsSearchEventArgs args = new ContactsSearchEventArgs(PhoneStandIn.Handset.Contacts(), filter, state);
            Deployment.Current.Dispatcher.BeginInvoke(() => SearchCompleted?.Invoke(this, args));
        }
    }
}
