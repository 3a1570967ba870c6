/*
 * Unit checks for the NDEF extension types: erase records sized to fill a tag, the lookup that
 * maps a generic record to a more specialised class, the name tables for handover values, and a
 * voice business card written and then parsed back. The last test passes its record through OnTag,
 * so the reading side starts from serialized bytes rather than from the object that was written.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using NdefExtensions;
using NdefLibrary.Ndef;
using Windows.Phone.PersonalInformation;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NdefExtensions.Tests
{
    public class NdefExtensionsTests
    {
        // A record as a reader gets it from a tag: the message bytes read back.
        private static NdefRecord OnTag(NdefRecord record)
        {
            // Wrapping the record in a one-record message and parsing it back drops its
            // specialised class. The caller gets a plain NdefRecord built only from bytes, and
            // index 0 is the only record.
            return NdefMessage.FromByteArray(new NdefMessage { record }.ToByteArray())[0];
        }

        [Theory]
        [InlineData(258)]
        [InlineData(262)]
        public void EraseRecordFillsTheTagExactly(int tagSize)
        {
            var erase = new NdefEraseRecord();
            // The call is made with true. The check after it measures the whole serialized
            // message, header bytes included, against tagSize, so both 258 and 262 must come out
            // exact.
            erase.FillPayloadWithRandomData(tagSize, true);
            Assert.Equal(tagSize, new NdefMessage { erase }.ToByteArray().Length);
        }

        [Theory]
        [InlineData(259)]
        [InlineData(2)]
        public void EraseRecordRefusesSizesItCannotFill(int tagSize)
        {
            // 259 lies between two sizes that fill exactly, yet it is expected to throw
            // NdefException, as is the small size 2. The exception must come from
            // FillPayloadWithRandomData itself.
            Assert.Throws<NdefException>(() => new NdefEraseRecord().FillPayloadWithRandomData(tagSize, true));
        }

        [Fact]
        public void TypeCheckFindsExtensionTypesBeforeTheLibrarys()
        {
            var vcard = new NdefRecord(NdefRecord.TypeNameFormatType.Mime, System.Text.Encoding.ASCII.GetBytes("text/x-vCard")) { Payload = new byte[] { 0x42 } };
            // A MIME record of this type resolves to the vCard class even with the flag false. The
            // voicebc Uri below resolves to the voice business card class only with the flag true
            // and stays NdefUriRecord otherwise.
            Assert.Equal(typeof(NdefVcardRecord), NdefExtensionsTypeCheck.CheckSpecializedType(vcard, false));
            var voice = new NdefUriRecord { Uri = "voicebc:1mN%3A" };
            Assert.Equal(typeof(NdefVoiceBusinessCardRecord), NdefExtensionsTypeCheck.CheckSpecializedType(voice, true));
            Assert.Equal(typeof(NdefUriRecord), NdefExtensionsTypeCheck.CheckSpecializedType(voice, false));
            // Spotify, NearSpeak and SMS Uris are each checked, with the flag true, against their
            // own classes.
            Assert.Equal(typeof(NdefSpotifyRecord), NdefExtensionsTypeCheck.CheckSpecializedType(new NdefUriRecord { Uri = "spotify:track:6rq" }, true));
            Assert.Equal(typeof(NdefNearSpeakRecord), NdefExtensionsTypeCheck.CheckSpecializedType(new NdefUriRecord { Uri = "nearspeak:hello" }, true));
            Assert.Equal(typeof(NdefSmsRecord), NdefExtensionsTypeCheck.CheckSpecializedType(new NdefUriRecord { Uri = "sms:+123" }, true));
        }

        [Fact]
        public void HandoverReasonsAndPowerStatesHaveNames()
        {
            // Hs 1.2 with an alternative carrier (activating, data reference "0") and an error (reason 2, data 256).
            var select = new NdefHandoverSelectRecord(new NdefRecord(NdefRecord.TypeNameFormatType.NfcRtd, new byte[] { 0x48, 0x73 })
            {
                // The payload is the three hex pieces joined: a version byte, then the alternative
                // carrier record, then the error record. Convert.FromHexString throws on an odd
                // length or a non-hex character.
                Payload = Convert.FromHexString("12" + "910204616302013000" + "5103056572720200000100")
            });
            // Single() also requires that exactly one alternative carrier was parsed; both name
            // tables are indexed by the parsed values.
            Assert.Equal("Activating", NdefHandoverTools.CarrierPowerStateNames[select.HandoverAlternativeCarrierRecords.Single().CarrierPowerState]);
            Assert.Equal("Permanent Memory Constraints", NdefHandoverTools.ErrorReasonNames[select.HandoverErrorRecord.ErrorReasonAsType]);
        }

        [Fact]
        public async Task VoiceBusinessCardReadsBackTheCardItWrote()
        {
            var written = new NdefVoiceBusinessCardRecord
            {
                BusinessCard = new ContactInformation { FamilyName = "Doe", GivenName = "Jane" },
                BusinessCardType = 5,
                Gender = NdefVoiceBusinessCardRecord.NfcGender.Female
            };
            // Uri is built only by CommitBusinessCard, so it must be awaited before the prefix
            // check.
            await written.CommitBusinessCard();
            Assert.StartsWith("voicebc:5f", written.Uri);

            // The reader starts from OnTag's bytes, and ParseUriToData must be awaited before its
            // fields are read. Comparing two object arrays checks card type, gender and both names
            // in one assertion.
            var read = new NdefVoiceBusinessCardRecord(OnTag(written));
            await read.ParseUriToData();
            Assert.Equal(new object[] { 5, NdefVoiceBusinessCardRecord.NfcGender.Female, "Doe", "Jane" },
                         new object[] { read.BusinessCardType, read.Gender, read.BusinessCard.FamilyName, read.BusinessCard.GivenName });
        }
    }
}
