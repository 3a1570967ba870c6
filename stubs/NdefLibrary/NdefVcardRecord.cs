// Stand-in for the NDEF library used by the phone apps: the business card record, a vCard as MIME record, converted to and from the phone's ContactInformation.
using System;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using Windows.Phone.PersonalInformation;
using Windows.Storage.Streams;

namespace NdefLibrary.Ndef
{
    /// <summary>
    /// vCard record: TNF Mime, type "text/x-vCard" when written ("text/vcard" is read too), the vCard
    /// text as payload. The phone's ContactInformation does the vCard work in both directions.
    /// </summary>
    public class NdefVcardRecord : NdefRecord
    {
        private const string VcardMimeType = "text/x-vCard";

        public NdefVcardRecord() : base(TypeNameFormatType.Mime, Encoding.ASCII.GetBytes(VcardMimeType))
        {
            VCardFormatToWrite = VCardFormat.Original;
        }

        public NdefVcardRecord(NdefRecord other) : base(other)
        {
            if (!IsRecordType(other)) throw new NdefException("The record is not a vCard record.");
            VCardFormatToWrite = VCardFormat.Original;
        }

        [IgnoreDataMember]
        public ContactInformation Contact { get; set; }

        /// <summary>The format AssemblePayload writes. After ParsePayloadToContact: Version3 for a vCard 3.0 or later, else Original (2.1).</summary>
        [IgnoreDataMember]
        public VCardFormat VCardFormatToWrite { get; set; }

        public async Task ParsePayloadToContact()
        {
            byte[] payload = Payload;
            if (payload == null || payload.Length == 0) throw new NdefException("The vCard record has no payload.");
            string text = Encoding.UTF8.GetString(payload);
            int version = text.IndexOf("VERSION:", StringComparison.OrdinalIgnoreCase);
            VCardFormatToWrite = version >= 0 && text.Length > version + 8 && text[version + 8] >= '3' ? VCardFormat.Version3 : VCardFormat.Original;
            Contact = await ContactInformation.ParseVcardAsync(new MemoryStream(payload).AsInputStream());
        }

        public async Task AssemblePayload()
        {
            if (Contact == null) throw new NdefException("There is no contact to write into the vCard record.");
            IRandomAccessStream vcard = await Contact.ToVcardAsync(VCardFormatToWrite);
            var buffer = new byte[vcard.Size];
            await vcard.ReadAsync(buffer.AsBuffer(), (uint)vcard.Size, InputStreamOptions.None);
            Payload = buffer;
        }

        public override bool CheckIfValid()
        {
            if (Payload == null || Payload.Length == 0) throw new NdefException("The vCard record has no payload.");
            return base.CheckIfValid();
        }

        public static bool IsRecordType(NdefRecord record)
        {
            return NdefTools.HasTypeIgnoreCase(record, TypeNameFormatType.Mime, "text/x-vcard")
                   || NdefTools.HasTypeIgnoreCase(record, TypeNameFormatType.Mime, "text/vcard");
        }
    }
}
