/*
 * Opens nfcCommander with a tag and checks that the tag data page shows one pivot item per record.
 * Each item holds the record number, its type and the fields the app derives from it. ShowTag
 * first asserts that the arrival opens /tagdata.xaml, then reads the screen with show.
 */
using System.Collections.Generic;
using PhoneHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace nfcCommander.Tests
{
    public class TagDataTests
    {
        /// <summary>
        /// This text is shown both for a record of unknown type and for one whose payload fails to
        /// parse, as the two tests check.
        /// </summary>
        private const string NotStandard = "This tag is not written with standar NDEF format. Search for an application that can read this type of tag";

        // Records, in order: sms, mailto, tel, Nokia accessory, settings, NearSpeak and plain URIs; a smart
        // poster (URI, title, action, type); UTF-8 and UTF-16 text; action, size and type records; LaunchApp;
        // Android app; a MIME record.
        private const string SeveralKinds =
            "91011D5500736D733A2B343931323334353F626F64793D4869253230746865726511012E55066A616E65406578616D706C652E636F6D3F" +
            "7375626A6563743D48656C6C6F26626F64793D536565253230796F7511010955052B3439313233343514150C6E6F6B69612E636F6D3A61" +
            "63636573736F726965730642482D35303504534E343211011255006D732D73657474696E67732D776966693A11011055006E6561727370" +
            "65616B3A68656C6C6F11010C55036578616D706C652E636F6D110236537091010E55016E66632D666F72756D2E6F726711010C5402656E" +
            "4E464320466F72756D1103016163740051010974746578742F68746D6C11010C5402656E48656C6C6F2074616711010D5482646500480061" +
            "006C006C006F11030161637401110104730000040011010974696D6167652F706E6714153C77696E646F77732E636F6D3A4C61756E636841" +
            "707000010C57696E646F777350686F6E6500267B35643263356232652D336434332D346135352D396130642D3761316437653162303030" +
            "337D0003746167140F0F616E64726F69642E636F6D3A706B67636F6D2E6578616D706C652E6E66635212016170706C69636174696F6E2F" +
            "782D7465737478";

        private static List<string> ShowTag(string hex)
        {
            PhoneEngine phone = new PhoneEngine("nfcCommander");
            // Contains fails the test if reading does not open the tag data page, so a rejected
            // tag fails here rather than in show.
            Assert.Contains("page /tagdata.xaml", phone.Run("tag " + hex));
            return phone.Run("show");
        }

        [Fact]
        public void ReadTagShowsOnePivotItemPerRecordWithItsKindsLines()
        {
            // GetRange(4, 16) skips the first four show lines and takes sixteen, one per record in
            // written order, with numbering from record1.
            Assert.Equal(new[]
            {
                "  recordpivot[0] \"record1 | Record type: U | send SMS to: +4912345 | SMS body: Hi there\"",
                "  recordpivot[1] \"record2 | Record type: U | send email to: jane@example.com | Subject: Hello | email body: See you\"",
                "  recordpivot[2] \"record3 | Record type: U | call: +4912345\"",
                "  recordpivot[3] \"record4 | Record type: nokia.com:accessories | Accessorie: BH-505 | Serial Number: SN42\"",
                "  recordpivot[4] \"record5 | Record type: U | Setting: Wifi\"",
                "  recordpivot[5] \"record6 | Record type: U | Please download NearSpeak app from the store to read this tag\"",
                "  recordpivot[6] \"record7 | Record type: U | URI: http://example.com\"",
                "  recordpivot[7] \"record8 | Record type: Sp | URI: http://www.nfc-forum.org | Titles: 1 | 1. language code: en | Title: NFC Forum | Action set: DoAction | mime type: text/html\"",
                "  recordpivot[8] \"record9 | Record type: T | Text: Hello tag | Language code: en | Encoding: UTF-8\"",
                "  recordpivot[9] \"record10 | Record type: T | Text: Hallo | Language code: de | Encoding: UTF-16\"",
                "  recordpivot[10] \"record11 | Record type: act | Action: SaveForLaterUse\"",
                "  recordpivot[11] \"record12 | Record type: s | Size: 1024\"",
                "  recordpivot[12] \"record13 | Record type: t | Mime type: image/png\"",
                "  recordpivot[13] \"record14 | Record type: windows.com:LaunchApp | Plaform: WindowsPhone      app ID: {5d2c5b2e-3d43-4a55-9a0d-7a1d7e1b0003} | Arguments: tag\"",
                "  recordpivot[14] \"record15 | Record type: android.com:pkg | Package: com.example.nfc\"",
                "  recordpivot[15] \"record16 | Record type: application/x-test | " + NotStandard + "\""
            }, ShowTag(SeveralKinds).GetRange(4, 16));
        }

        /// <summary>
        /// A known type, Sp, falls back to the same message when its payload cannot be read.
        /// </summary>
        [Fact]
        public void RecordTheAppCannotParseShowsTheNotStandardMessage()
        {
            // A smart poster whose payload is no NDEF message.
            Assert.Contains("  recordpivot[0] \"record1 | Record type: Sp | " + NotStandard + "\"", ShowTag("D1020253700102"));
        }
    }
}
