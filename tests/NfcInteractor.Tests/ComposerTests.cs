/*
 * Composer tests that build messages through the UI and check the byte size shown and the bytes
 * written to tags or pushed to a phone. Compose starts a fresh app with one record, picked by its
 * index in the record type list. AddDetail adds a sub-field to a record, and Composer and Size
 * read the composer pivot back out of a show listing. Writes go through the publish page, where
 * the lock, endless-write and trial rules are exercised, along with erasing, hex import and
 * stopping publication.
 */
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text.RegularExpressions;
using PhoneHost;
using PhoneStandIn;
using Xunit;

namespace NfcInteractor.Tests
{
    public class ComposerTests
    {
        /// <summary>The composer pivot as `show` prints it.</summary>
        internal static string Composer(PhoneEngine phone)
        {
            // Single fails the test if the pivot line is missing or appears more than once.
            return phone.Run("show").Single(l => l.StartsWith("  MainPivot[1] "));
        }

        /// <summary>The message size the composer shows.</summary>
        internal static int Size(PhoneEngine phone)
        {
            // The pattern captures the digits after the size label: for a line starting "composer
            // | size (bytes): | 19 | Uri" it yields 19. With no match, Groups[1].Value is empty
            // and int.Parse throws.
            return int.Parse(Regex.Match(Composer(phone), @"size \(bytes\): \| (\d+) ").Groups[1].Value);
        }

        /// <summary>Starts the app with a record of the type at <paramref name="type"/> in SelectionPage's list in the composer.</summary>
        internal static PhoneEngine Compose(int type)
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            // Pivot 1 is the composer, and the type list opened next is where the index is picked.
            phone.Run("pick MainPivot 1");
            phone.Run("tap \"choose tag type\"");
            phone.Run("pick AddRecordListBox " + type);
            return phone;
        }

        private static void AddDetail(PhoneEngine phone, int header, int detail)
        {
            // Tapping a record's header selects it, so the added detail goes to that record. The
            // header argument is a row index in the composer list, not a record count.
            phone.Run("tap NfcComposterListBox[" + header + "].RecordHeader");
            phone.Run("tap \"add detail\"");
            phone.Run("pick AddRecordListBox " + detail);
        }

