// Stand-in of Microsoft.Phone.UserData: the phone's address book (a few contacts) and its search by phone number or name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace Microsoft.Phone.UserData
{
    public enum FilterKind { None = 0, PhoneNumber = 1, EmailAddress = 2, DisplayName = 3, PinnedToStart = 4, Identifier = 5 }
    public enum PhoneNumberKind { Mobile = 0, Home = 1, Work = 2 }

    public class ContactPhoneNumber
    {
        public PhoneNumberKind Kind { get; internal set; }
        public string PhoneNumber { get; internal set; }
    }

    public class ContactEmailAddress
    {
        public string EmailAddress { get; internal set; }
    }

    public class ContactCompanyInformation
    {
        public string CompanyName { get; internal set; }
    }

    public class CivicAddress
    {
        public string AddressLine1 { get; internal set; }
        public string City { get; internal set; }
        public string PostalCode { get; internal set; }
        public string CountryRegion { get; internal set; }
    }

    public class ContactAddress
    {
        public CivicAddress PhysicalAddress { get; internal set; }
    }

    public class Contact
    {
        public string DisplayName { get; internal set; }
        public List<ContactPhoneNumber> PhoneNumbers { get; } = new List<ContactPhoneNumber>();
        public List<ContactEmailAddress> EmailAddresses { get; } = new List<ContactEmailAddress>();
        public List<string> Websites { get; } = new List<string>();
        public List<ContactCompanyInformation> Companies { get; } = new List<ContactCompanyInformation>();
        public List<ContactAddress> Addresses { get; } = new List<ContactAddress>();

        /// <summary>True when one of the contact's numbers is <paramref name="number"/>, ignoring spaces and dashes.</summary>
        internal bool HasNumber(string number)
        {
            string n = Digits(number);
            return n.Length > 0 && PhoneNumbers.Exists(p => Digits(p.PhoneNumber) == n);
        }

        private static string Digits(string s) { return new string((s ?? "").Where(c => char.IsDigit(c) || c == '+').ToArray()); }
    }

    public class ContactsSearchEventArgs : EventArgs
    {
        internal ContactsSearchEventArgs(FilterKind kind, string filter, IEnumerable<Contact> results, object state) { FilterKind = kind; Filter = filter; Results = results; State = state; }
        public FilterKind FilterKind { get; private set; }
        public string Filter { get; private set; }
        public IEnumerable<Contact> Results { get; private set; }
        public object State { get; private set; }
    }

    public sealed class Contacts
    {
        /// <summary>The phone's contacts.</summary>
        internal static readonly List<Contact> AddressBook = new List<Contact>
        {
            Make("Jane Doe", "+4912345", "jane@example.org", "http://jane.example.org", "Doe Ltd", "1 Main Street"),
            Make("John Smith", "+4467890", "john@example.com", null, null, null),
            Make("Ann Lee", "+3581112", null, null, "Lee Oy", "2 Harbour Road"),
        };

        private static Contact Make(string name, string number, string email, string web, string company, string street)
        {
            Contact c = new Contact { DisplayName = name };
            c.PhoneNumbers.Add(new ContactPhoneNumber { Kind = PhoneNumberKind.Mobile, PhoneNumber = number });
            if (email != null) c.EmailAddresses.Add(new ContactEmailAddress { EmailAddress = email });
            if (web != null) c.Websites.Add(web);
            if (company != null) c.Companies.Add(new ContactCompanyInformation { CompanyName = company });
            if (street != null) c.Addresses.Add(new ContactAddress { PhysicalAddress = new CivicAddress { AddressLine1 = street } });
            return c;
        }

        public event EventHandler<ContactsSearchEventArgs> SearchCompleted;

        /// <summary>Finds the contacts that match; the result follows on the dispatcher.</summary>
        public void SearchAsync(string filter, FilterKind filterKind, object state)
        {
            List<Contact> found = AddressBook.Where(c =>
                filterKind == FilterKind.None
                || (filterKind == FilterKind.PhoneNumber && c.HasNumber(filter))
                || (filterKind == FilterKind.DisplayName && c.DisplayName.IndexOf(filter ?? "", StringComparison.OrdinalIgnoreCase) >= 0)
                || (filterKind == FilterKind.EmailAddress && c.EmailAddresses.Exists(m => string.Equals(m.EmailAddress, filter, StringComparison.OrdinalIgnoreCase)))).ToList();
            Dispatcher.Enqueue(() => SearchCompleted?.Invoke(this, new ContactsSearchEventArgs(filterKind, filter, found, state)));
        }
    }
}
