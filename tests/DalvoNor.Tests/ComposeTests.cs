using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PhoneHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalvoNor.Tests
{
    /// <summary>Job 1: each local kind of tag is composed, added to the history and written by the write page.</summary>
    public class ComposeTests
    {
        /// <summary>
        /// Runs the commands one after another and joins their printed lines in order; ToList makes
        /// every command run now rather than when the result is first enumerated.
        /// </summary>
        internal static List<string> Run(PhoneEngine phone, params string[] commands)
        {
            return commands.SelectMany(phone.Run).ToList();
        }

        /// <summary>Starts the app with two contacts on the phone and opens the compose page.</summary>
        internal static PhoneEngine Compose()
        {
            PhoneEngine phone = new PhoneEngine("DalvoNor");
            // The first contact has a number and an email and the second only a number, so later
            // choose commands can pick either one by name or by number.
            Run(phone, "contact \"Jane Doe\" +4912345 jane@example.org", "contact \"John Smith\" +4467890", "tap \"compose\"");
            return phone;
        }

        /// <summary>The line of a tag written with one short MIME record.</summary>
        internal static string MimeTag(string type, string text)
        {
            byte[] payload = Encoding.UTF8.GetBytes(text);
            // Builds a single NDEF short MIME record: D2 as the header byte, then one hex byte
            // each for the type length and the payload length. For example MimeTag("text/plain",
            // "Buy milk") gives "tag written D20A08" followed by the hex of text/plain and of Buy
            // milk. A type or payload of 256 bytes or more would print more than two length
            // digits.
            return "tag written D2" + type.Length.ToString("X2") + payload.Length.ToString("X2") + Convert.ToHexString(Encoding.ASCII.GetBytes(type)) + Convert.ToHexString(payload);
        }

        [Fact]
        public void ChosenNumberIsWrittenAsACallWithTheContactsName()
        {
            PhoneEngine phone = Compose();
            // The chosen name is queued before the tap that opens the number chooser, which takes
            // it; the lines are the chooser task and then the write page with its call parameter.
            List<string> lines = Run(phone, "choose Jane Doe", "tap \"call\"");
            Assert.Equal(new[] { "task PhoneNumberChooserTask", "page /XML/TagRecording/WriteTagPage.xaml?parameterNOKIANFCCALL" }, lines);
            Assert.Contains("  m_ListBoxSelected[0] \"call | Jane Doe | 40 bytes\" background=#FF00AEF0", phone.Run("show"));
            // "tag -" presents a tag to the write page, which writes the composed message and
            // prints it as hex.
            Assert.Equal(new[] { "tag written D10223537091010955052B3439313233343511010B5402656E4A616E6520446F6551030161637400" }, phone.Run("tag -"));
            Assert.Contains("  m_TextBlockTitle TextBlock \"write complete\"", phone.Run("show"));
        }

        [Fact]
        public void EmailTakesTheChosenAddressSubjectAndBody()
        {
            PhoneEngine phone = Compose();
            // Tapping the address box opens the chooser that takes the queued name; Enter in the
            // body box then moves on to the write page.
            Run(phone, "tap \"email\"", "choose Jane Doe", "tap m_EmailTextBox", "type m_EmailSubjectTextBox Hello", "type m_EmailBodyTextBox See you");
            Assert.Equal(new[] { "page /XML/TagRecording/WriteTagPage.xaml" }, phone.Run("key m_EmailBodyTextBox Enter"));
            Assert.Equal(new[] { "tag written D10250537091012E55066A616E65406578616D706C652E6F72673F7375626A6563743D48656C6C6F26626F64793D536565253230796F751101135402656E6A616E65406578616D706C652E6F726751030161637400" }, phone.Run("tag -"));
        }

        [Fact]
        public void TextMessageGoesToTheChosenNumber()
        {
            PhoneEngine phone = Compose();
            Run(phone, "tap \"text message\"", "choose John Smith", "tap m_PhoneNumberTextBox", "type m_TextMessageBox On my way", "key m_TextMessageBox Enter");
            Assert.Equal(new[] { "tag written D1023A53709101205500736D733A2B343436373839303F626F64793D4F6E2532306D7925323077617911010B5402656E2B3434363738393051030161637400" }, phone.Run("tag -"));
        }

        [Fact]
        public void ContactCardOfTheChosenNumberIsWrittenAsAVcard()
        {
            PhoneEngine phone = Compose();
            // Choosing by number still brings the contact's name and email into the card.
            List<string> lines = Run(phone, "choose +4912345", "tap \"contact\"");
            Assert.Equal("page /XML/TagRecording/WriteTagPage.xaml?parameterVCARD", lines.Last());
            // The card's lines are joined with Environment.NewLine, so the expected bytes follow
            // the line ending of the machine running the test.
            string card = string.Join(Environment.NewLine, "BEGIN:VCARD", "VERSION:2.1", "N:Jane Doe", "ORG:", "TEL:+4912345", "EMAIL:jane@example.org",
                "URL:", "ADR:;", "END:VCARD");
            Assert.Equal(new[] { MimeTag("Text/vcard", card) }, phone.Run("tag -"));
        }

        [Fact]
        public void CancelledChooserComposesNothing()
        {
            PhoneEngine phone = Compose();
            // A cancelled chooser prints only the task and leaves the app on the compose panorama.
            Assert.Equal(new[] { "task PhoneNumberChooserTask" }, Run(phone, "choose cancel", "tap \"call\""));
            Assert.Contains("page /XML/ComposeTagPanorama.xaml", phone.Run("show"));
        }

        [Fact]
        public void TweetAndWebPageBecomeSmartPosters()
        {
            PhoneEngine phone = Compose();
            Run(phone, "tap \"tweet\"", "type m_TextBoxTweet Hello NFC", "key m_TextBoxTweet Enter");
            // untag prints nothing here, so this Run yields only the written tag.
            Assert.Equal(new[] { "tag written D1023B53709101245503747769747465722E636F6D2F686F6D653F7374617475733D48656C6C6F2532304E46431101085402656E547765657451030161637400" }, Run(phone, "tag -", "untag"));
            // Two backs lead from the write page through the tweet page to the compose page.
            Run(phone, "back", "back", "tap \"open web page\"", "type m_TitleTextBox News", "type m_UriTextBox http://news.example", "key m_UriTextBox Enter");
            Assert.Equal(new[] { "tag written D10223537091010D55036E6577732E6578616D706C651101075402656E4E65777351030161637400" }, phone.Run("tag -"));
        }

        [Fact]
        public void MapPointIsThePhonesPositionOrATappedPointAndNeedsLocation()
        {
            PhoneEngine phone = Compose();
            Run(phone, "gps 60.17 24.94", "tap \"location map\"");
            Assert.Contains("  m_ListBoxGeo[1] \"longitude  | 24.940000\"", phone.Run("show"));
            // Tapping the map at 340,400 moves the point away from the gps position, here to
            // longitude 24.942146.
            Assert.Contains("  m_ListBoxGeo[1] \"longitude  | 24.942146\"", Run(phone, "tap m_MapControl 340 400", "show"));
            Assert.Equal(new[] { "page /XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=3" }, phone.Run("appbar write"));
            Assert.Equal(new[] { "tag written D1024C537091011C55036D2E6F76692E6D652F3F633D36302E31372C32342E3934323134361101215402656E6C61743A2036302E313730303030206C6F6E673A2032342E39343231343651030161637400" }, phone.Run("tag -"));

            // This is a fresh engine, so location use starts on and is turned off in settings
            // before compose is opened.
            phone = new PhoneEngine("DalvoNor");
            Run(phone, "appbar settings", "check m_ToggleSwitchUseGPS off", "back", "tap \"compose\"");
            // With location off, the map page shows the message and returns straight to the
            // panorama.
            Assert.Equal(new[] { "page /XML/maps/MapPage.xaml", "messagebox Oops...: This app has no access to the location service. You can allow it in settings. -> OK", "page /XML/ComposeTagPanorama.xaml" },
                phone.Run("tap \"location map\""));
        }

        [Fact]
        public void SharedAddressIsAMapSearchOfCountryStreetAndPostalCode()
        {
            PhoneEngine phone = Compose();
            Run(phone, "tap \"share address\"", "type m_AutoCompleteBox Finland", "type m_TextBloxAddress Main Street 1", "type m_TextBoxPostalCode 00100", "key m_TextBoxPostalCode Enter", "appbar write");
            Assert.Equal(new[] { "tag written D102445370910139550377702E6D2E62696E672E636F6D2F6D6170732F7365617263682F3F713D46696E6C616E64204D61696E20537472656574203120303031303051030161637400" }, phone.Run("tag -"));
        }

        [Fact]
        public void SystemAppAndLaunchAppSettingsAreLaunchAppRecords()
        {
            PhoneEngine phone = Compose();
            Run(phone, "tap \"system apps\"", "tap \"calculator\"");
            Assert.Equal(new[] { "tag written D4154377696E646F77732E636F6D3A4C61756E636841707000010C57696E646F777350686F6E6500267B35423034423737352D333536422D344141302D414146382D3634393146464541353630337D000A63616C63756C61746F72" },
                Run(phone, "tag -", "untag"));
            Run(phone, "back", "back", "tap \"keyboard\"");
            Assert.Equal(new[] { "tag written D4154177696E646F77732E636F6D3A4C61756E636841707000010C57696E646F777350686F6E6500267B35423034423737352D333536422D344141302D414146382D3634393146464541353630387D00086B6579626F617264" },
                phone.Run("tag -"));
        }

        [Fact]
        public void WifiBluetoothAndFlightModeAreSettingsLinks()
        {
            PhoneEngine phone = Compose();
            // Wifi needs no form: the tap goes straight to the write page with index 5.
            Assert.Equal(new[] { "page /XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=5", "tag written D1011255006D732D73657474696E67732D776966693A" },
                Run(phone, "tap \"wifi\"", "tag -", "untag"));
            Assert.Contains("tag written D1011755006D732D73657474696E67732D626C7565746F6F74683A", Run(phone, "back", "tap \"bluetooth\"", "tag -", "untag"));
            Assert.Contains("tag written D1011A55006D732D73657474696E67732D616972706C616E656D6F64653A", Run(phone, "back", "tap \"flight mode\"", "tag -"));
        }

        [Fact]
        public void NoteIsTypedOrSpokenAndWrittenAsPlainText()
        {
            PhoneEngine phone = Compose();
            Run(phone, "tap \"sharenote\"", "type m_TextBoxNote Buy milk", "key m_TextBoxNote Enter");
            Assert.Equal(new[] { MimeTag("text/plain", "Buy milk") }, Run(phone, "tag -", "untag"));
            // Here choose queues the phrase the recognizer will hear when the speak button is
            // tapped.
            Run(phone, "back", "choose call mum");
            // The speak button runs the recognizer, which takes the queued phrase and prints it as
            // heard.
            Assert.Equal(new[] { "listen heard \"call mum\"" }, phone.Run("tap m_ButtonSpeak"));
            Assert.Equal(new[] { "page /XML/TagRecording/WriteTagPage.xaml?parameterNOTE&parameterToWitchIndex=4", MimeTag("text/plain", "call mum") }, Run(phone, "appbar write", "tag -"));
        }

        [Fact]
        public void MusicPlaybackIsAMusicPauseLink()
        {
            PhoneEngine phone = Compose();
            Assert.Equal(new[] { "page /XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=2", "tag written D10220537091011555006E6F6B69612D6D757369633A2F2F70617573652F51030161637400" },
                Run(phone, "tap \"music play/pause\"", "tag -"));
        }
    }
}
