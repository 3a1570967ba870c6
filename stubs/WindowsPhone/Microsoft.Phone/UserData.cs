// Stand-in of Microsoft.Phone.UserData's address book: a search finds the contacts the host or a test put on the phone (Host/AddressBook.cs), none at first;
// a search by number, name or e-mail address finds those that have it.
using System;
using System.Collections.Generic;
using System.Linq;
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
        internal readonly List<ContactEmailAddress> Emails = new List<ContactEmailAddress>();
        internal Contact() { }
        public string DisplayName { get; internal set; }
        public CompleteName CompleteName { get; internal set; }
        public IEnumerable<ContactPhoneNumber> PhoneNumbers { get { return Numbers; } }
        public IEnumerable<ContactEmailAddress> EmailAddresses { get { return Emails; } }
        /// <summary>
        /// Websites, Companies and Addresses are always empty here, whatever the contact would hold
        /// on a phone.
        /// </summary>
        public IEnumerable<string> Websites { get { return new List<string>(); } }
        public IEnumerable<ContactCompanyInformation> Companies { get { return new List<ContactCompanyInformation>(); } }
        public IEnumerable<ContactAddress> Addresses { get { return new List<ContactAddress>(); } }
    }

    public sealed class ContactCompanyInformation
    {
        public string CompanyName { get; internal set; }
    }

    public sealed class CivicAddress
    {
        public string AddressLine1 { get; internal set; }
    }

    public sealed class ContactAddress
    {
        public CivicAddress PhysicalAddress { get; internal set; }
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
        /// <summary>A search by number, name or e-mail address finds the contacts that have it (numbers compared by their digits).</summary>
        private static bool Matches(Contact c, string filter, FilterKind kind)
        {
            switch (kind)
            {
                case FilterKind.PhoneNumber: return c.PhoneNumbers.Any(n => Digits(n.PhoneNumber) == Digits(filter));
                case FilterKind.DisplayName: return c.DisplayName.IndexOf(filter ?? "", StringComparison.CurrentCultureIgnoreCase) >= 0;
                case FilterKind.EmailAddress: return c.EmailAddresses.Any(m => string.Equals(m.EmailAddress, filter, StringComparison.OrdinalIgnoreCase));
                // PinnedToStart and Identifier fall here and so find every contact, while the
                // phone's search narrows to pinned contacts or to the one with that identifier.
                default: return true;
            }
        }

        internal static string Digits(string s) { return new string((s ?? "").Where(ch => char.IsDigit(ch) || ch == '+').ToArray()); }

        public event EventHandler<ContactsSearchEventArgs> SearchCompleted;

        public void SearchAsync(string filter, FilterKind filterKind, object state)
        {
            ContactsSearchEventArgs args = new ContactsSearchEventArgs(PhoneStandIn.Handset.Contacts().Where(c => Matches(c, filter, filterKind)).ToList(), filter, state);
            Deployment.Current.Dispatcher.BeginInvoke(() => SearchCompleted?.Invoke(this, args));
        }
    }
}
