// Stand-in of the phone's address book: the contacts the host (`contact NAME [PHONE] [EMAIL]`) or a test put on the phone, found by Microsoft.Phone.UserData's search.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Phone.UserData;

namespace PhoneStandIn
{
    public static partial class Handset
    {
        internal static readonly List<Contact> AddressBook = new List<Contact>();

        /// <summary>Puts a contact on the phone: its first name is the first word of <paramref name="name"/>, its last name the rest.</summary>
        public static void AddContact(string name, string phoneNumber = null, string email = null)
        {
            string[] words = name.Trim().Split(' ', 2);
            Contact contact = new Contact
            {
                DisplayName = name.Trim(),
                CompleteName = new CompleteName { FirstName = words[0], LastName = words.Length > 1 ? words[1] : null }
            };
            if (!string.IsNullOrEmpty(phoneNumber)) contact.Numbers.Add(new ContactPhoneNumber { PhoneNumber = phoneNumber });
            if (!string.IsNullOrEmpty(email)) contact.Emails.Add(new ContactEmailAddress { EmailAddress = email });
            AddressBook.Add(contact);
        }

        /// <summary>The address book as a search finds it: by display name.</summary>
        internal static List<Contact> Contacts()
        {
            return AddressBook.OrderBy(c => c.DisplayName, System.StringComparer.CurrentCultureIgnoreCase).ToList();
        }
    }
}
