// Stand-in of Microsoft.Phone.UserData's address book: a few contacts (Jane Doe +4912345, John Smith +4467890, Ann Lee +3581112), searched by number, name or e-mail address.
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

    public sealed class Contact
    {
        internal Contact() { PhoneNumbers = new List<ContactPhoneNumber>(); EmailAddresses = new List<ContactEmailAddress>(); }
        public string DisplayName { get; internal set; }
        public CompleteName CompleteName { get; internal set; }
        public IEnumerable<ContactPhoneNumber> PhoneNumbers { get; private set; }
        public IEnumerable<ContactEmailAddress> EmailAddresses { get; private set; }
        public IEnumerable<string> Websites { get; internal set; } = new List<string>();
        public IEnumerable<ContactCompanyInformation> Companies { get; internal set; } = new List<ContactCompanyInformation>();
        public IEnumerable<ContactAddress> Addresses { get; internal set; } = new List<ContactAddress>();

        /// <summary>True when one of the contact's numbers is <paramref name="number"/>, ignoring spaces and dashes.</summary>
        internal bool HasNumber(string number)
        {
            string n = Digits(number);
            return n.Length > 0 && PhoneNumbers.Any(p => Digits(p.PhoneNumber) == n);
        }

        private static string Digits(string s) { return new string((s ?? "").Where(c => char.IsDigit(c) || c == '+').ToArray()); }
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
        /// <summary>The phone's contacts.</summary>
        internal static readonly List<Contact> AddressBook = new List<Contact>
        {
            Make("Jane", "Doe", "+4912345", "jane@example.org", "http://jane.example.org", "Doe Ltd", "1 Main Street"),
            Make("John", "Smith", "+4467890", "john@example.com", null, null, null),
            Make("Ann", "Lee", "+3581112", null, null, "Lee Oy", "2 Harbour Road"),
        };

        private static Contact Make(string first, string last, string number, string email, string web, string company, string street)
        {
            Contact c = new Contact { DisplayName = first + " " + last, CompleteName = new CompleteName { FirstName = first, LastName = last } };
            ((List<ContactPhoneNumber>)c.PhoneNumbers).Add(new ContactPhoneNumber { PhoneNumber = number });
            if (email != null) ((List<ContactEmailAddress>)c.EmailAddresses).Add(new ContactEmailAddress { EmailAddress = email });
            if (web != null) c.Websites = new List<string> { web };
            if (company != null) c.Companies = new List<ContactCompanyInformation> { new ContactCompanyInformation { CompanyName = company } };
            if (street != null) c.Addresses = new List<ContactAddress> { new ContactAddress { PhysicalAddress = new CivicAddress { AddressLine1 = street } } };
            return c;
        }

        public event EventHandler<ContactsSearchEventArgs> SearchCompleted;

        /// <summary>Finds the contacts that match; the result follows on the UI thread.</summary>
        public void SearchAsync(string filter, FilterKind filterKind, object state)
        {
            List<Contact> found = AddressBook.Where(c =>
                filterKind == FilterKind.None
                || (filterKind == FilterKind.PhoneNumber && c.HasNumber(filter))
                || (filterKind == FilterKind.DisplayName && c.DisplayName.IndexOf(filter ?? "", StringComparison.OrdinalIgnoreCase) >= 0)
                || (filterKind == FilterKind.EmailAddress && c.EmailAddresses.Any(m => string.Equals(m.EmailAddress, filter, StringComparison.OrdinalIgnoreCase)))).ToList();
            ContactsSearchEventArgs args = new ContactsSearchEventArgs(found, filter, state);
            Deployment.Current.Dispatcher.BeginInvoke(() => SearchCompleted?.Invoke(this, args));
        }
    }
}
