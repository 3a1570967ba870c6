using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading.Tasks;
using NdefLibrary.Ndef;
using System.IO;
using Windows.Phone.PersonalInformation;
using Windows.Storage.Streams;

namespace NdefExtensions
{
    /// <summary>
    ///     Wraps an NdefUriRecord with a voice business card record denominator
    /// </summary>
    public class NdefVoiceBusinessCardRecord : NdefUriRecord
    {
        /// <summary>
        ///     Gender of the business card user
        /// </summary>
        public enum NfcGender {Male, Female, Neutral};

        /// <summary>
        /// The type is written as one base-64 character, so the values that survive encoding range
        /// from 0 to 63.
        /// </summary>
        private int _businessCardType = 1;

        /// <summary>
        ///     Voicebc: scheme for a voice business card
        /// </summary>
        public const String VoiceBusinessCardScheme = "voicebc:";

        // Encoding to use for this record
        private static readonly Encoding EncodingToUse = Encoding.UTF8;

        // Gender types
        private const String GenderMaleString = "m";
        private const String GenderFemaleString = "f";

        // Vcard common formats, headers, footers etc..
        private const String BusinessCardHeader = 
            @"Content-Type%3A%20text%2Fx-vcard%0D%0A" +
            @"CHARSET%3DUTF-8%0D%0A" +
            @"profile%3DvCard%0D%0A" +
            @"BEGIN%3AVCARD%0D%0A" +
            @"VERSION%3A3.0%0D%0A";
        private const String BusinessCardFooter = @"%0D%0AEND%3AVCARD%0D%0A";

        private byte[] _businessCardArray;
        private NfcGender _gender;

        /// <summary>
        ///     Windows phone 8 contact information object to use
        /// </summary>
        public ContactInformation BusinessCard { get; set; }

        /// <summary>
        ///     Fetches the business card from the BusinessCard object and sets it in the payload
        /// </summary>
        /// <returns>
        ///     Returns a task that contains no new values
        /// </returns>
        public async Task CommitBusinessCard()
        {
            // Make sure not null fields are still not null
            if (BusinessCard.FamilyName == null)
                BusinessCard.FamilyName = String.Empty;
            // ToVcardAsync gets empty names rather than null ones, so exporting a contact with no
            // name still works.
            if (BusinessCard.GivenName == null)
                BusinessCard.GivenName = String.Empty;

            // Get the business card and read the stream into the byte array
            IRandomAccessStream businessCardStream = await BusinessCard.ToVcardAsync(VCardFormat.Version3);

            // The whole stream is read in one call, so the buffer is sized to the stream; Size is
            // cast to UInt32, which is enough for a vCard.
            byte[] businessCardArray = new byte[businessCardStream.Size];
            await
                businessCardStream.ReadAsync(businessCardArray.AsBuffer(), (UInt32)businessCardStream.Size,
                                             InputStreamOptions.None);
            // The array is stored before UpdatePayload because that method writes nothing while
            // the array is null or empty.
            _businessCardArray = businessCardArray;
            UpdatePayload();
        }

        /// <summary>
        ///     Sets and gets the type of business card you want to transmit.
        ///     The business card type is built
        ///     into the nfc record before the actual vcard is transmitted.
        /// </summary>
        public int BusinessCardType
        {
            get { return _businessCardType; }
            set { _businessCardType = value; }
        }

        /// <summary>
        ///     Sets and gets the gender of the business card. Options are male=0 and female=1
        /// </summary>
        public NfcGender Gender
        {
            get { return _gender; }
            set {
                _gender = value;
                // Changing the gender rebuilds the link at once, but only after CommitBusinessCard
                // has filled the card bytes. Changing BusinessCardType does not rebuild it, so
                // CommitBusinessCard must run again afterwards.
                UpdatePayload();
            }
        }

        /// <summary>
        ///     Sets and gets the gender of the business card. Options are "m" for
        ///     male and "f" for female.
        /// </summary>
        public string GenderAsString
        {
            get { return ConvertGenderToString(Gender); }
            set
            {
                // Any other value, including uppercase or null, is ignored and the current gender
                // is kept.
                if (value == GenderMaleString || value == GenderFemaleString)
                    Gender = (value == GenderMaleString) ? NfcGender.Male : NfcGender.Female;
            }
        }

        // Converts a gender to string defintion
        private string ConvertGenderToString(NfcGender gender)
        {
            // Any value other than Male is written as female.
            return (gender == NfcGender.Male) ? GenderMaleString : GenderFemaleString;
        }

        /// <summary>
        ///     Constructor
        /// </summary>
        public NdefVoiceBusinessCardRecord()
        {
        }

        /// <summary>
        ///     Constructor taking an already built NdefRecord and setting the record dependant fields.
        /// </summary>
        /// <param name="other">
        ///     An ndef record taking a uri record. This will be sent to the parent for decoding.
        /// </param>
        public NdefVoiceBusinessCardRecord(NdefRecord other)
            : base(other)
        {
        }

        /// <summary>
        ///    Parses the uri contained in this record and sets all the relevant data. <br/>
        ///     This creates a BusinessCard object from the URI representation of the record.
        /// </summary>
        /// <returns>
        ///     No return value
        /// </returns>
        public async Task ParseUriToData()
        {
            await ParseUriToData(Uri);
        }

