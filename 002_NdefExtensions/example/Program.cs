// Example of the NdefExtensions library: writes a contact as a voice business card record, prints the tag bytes, and reads them back.
using System;
using System.Threading.Tasks;
using NdefExtensions;
using NdefLibrary.Ndef;
using Windows.Phone.PersonalInformation;

namespace NdefExtensionsExample
{
    public static class Program
    {
        public static async Task Main()
        {
            // The record is built from a contact and a gender, and CommitBusinessCard is awaited
            // before the message is made. The bytes printed below are therefore those of the
            // committed record.
            var card = new NdefVoiceBusinessCardRecord
            {
                BusinessCard = new ContactInformation { GivenName = "Jane", FamilyName = "Doe" },
                Gender = NdefVoiceBusinessCardRecord.NfcGender.Female
            };
            await card.CommitBusinessCard();
            byte[] tag = new NdefMessage { card }.ToByteArray();
            Console.WriteLine("URI: " + card.Uri);
            Console.WriteLine("tag bytes: " + Convert.ToHexString(tag));

            // The tag bytes are parsed back into a message, and only its first record is read,
            // since the example wrote just one.
            NdefRecord read = NdefMessage.FromByteArray(tag)[0];
            // CheckSpecializedType reports which record class fits the read record, and the name
            // of that type is printed.
            Console.WriteLine("type: " + NdefExtensionsTypeCheck.CheckSpecializedType(read, true).Name);
            // The generic record is wrapped as a voice business card record. ParseUriToData is
            // awaited before BusinessCard, BusinessCardType and Gender are read.
            var back = new NdefVoiceBusinessCardRecord(read);
            await back.ParseUriToData();
            Console.WriteLine("card: " + back.BusinessCard.GivenName + " " + back.BusinessCard.FamilyName
                              + ", type " + back.BusinessCardType + ", gender " + back.Gender);
        }
    }
}
