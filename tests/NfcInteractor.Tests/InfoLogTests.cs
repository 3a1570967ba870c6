/*
 * Drives the NfcInteractor app through a PhoneEngine with text commands such as tag, untag, hold,
 * tap, appbar, back and show. Each test checks the lines that Run returns: the info log on the
 * first pivot page, telemetry events, vibration, clipboard, page and task lines. Log and Telemetry
 * pick the needed lines out of that output. Every test builds its own engine, but StoreLicence is
 * reached through a static call. Parallel runs are turned off for the assembly so such shared
 * state is never changed by two tests at once.
 */
using System.Collections.Generic;
using System.Linq;
using PhoneHost;
using PhoneStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NfcInteractor.Tests
{
    public class InfoLogTests
    {
        // An SMS URI (+4912345, body Hi), a smart poster (URI, title, action) and a text record.
        internal const string ThreeKinds = "9101155500736D733A2B343931323334353F626F64793D4869110229537091010E55016E66632D666F72756D2E6F726711010C5402656E4E464320466F72756D5103016163740051010C5402656E48656C6C6F20746167";
        // One URI record: http://nfcapp.example
        internal const string UriTag = "D1010F55036E66636170702E6578616D706C65";

        /// <summary>The info log as `show` prints it: its entries joined by " | ".</summary>
        internal static string Log(PhoneEngine phone)
        {
            // Single throws unless show prints exactly one MainPivot[0] line, so a missing or
            // doubled info page fails here. The line keeps its indent and closing quote, which is
            // why checks end with a quote.
            return phone.Run("show").Single(l => l.StartsWith("  MainPivot[0] "));
        }

        /// <summary>The telemetry lines among <paramref name="lines"/>, without their session id.</summary>
        internal static IEnumerable<string> Telemetry(List<string> lines)
        {
            // Each line is cut at its last " session=" so only the event name and JSON are
            // compared. LastIndexOf gives -1 when that marker is absent, and Substring then
            // throws, so every telemetry line must carry a session id.
            return lines.Where(l => l.StartsWith("telemetry ")).Select(l => l.Substring(0, l.LastIndexOf(" session=")));
        }

        [Fact]
        public void TagOfSeveralKindsIsLoggedRecordByRecordAndReachesTelemetry()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            // The tag command hands the hex bytes to the app as an arriving tag. The returned
            // lines cover what that arrival printed.
            List<string> read = phone.Run("tag " + ThreeKinds);
            // MsgType keys are numbered from 1 in record order, and NumRecords is the record
            // count, here 3.
            Assert.Contains("telemetry event Phone/Nfc/ReadTag {\"MsgType1\":\"Sms\",\"MsgType2\":\"Smart poster\",\"MsgType3\":\"Text\",\"NumRecords\":3}", Telemetry(read));
            Assert.Contains("vibrate 200ms", read);
            // One log entry holds a size header, then one block per record with an empty line
            // between blocks. The line breaks appear escaped because show prints the entry on a
            // single line.
            Assert.Contains("Message size: 87 bytes\\nRecord 1 of 3\\nType name format: NFC RTD Specification\\nType: U[Sms]\\n► Number: +4912345\\n► Body: Hi\\n"
                + "► Raw URI: sms:+4912345?body=Hi\\n\\nRecord 2 of 3\\nType name format: NFC RTD Specification\\nType: Sp[Smart poster]\\n► Uri: http://www.nfc-forum.org\\n"
                + "► Title Count: 1\\n► Text: NFC Forum\\n  ‒ Locale: en\\n  ‒ Encoding: UTF-8\\n► Action: Do Action\\n\\nRecord 3 of 3\\nType name format: NFC RTD Specification\\n"
                + "Type: T[Text]\\n► Text: Hello tag\\n  ‒ Locale: en\\n  ‒ Encoding: UTF-8", Log(phone));
        }

        [Fact]
        public void BytesThatAreNotNdefAreLoggedAsAParseError()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            // Bytes that are not NDEF end the log with the parser's message instead of a record
            // listing.
            phone.Run("tag 0102030405");
            Assert.EndsWith("| The first record has no message begin flag.\"", Log(phone));
        }

        [Fact]
        public void BlankTagShowsItsWritableSize()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            // A "-" gives the tag no message, and 716 is its free space. The log then ends with
            // the arrival and the writable size.
            phone.Run("tag - 716");
            Assert.EndsWith("| Device arrived | Writable tag: 716 bytes free.\"", Log(phone));
        }

        [Fact]
        public void TrialRefusesReadsPastTwentyUntilTheLicenceIsPaid()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            // Twenty-one read cycles pass the trial limit before the checked read. Each cycle ends
            // with untag, so the next tag command is a new arrival.
            for (int i = 0; i < 21; i++)
            {
                phone.Run("tag " + UriTag);
                phone.Run("untag");
            }
            // The refused read reports Phone/Trial/Expired with reason Tagread in place of a
            // ReadTag event.
            Assert.Contains("telemetry event Phone/Trial/Expired {\"Reason\":\"Tagread\"}", Telemetry(phone.Run("tag " + UriTag)));
            Assert.EndsWith("| The trial version is limited. Please upgrade to read and write more tags.\"", Log(phone));
            phone.Run("untag");
            // After SetPaid the same tag reads normally again, and nothing resets the read count
            // in between.
            StoreLicence.SetPaid();
            Assert.Contains("telemetry event Phone/Nfc/ReadTag {\"MsgType1\":\"Uri\",\"NumRecords\":1}", Telemetry(phone.Run("tag " + UriTag)));
        }

        [Fact]
        public void LogEntryShowsItsRawBytesIsCopiedMailedAndEditedInTheComposer()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            phone.Run("tag " + UriTag);
            // Entry 4 is the one carrying the parsed message; holding it opens the menu that the
            // tap commands choose from.
            phone.Run("hold NfcInfoListBox[4].InfoItem");
            phone.Run("tap \"show raw bytes\"");
            // The bytes are printed four per row, each row led by its decimal offset. The 19-byte
            // tag therefore ends on a three-byte row at [0016].
            Assert.EndsWith("| Raw NDEF bytes:\\n[0000] D1 01 0F 55\\n[0004] 03 6E 66 63\\n[0008] 61 70 70 2E\\n[0012] 65 78 61 6D\\n[0016] 70 6C 65\"", Log(phone));
            // Each menu action needs a new hold on the entry before its tap.
            phone.Run("hold NfcInfoListBox[4].InfoItem");
            Assert.Contains("clipboard Message size: 19 bytes\\nType name format: NFC RTD Specification\\nType: U[Uri]\\n► http://nfcapp.example", phone.Run("tap \"copy to clipboard\""));
            phone.Run("hold NfcInfoListBox[4].InfoItem");
            // The mail body holds the readable listing, then a Hex section of space-separated
            // bytes without offsets.
            Assert.Contains(phone.Run("tap \"send by email\""), l => l.StartsWith("task EmailComposeTask Subject=NFC message Body=NFC message:\\nMessage size: 19 bytes\\n")
                && l.EndsWith("\\n\\nHex:\\nD1 01 0F 55 03 6E 66 63 61 70 70 2E 65 78 61 6D 70 6C 65"));
            phone.Run("hold NfcInfoListBox[4].InfoItem");
            phone.Run("tap \"edit\"");
            // Edit fills the composer on MainPivot[1] with the size 19, the record kind, the field
            // name and the URI.
            Assert.Contains("  MainPivot[1] \"composer | size (bytes): | 19 | Uri | URI | http://nfcapp.example\"", phone.Run("show"));
        }

        [Fact]
        public void LogEntryIsSavedAndClonedToTheNextTagAndTheLogIsCleared()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            phone.Run("tag " + UriTag);
            phone.Run("untag");
            phone.Run("hold NfcInfoListBox[4].InfoItem");
            // Save opens SaveTagPage, and the appbar save there confirms the save with a message
            // box.
            Assert.Contains("page /FileHandling/SaveTagPage.xaml", phone.Run("tap \"save\""));
            Assert.Contains("messagebox Saved: The tag was saved. -> OK", phone.Run("appbar save"));
            phone.Run("hold NfcInfoListBox[4].InfoItem");
            Assert.Contains("page /Pages/PublishPage.xaml?publishMode=WriteToTag", phone.Run("tap \"clone to tag\""));
            // On the publish page, an empty tag arriving is written with exactly the entry's
            // bytes, the same hex as UriTag.
            Assert.Contains("tag written " + UriTag, phone.Run("tag -"));
            phone.Run("back");
            phone.Run("appbar \"clear log\"");
            // After clear log, the info page shows only its header text.
            Assert.Equal("  MainPivot[0] \"info\"", Log(phone));
        }

        [Fact]
        public void MenuOpensOnlyOnEntriesWithAMessageAndARawBytesEntryCopiesPlainHex()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            phone.Run("tag " + UriTag);
            // Entry 3 has no message behind it, so holding it opens no menu and no edit item
            // appears.
            phone.Run("hold NfcInfoListBox[3].InfoItem");
            Assert.DoesNotContain("edit", Log(phone));
            phone.Run("hold NfcInfoListBox[4].InfoItem");
            phone.Run("tap \"show raw bytes\"");
            // Entry 5 is the raw-bytes entry just added, and its menu lists all five actions.
            phone.Run("hold NfcInfoListBox[5].InfoItem");
            Assert.EndsWith("| edit | save | clone to tag | send by email | copy to clipboard\"", Log(phone));
            // Copying from a raw-bytes entry gives plain hex, without offsets or the readable
            // listing.
            Assert.Contains("clipboard D1 01 0F 55 03 6E 66 63 61 70 70 2E 65 78 61 6D 70 6C 65", phone.Run("tap \"copy to clipboard\""));
        }

        [Fact]
        public void LaunchAppTagIsEditedWithThisAppsProductIdAtHand()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            phone.Run("tag D4153C77696E646F77732E636F6D3A4C61756E636841707000010C57696E646F777350686F6E6500267B35643263356232652D336434332D346135352D396130642D3761316437653162303030337D0003746167");
            phone.Run("hold NfcInfoListBox[4].InfoItem");
            phone.Run("tap \"edit\"");
            // Edit reports 84 bytes and puts the record's arguments and product ID into the Launch
            // app fields, next to the store search button.
            Assert.Contains("  MainPivot[1] \"composer | size (bytes): | 84 | Launch app | Arguments | tag | Windows Phone Product ID | {5d2c5b2e-3d43-4a55-9a0d-7a1d7e1b0003} | Search for WP8 app in the store | Search\"", phone.Run("show"));
        }
    }
}