        /// <summary>
        ///     Parses the uri provided into the various data associated with this record.
        /// </summary>
        /// <param name="uri">
        ///     The associated voice business card record uri to parse.
        /// </param>
        /// <returns>
        ///     No return value
        /// </returns>
        public async Task ParseUriToData(String uri)
        {
            if (uri.StartsWith(VoiceBusinessCardScheme))
            {
                // Split uri - for easier parsing
                String noSchemeUri = uri.Substring(VoiceBusinessCardScheme.Length);
                // At least a type character, a gender character and one vCard character are
                // needed; a shorter payload leaves every field unchanged.
                if (noSchemeUri.Length < 3)
                    return;

                // Get business card type - 1 byte - 64 possible values.
                BusinessCardType = (int)NdefEncodingTools.Own64ToDecimalSystem(noSchemeUri.Substring(0, 1));
                // Get gender - 1 byte - m = Male, f = Female
                String gender = noSchemeUri.Substring(1, 1);
                // Any character other than "m" or "f", in either case, stops parsing after the
                // type has already been set, so the record is left half-updated.
                if (String.Compare(gender, GenderFemaleString, StringComparison.OrdinalIgnoreCase) != 0 && 
                    String.Compare(gender, GenderMaleString, StringComparison.OrdinalIgnoreCase) != 0)
                    return;
                // GenderAsString only takes lowercase "m" or "f", so an uppercase gender that
                // passed the check above keeps the previous Gender value.
                GenderAsString = gender;

                // Get business card - rest of the string
                String businessCartAsString = BusinessCardExpand(noSchemeUri.Substring(2, noSchemeUri.Length - 2));

                // The vCard is unescaped and then UTF-8 encoded again, so ParseVcardAsync receives
                // the full card with header and footer put back by BusinessCardExpand.
                BusinessCard = await ContactInformation.ParseVcardAsync(
                    new MemoryStream(EncodingToUse.GetBytes(System.Uri.UnescapeDataString(businessCartAsString))).AsInputStream());
            }
        }

        // Updates the uri payload after all NfcUriRecord bits have been
        // updated to the correct value
        private void UpdatePayload()
        {
            // Encode file to uri - it is assumed the file is in the correct format for
            // transmission
            if (BusinessCard != null && _businessCardArray != null && _businessCardArray.Length > 0)
            {
                byte[] encodedUriData;

                using (MemoryStream br = new MemoryStream())
                using (BinaryWriter bw = new BinaryWriter(br))
                {
                    WriteVoiceBusinessCardHeader(bw);
                    // The shortened, percent-escaped vCard follows the scheme, type and gender
                    // bytes with no length prefix, as ParseUriToData reads it.
                    bw.Write(EncodingToUse.GetBytes(
                        BusinessCardShorten(
                            System.Uri.EscapeDataString(EncodingToUse.GetString(_businessCardArray, 0, _businessCardArray.Length)))));
                    encodedUriData = br.ToArray();
                }
                // The URI is built from UTF-8 bytes.
                Uri = EncodingToUse.GetString(encodedUriData, 0, encodedUriData.Length);
            }
        }

        // Write voice business card specific header
        private void WriteVoiceBusinessCardHeader(BinaryWriter bw)
        {
            // Write the UTF8 uri scheme
            bw.Write(EncodingToUse.GetBytes(VoiceBusinessCardScheme));
            // First element is the type of business card
            bw.Write(EncodingToUse.GetBytes(
                NdefEncodingTools.DecimalToOwn64System(BusinessCardType)), 0, 1);
            // Second character are the gender identifiers "m" or "f"
            bw.Write(EncodingToUse.GetBytes(GenderAsString));
        }

        // Shortens the business card for transmission
        private string BusinessCardShorten(string businessCardOrig)
        {
            // Header and footer are compared in their percent-escaped form, because shortening
            // runs after EscapeDataString. If the card does not start or end with exactly these
            // strings, that part stays in the link, and parsing adds the header and footer a
            // second time.
            if (businessCardOrig.StartsWith(BusinessCardHeader))
                businessCardOrig = businessCardOrig.Substring(BusinessCardHeader.Length);
            if (businessCardOrig.EndsWith(BusinessCardFooter))
                businessCardOrig = businessCardOrig.Substring(0,
                                                       businessCardOrig.Length - BusinessCardFooter.Length);

            return businessCardOrig;
        }

        // Expanda a shortened business card to its full representation
        private string BusinessCardExpand(string businessCardShortened)
        {
            return BusinessCardHeader + businessCardShortened + BusinessCardFooter;
        }

        /// <summary>
        ///     Static function to determine if this record is a nfc voice business card record
        /// </summary>
        /// <param name="record">
        ///     An ndef record
        /// </param>
        /// <returns>
        ///     True: This record is a voice business card record type.
        ///     False: This record is not a voice business card record type.
        /// </returns>
        public static bool IsRecordType(NdefRecord record)
        {
            if (NdefUriRecord.IsRecordType(record))
            {
                NdefUriRecord nfcUriRec = new NdefUriRecord(record);
                // The length check needs the scheme plus three characters, which matches the
                // minimum that ParseUriToData accepts.
                if (nfcUriRec.Uri == null || nfcUriRec.Uri.Length < VoiceBusinessCardScheme.Length + 3)
                    return false;
                return (nfcUriRec.Uri.StartsWith(VoiceBusinessCardScheme));
            }
            return false;
        }

        /// <summary>
        ///     Checks this record to determine whether the Voice Business Card Record is valid.
        /// </summary>
        /// <returns>
        ///     True: This Ndef Uri Record is valid
        ///     False: This Ndef Uri Record is not valid.
        /// </returns>
        public override bool CheckIfValid()
        {
            if (!base.CheckIfValid())
            {
                // Base uri record is not valid
                return false;
            }

            return true;
        }
    }
}
