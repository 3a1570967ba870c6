/*
 * Copies a phone book contact's first and last name, and only its first phone number and first
 * email address, into contact information, and wraps contact information in an assembled vCard
 * NDEF record. Composer contents and known contact properties are mapped to each other by adding
 * or removing the "Record" prefix. In both directions a name counts only if KnownContactProperties
 * has a property of that name.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Phone.UserData;
using NdefLibrary.Ndef;
using NfcInteractor.Nfc;
using Windows.Phone.PersonalInformation;

namespace NfcInteractor.Contacts
{
    /// <summary>
    /// Moves contacts between the address book, contact information (the vCard's content) and the
    /// composer's contact fields. A contact field's record content is named after its known contact
    /// property: RecordGivenName is KnownContactProperties.GivenName.
    /// </summary>
    public static class ContactTools
    {
        private const string RecordPrefix = "Record";

        public static async Task<ContactInformation> ConvertContactToInformation(Contact contact)
        {
            var information = new ContactInformation();
            if (contact.CompleteName != null)
            {
                information.GivenName = contact.CompleteName.FirstName;
                information.FamilyName = contact.CompleteName.LastName;
            }
            // The ContainsKey checks keep the first phone number and first email address and skip
            // the rest.
            var properties = await information.GetPropertiesAsync();
            foreach (var phoneNumber in contact.PhoneNumbers)
            {
                if (!properties.ContainsKey(KnownContactProperties.Telephone))
                    properties.Add(KnownContactProperties.Telephone, phoneNumber.PhoneNumber);
            }
            foreach (var emailAddress in contact.EmailAddresses)
            {
                if (!properties.ContainsKey(KnownContactProperties.Email))
                    properties.Add(KnownContactProperties.Email, emailAddress.EmailAddress);
            }
            return information;
        }

        public static async Task<NdefRecord> CreateNdefFromContactInformation(ContactInformation contactInformation, NfcMessageTypes targetType)
        {
            var vcardRecord = new NdefVcardRecord { Contact = contactInformation };
            // The payload is assembled before the record is returned, so the caller receives a
            // complete record.
            await vcardRecord.AssemblePayload();
            return vcardRecord;
        }

        public static NfcRecordContents GetRecordContentForKnownContactProperty(string key)
        {
            NfcRecordContents recordContent;
            // For example, "GivenName" gives RecordGivenName. An unknown property, or one without
            // a matching enum member, gives Unknown.
            if (IsKnownContactProperty(key) && Enum.TryParse(RecordPrefix + key, out recordContent))
                return recordContent;
            return NfcRecordContents.Unknown;
        }

        public static string GetKnownContactPropertyForRecordContent(NfcRecordContents recordContent)
        {
            var name = recordContent.ToString();
            // A content without the prefix, or whose remaining name is not a known property, maps
            // to null.
            if (!name.StartsWith(RecordPrefix)) return null;
            var key = name.Substring(RecordPrefix.Length);
            return IsKnownContactProperty(key) ? key : null;
        }

        private static bool IsKnownContactProperty(string key)
        {
            // Looks up a public property of that name on KnownContactProperties by reflection. The
            // match is case-sensitive, and null never counts as known.
            return key != null && typeof(KnownContactProperties).GetProperty(key) != null;
        }
    }
}