        [Fact]
        public void RecordsOfEachKindAreComposedTheirDetailsAddedAndRemovedAndTheSizeFollows()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            // Several records in one message is a setting that needs the paid licence.
            StoreLicence.SetPaid();
            phone.Run("appbar settings");
            phone.Run("check CheckBoxMultiRecords on");
            phone.Run("back");
            phone.Run("pick MainPivot 1");
            phone.Run("appbar add");
            List<string> types = phone.Run("show");
            // The add list holds Uri at 1 and Empty at 21, the indices that Compose(1) and
            // Compose(21) use elsewhere.
            Assert.Contains("  AddRecordListBox[1] \"Uri\"", types);
            Assert.Contains("  AddRecordListBox[21] \"Empty\"", types);
            phone.Run("back");
            // URI, text, smart poster, mailto, SMS, tel, geo, social, LaunchApp, vCard, phone settings
            List<int> sizes = new List<int>();
            // Each pick appends a record, so the sizes are running totals. Uri adds 19, text 21
            // (40), smart poster 45 (85), mailto 68 (153), SMS 25, tel 10, geo 30, social 27,
            // LaunchApp 80, vCard 186 (511) and phone settings 30, ending at 541.
            foreach (int type in new[] { 1, 18, 7, 9, 10, 8, 2, 11, 6, 0, 5 })
            {
                phone.Run("appbar add");
                phone.Run("pick AddRecordListBox " + type);
                sizes.Add(Size(phone));
            }
            Assert.Equal(new[] { 19, 40, 85, 153, 178, 188, 218, 245, 325, 511, 541 }, sizes);
            // The action detail added at row 5 costs 7 bytes (541 to 548), and removing the detail
            // at row 9 takes back exactly those 7.
            AddDetail(phone, 5, 0);
            Assert.Contains("| Action | Do the action |", Composer(phone));
            Assert.Equal(548, Size(phone));
            phone.Run("hold NfcComposterListBox[9].RecordDetail");
            phone.Run("tap \"remove\"");
            Assert.Equal(541, Size(phone));
            // Removing the first record, the 19-byte Uri, leaves 522 (541 - 19), and the text
            // record moves to the top of the composer.
            phone.Run("tap NfcComposterListBox[0].RecordHeader");
            phone.Run("tap \"remove\"");
            Assert.Equal(522, Size(phone));
            Assert.StartsWith("  MainPivot[1] \"composer | size (bytes): | 522 | Text | NFC interactor |", Composer(phone));
        }

        [Fact]
        public void ComposedMessageIsWrittenToTheNextTagAndReadsBackAsComposed()
        {
            PhoneEngine phone = Compose(1);
            // The typed Uri is 4 characters longer than the default, taking the message from 19 to
            // 23 bytes.
            phone.Run("type NfcComposterListBox[1].RecordText http://nfcapp.example/tag");
            Assert.Equal(23, Size(phone));
            Assert.Contains("page /Pages/PublishPage.xaml?publishMode=WriteToTag&iconNumber=1", phone.Run("appbar \"write tag\""));
            // A blank 716-byte tag receives the message. The written hex after the 12-character
            // "tag written " prefix is kept to be read back as a tag below.
            List<string> written = phone.Run("tag - 716");
            string bytes = written.Single(l => l.StartsWith("tag written ")).Substring(12);
            Assert.Contains("  PublishStatus TextBlock \"Message successfully written\"", phone.Run("show"));
            phone.Run("untag");
            phone.Run("back");
            phone.Run("pick MainPivot 0");
            phone.Run("appbar \"clear log\"");
            // Feeding the written bytes back as a tag and editing log row 2 must rebuild the same
            // 23-byte Uri record, so the bytes round-trip to the same composition.
            phone.Run("tag " + bytes);
            phone.Run("hold NfcInfoListBox[2].InfoItem");
            phone.Run("tap \"edit\"");
            Assert.Equal("  MainPivot[1] \"composer | size (bytes): | 23 | Uri | URI | http://nfcapp.example/tag\"", Composer(phone));
        }

        [Fact]
        public void TagTooSmallOnlyGetsHelpThenTheNextIsWrittenAndLockedAndEndlessWriteGoesOn()
        {
            PhoneEngine phone = Compose(1);
            phone.Run("appbar \"write tag\"");
            phone.Run("check LockTagCheckBox on");
            // With lock ticked, the 10-byte tag is too small for the 19-byte message, so no write
            // or lock line comes out; only the log explains why.
            Assert.DoesNotContain(phone.Run("tag - 10"), l => l.StartsWith("tag "));
            phone.Run("untag");
            // The 716-byte tag is written and then locked, in that order.
            Assert.Equal(new[] { "tag written D1010F55036E66636170702E6578616D706C65", "tag locked read-only" }, phone.Run("tag - 716").Where(l => l.StartsWith("tag ")));
            phone.Run("untag");
            // Endless write keeps publishing, so the next tag is locked too without leaving the
            // page.
            Assert.Contains("tag locked read-only", phone.Run("tag - 716"));
            phone.Run("back");
            // The log records the whole sequence: the small tag refused, its departure, then the
            // large tag written and locked.
            Assert.Contains("| Writable tag: 10 bytes free. | The tag is too small: 10 bytes writable, the message needs 19 bytes. | Device departed | Writable tag: 716 bytes free. | Message successfully written | Message successfully written and tag locked |", InfoLogTests.Log(phone));
        }

        [Fact]
        public void LockSettingLocksTheTagAndWithoutEndlessWriteOneTagIsWritten()
        {
            PhoneEngine phone = Compose(1);
            // These stored settings are set before the publish page opens, so it starts with lock
            // on and endless write off.
            IsolatedStorageSettings.ApplicationSettings["SettingLockTagsByDefault"] = true;
            IsolatedStorageSettings.ApplicationSettings["SettingEndlessWrite"] = false;
            phone.Run("appbar \"write tag\"");
            Assert.Contains("tag locked read-only", phone.Run("tag - 716"));
            phone.Run("untag");
            // With endless write off, a second tag is not written after the first.
            Assert.DoesNotContain(phone.Run("tag - 716"), l => l.StartsWith("tag written"));
            phone.Run("untag");
            phone.Run("back");
            // Reopening the publish page starts a new single write, again locked by the default.
            phone.Run("appbar \"write tag\"");
            Assert.Contains("tag locked read-only", phone.Run("tag - 716"));
        }

        [Fact]
        public void TickedEmptyRecordErasesTheTagsFreeSpaceButNotAPhone()
        {
            PhoneEngine phone = Compose(21);
            // Ticking the Empty record's box turns it into an erase that fills the tag's free
            // space.
            phone.Run("check NfcComposterListBox[1].RecordCheckbox on");
            phone.Run("appbar \"write tag\"");
            string written = phone.Run("tag - 24").Single(l => l.StartsWith("tag written "));
            // On a 24-byte tag the written hex is a 3-byte prefix plus 42 hex digits, which are 21
            // more bytes, for 24 in all, so the erase fills the tag exactly.
            Assert.Matches("^tag written D50015[0-9A-F]{42}$", written);
            phone.Run("untag");
            phone.Run("back");
            Assert.EndsWith("| Tag erased | Device departed | Ready to read tags.\"", InfoLogTests.Log(phone));
            // Sending the erase to a phone brings a refusal message box instead of publishing.
            Assert.Contains("messagebox Cannot publish: Only a tag can be erased, not a phone. -> OK", phone.Run("appbar send"));
        }

        [Fact]
        public void TrialRefusesWritesPastTheLimit()
        {
            PhoneEngine phone = Compose(1);
            // A written-tag count of 11 is past the trial limit. The tag is only reported as
            // writable, and the log asks for an upgrade.
            IsolatedStorageSettings.ApplicationSettings["CountTagsWritten"] = 11;
            phone.Run("appbar \"write tag\"");
            Assert.DoesNotContain(phone.Run("tag - 716"), l => l.StartsWith("tag written"));
            Assert.EndsWith("| The trial version is limited. Please upgrade to read and write more tags. | Device arrived | Writable tag: 716 bytes free.\"", InfoLogTests.Log(phone));
        }

        [Fact]
        public void MessageIsSentToAPhoneThatComesNear()
        {
            PhoneEngine phone = Compose(18);
            Assert.Contains("page /Pages/PublishPage.xaml?publishMode=SendToDevice&iconNumber=2", phone.Run("appbar send"));
            Assert.Contains("pushed NDEF D101115402656E4E464320696E7465726163746F72", phone.Run("peer"));
            Assert.Contains("  PublishStatus TextBlock \"Message successfully sent\"", phone.Run("show"));
        }

        [Fact]
        public void PublishingStopsByTheStopButtonLeavingThePageOrSwitchingToTheComposer()
        {
            PhoneEngine phone = Compose(1);
            phone.Run("appbar \"write tag\"");
            // Leaving the publish page stops publishing, so the next tag is a plain read that
            // produces ReadTag telemetry.
            phone.Run("back");
            Assert.Contains("telemetry event Phone/Nfc/ReadTag {\"MsgType1\":\"Uri\",\"NumRecords\":1}", InfoLogTests.Telemetry(phone.Run("tag " + InfoLogTests.UriTag)));
            phone.Run("untag");
            // A loaded composition is published at once; the info pivot then offers to stop.
            phone.Run("appbar save");
            phone.Run("appbar save");
            phone.Run("appbar load");
            phone.Run("pick FileSelector 0");
            phone.Run("pick MainPivot 0");
            // While publishing, the info pivot's app bar shows stop at slot 2.
            Assert.Contains("  appbar[2] \"stop\"", phone.Run("show"));
            phone.Run("appbar stop");
            // After stop, a blank tag is not written.
            Assert.DoesNotContain(phone.Run("tag -"), l => l.StartsWith("tag written"));
            phone.Run("untag");
            phone.Run("pick MainPivot 1");
            phone.Run("appbar load");
            phone.Run("pick FileSelector 0");
            phone.Run("pick MainPivot 0");
            // Clearing the log here means the final assertion sees only what follows the switch
            // back to the composer.
            phone.Run("appbar \"clear log\"");
            phone.Run("pick MainPivot 1");
            // Switching to the composer pivot stops publishing, so the blank tag, reported with
            // 1024 bytes free, is only read.
            Assert.DoesNotContain(phone.Run("tag -"), l => l.StartsWith("tag written"));
            Assert.Equal("  MainPivot[0] \"info | Ready to read tags. | Device arrived | Writable tag: 1024 bytes free.\"", InfoLogTests.Log(phone));
        }

        [Fact]
        public void MessageTypedAsHexIsImportedIntoTheComposer()
        {
            PhoneEngine phone = Compose(20);
            // Type 20's record takes a message typed as hex, and its button imports it. The
            // composer then holds only the SMS, smart poster and text records, 87 bytes in all.
            phone.Run("type NfcComposterListBox[1].RecordBoxText " + InfoLogTests.ThreeKinds);
            phone.Run("tap NfcComposterListBox[1].RecordButton");
            Assert.Equal("  MainPivot[1] \"composer | size (bytes): | 87 | Sms | Telephone | +4912345 | SMS Body | Hi | Smart poster | URI | http://www.nfc-forum.org"
                + " | Title text | NFC Forum | Language | en | Action | Do the action | Save for later | Open for editing | Text | Hello tag\"", Composer(phone));
        }

        [Fact]
        public void MailtoKeepsTheDetailAfterItsTitle()
        {
            PhoneEngine phone = Compose(9);
            // Two details are added under the mailto record's header at row 0; row 6 is then the
            // box that gets the text 01.
            AddDetail(phone, 0, 0);
            AddDetail(phone, 0, 1);
            phone.Run("type NfcComposterListBox[6].RecordText 01");
            phone.Run("appbar \"write tag\"");
            // The expected prefix ends with the ASCII codes of the typed 01 (hex 30 31), so the
            // test checks where that value lands in the written bytes.
            Assert.Contains(phone.Run("tag - 716"), l => l.StartsWith("tag written D90259025370" + "3031"));
        }

        [Fact]
        public void EmptyRecordIsSummedUpAsAnEraseOnlyWhenItsBoxIsTicked()
        {
            PhoneEngine phone = Compose(21);
            phone.Run("appbar pin");
            // With its box unticked, the Empty record gives the tile title Empty; ticked, it gives
            // Erase.
            Assert.Contains("  LiveTileTitle TextBox \"Empty\"", phone.Run("show"));
            phone.Run("back");
            phone.Run("check NfcComposterListBox[1].RecordCheckbox on");
            phone.Run("appbar pin");
            Assert.Contains("  LiveTileTitle TextBox \"Erase\"", phone.Run("show"));
        }

        [Fact]
        public void OtherRecordKindsAreWrittenAndHandoverDetailsAloneAreRefused()
        {
            // Keys are record type indices, and values are the full hex that the 716-byte tag must
            // receive for that kind's default composition.
            Dictionary<int, string> expected = new Dictionary<int, string>
            {
                { 19, "D4150D6E66636170702E6578616D706C653A637573746F6D4E6663496E7465726163746F72" },
                { 17, "D40F13616E64726F69642E636F6D3A706B67636F6D2E747769747465722E616E64726F6964" },
                { 14, "D10201487313" },
                { 13, "D2201E6170706C69636174696F6E2F766E642E626C7565746F6F74682E65702E6F6F621E0045EF2D532094040D0404200C09446576696365206E616D6503030811" },
            };
            foreach (KeyValuePair<int, string> kind in expected)
            {
                // Each kind starts a fresh app, so compositions never mix.
                PhoneEngine phone = Compose(kind.Key);
                phone.Run("appbar \"write tag\"");
                Assert.Contains("tag written " + kind.Value, phone.Run("tag - 716"));
            }
            // Type 16, a handover detail on its own, cannot be built: the write reports the child
            // record order error in a message box.
            Assert.Contains("messagebox Cannot create the message: The message cannot be created: Error: handover child record order. -> OK", Compose(16).Run("appbar \"write tag\""));
        }
    }
}
