/*
 * Drives the compose page's outside-search entries through a PhoneHost engine with scripted
 * commands, and checks the lines the engine reports: list rows from "show", pages opened, message
 * boxes and the full hex of the tag written by "tag -". Each test opens its entry through Open,
 * which can run setup commands first, such as a GPS fix. It then searches, picks a result and
 * places a tag. "wait" commands give asynchronous searches and paged loads time to finish before
 * the list is read. Failed or empty searches are checked for the message box each page raises.
 */
using System.Collections.Generic;
using System.Linq;
using PhoneHost;
using Xunit;
using static DalvoNor.Tests.ComposeTests;

namespace DalvoNor.Tests
{
    /// <summary>The pages that search outside services: each found item is composed and written by the write page.</summary>
    public class OutsideServicesTests
    {
        /// <summary>Starts the app, opens the compose page and the entry named <paramref name="entry"/>.</summary>
        private static PhoneEngine Open(string entry, params string[] before)
        {
            // Each call builds a new engine, so the setup commands in before act on a newly
            // started app and not on one left over from an earlier call.
            PhoneEngine phone = new PhoneEngine("DalvoNor");
            // The setup commands run ahead of the compose taps. For example, Open("foursquare
            // check-in", "gps 48.2100 16.3600") runs the gps command, then tap "compose", then tap
            // "foursquare check-in". The entry name is quoted so that a label with spaces is
            // tapped as one label.
            Run(phone, before.Concat(new[] { "tap \"compose\"", "tap \"" + entry + "\"" }).ToArray());
            return phone;
        }

        [Fact]
        public void TwitterUserFoundByNameIsWrittenAsTheUsersLink()
        {
            PhoneEngine phone = Open("follow on twitter");
            // A search for a single space is expected to fail with this message box. The real
            // search that follows runs on the same page after the box is dismissed.
            Assert.Contains("messagebox Nokia NFC Writer: Unable to preform search at this time. -> OK", Run(phone, "type m_TextBoxUri \" \"", "key m_TextBoxUri Enter"));
            Run(phone, "type m_TextBoxUri nfc", "key m_TextBoxUri Enter");
            // Only the row at index 1 is checked, so other rows may change without breaking the
            // test.
            Assert.Contains("  m_ListTwetterUsers[1] \"johnsmith_nfc\"", phone.Run("show"));
            // Tapping a result leaves the search page. Exactly one line is expected, the
            // navigation to the write page with its index parameter.
            Assert.Equal(new[] { "page /XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=1" }, phone.Run("tap \"NfcForum\""));
            // The written message is compared as one hex string, so any change in record order,
            // header bytes or payload text breaks the test.
            Assert.Equal(new[] { "tag written D1023D53709101155503747769747465722E636F6D2F4E6663466F72756D1101195402656E466F6C6C6F772055736572206F6E205477697474657251030161637400" }, phone.Run("tag -"));
        }

        [Fact]
        public void FoursquareVenueNearThePositionIsWrittenAsItsCheckInLink()
        {
            // The GPS fix is set before compose is opened, so the venue list is already filled for
            // that position when the page appears.
            PhoneEngine phone = Open("foursquare check-in", "gps 48.2100 16.3600");
            // Only the venue rows are kept and compared in order, so the list must hold exactly
            // these two venues and no others.
            Assert.Equal(new[] { "  m_ListFoursquareVenues[0] \"Rathauspark\"", "  m_ListFoursquareVenues[1] \"Café Landtmann\"" },
                phone.Run("show").Where(l => l.Contains("m_ListFoursquareVenues[")));
            Run(phone, "tap \"Rathauspark\"");
            Assert.Equal(new[] { "tag written D1025C53709101385503666F75727371756172652E636F6D2F762F666F75727371756172652D68712F3462303538383034663936346135323066306134323265331101155402656E466F757273717561726520436865636B696E51030161637400" }, phone.Run("tag -"));
        }

        [Fact]
        public void FoursquareSearchIsLeftByTheBackKeyAndByItsButton()
        {
            PhoneEngine phone = Open("foursquare check-in", "gps 48.2100 16.3600");
            // Opening search from the app bar and leaving it with the hardware back key must bring
            // the nearby list back.
            Run(phone, "appbar search", "back");
            Assert.Contains("  m_ListFoursquareVenues[0] \"Rathauspark\"", phone.Run("show"));
            // A search that finds a result fills a separate list from the nearby one.
            Run(phone, "appbar search", "type m_TextBoxSearch dom", "key m_TextBoxSearch Enter");
            Assert.Contains("  m_ListFoursquareVenuesSearch[0] \"Stephansdom\"", phone.Run("show"));
            // The app bar back button must restore the nearby list in the same way as the back
            // key.
            Run(phone, "appbar back");
            Assert.Contains("  m_ListFoursquareVenues[0] \"Rathauspark\"", phone.Run("show"));
        }

        [Fact]
        public void FacebookPageFromTheSecondPageOfResultsIsWrittenAsALike()
        {
            PhoneEngine phone = Open("like on facebook");
            // The 500 ms wait lets the asynchronous search finish before the list is read.
            Run(phone, "type SearchTextBox nfc", "key SearchTextBox Enter", "wait 500");
            Assert.Contains("  resultListBox[6] \"NFC Ideas | category: Community\"", phone.Run("show"));
            // The button inside row 5's template is addressed by element path rather than by
            // visible text.
            Run(phone, "tap resultListBox[5].PageButton");
            Assert.Equal(new[] { "tag written D10239537091011D550166616365626F6F6B2E636F6D2F31303030303030303030303030313011010D5402656E4E46432047616D696E6751030161637400" }, phone.Run("tag -"));
        }

        [Fact]
        public void GooglePlusNextPageComesWithTheScrollAndItsPersonIsWritten()
        {
            PhoneEngine phone = Open("google+ profile");
            Run(phone, "type SearchTextBox lee", "key SearchTextBox Enter", "wait 500");
            // The first page of results holds 20 items with nothing selected, shown as -1.
            Assert.Contains("  resultListBox LongListSelector selected=-1 items=20", phone.Run("show"));
            // Scrolling the list fetches the next page. Row 21 can exist only once more rows than
            // the first 20 have loaded.
            Run(phone, "scroll resultListBox", "wait 500");
            Assert.Contains("  resultListBox[21] \"Uma Lee\"", phone.Run("show"));
            // The person button inside row 21 is tapped by path, which writes that row's profile.
            Run(phone, "tap resultListBox[21].PersonButton");
            Assert.Equal(new[] { "tag written D1023F53709101265504706C75732E676F6F676C652E636F6D2F31313030303030303030303030303030303030333111010A5402656E556D61204C656551030161637400" }, phone.Run("tag -"));
        }

        [Fact]
        public void YouTubeVideoAndChannelAreWrittenAsTheirLinks()
        {
            PhoneEngine phone = Open("youtube video");
            // The type command takes the rest of the line, so "nfc tag" is searched as two words.
            Run(phone, "type m_TextBoxSearch nfc tag", "key m_TextBoxSearch Enter", "wait 300");
            Assert.Contains("  m_ListBoxYouTube[1] \"Write your first NFC tag | likes 845 | dislikes 12\"", phone.Run("show"));
            Run(phone, "tap \"Write your first NFC tag\"");
            Assert.Equal(new[] { "tag written D10268537091013E5502796F75747562652E636F6D2F77617463683F763D6E666357726974655461673226666561747572653D796F75747562655F67646174615F706C6179657211011B5402656E577269746520796F7572206669727374204E46432074616751030161637400" }, phone.Run("tag -"));
            // untag lifts the tag and the two backs return to compose, where the channel entry is
            // opened and searched. This all happens in a single Run call.
            Run(phone, "untag", "back", "back", "tap \"youtube channel\"", "type m_TextBoxSearch harbour", "key m_TextBoxSearch Enter", "wait 300", "tap \"Harbour Blues\"");
            Assert.Equal(new[] { "tag written D1024F53709101305501796F75747562652E636F6D2F6368616E6E656C2F5543686172626F7572626C756573303030303030303030303030331101105402656E486172626F757220426C75657351030161637400" }, phone.Run("tag -"));
        }

        [Fact]
        public void MusicArtistsAreGroupedByGenreAndThePickedOneIsWritten()
        {
            PhoneEngine phone = Open("music artist");
            List<string> shown = phone.Run("show");
            // Genre headers and artists share one numbered sequence, so row 0 is the "Jazz" header
            // and row 1 is the first artist under it.
            Assert.Contains("  m_LonListSelector[0] \"Jazz\"", shown);
            Assert.Contains("  m_LonListSelector[1] \"Harbour Blues | country: US\"", shown);
            Run(phone, "tap \"Harbour Blues\"");
            Assert.Equal(new[] { "tag written D1024F537091013055006E6F6B69612D6D757369633A2F2F706C61792F6172746973742F3F6172746973743D486172626F757220426C7565731101105402656E486172626F757220426C75657351030161637400" }, phone.Run("tag -"));
        }

        [Fact]
        public void TopAppIsWrittenAsItsLaunchAppRecord()
        {
            PhoneEngine phone = Open("top apps");
            // The list is filled without any typing, and the wait lets it load.
            Run(phone, "wait 300");
            Assert.Contains("  m_ListBoxLanchApp[3] \"NFC Tag Reader\"", phone.Run("show"));
            Run(phone, "tap \"NFC Tag Reader\"");
            Assert.Equal(new[] { "tag written D4154777696E646F77732E636F6D3A4C61756E636841707000010C57696E646F777350686F6E6500267B35643263356232652D336434332D346135352D396130642D3761316437653162303130347D000E4E46432054616720526561646572" }, phone.Run("tag -"));
        }

        [Fact]
        public void StoreAppFoundBySearchIsWrittenAsItsLaunchAppRecord()
        {
            PhoneEngine phone = Open("store app");
            Run(phone, "type m_TextBoxAppName maps", "key m_TextBoxAppName Enter", "wait 300");
            Assert.Contains("  m_ListBoxApplication[1] \"Offline Maps | Fabrikam | free\"", phone.Run("show"));
            Run(phone, "tap \"Offline Maps\"");
            Assert.Equal(new[] { "tag written D4154577696E646F77732E636F6D3A4C61756E636841707000010C57696E646F777350686F6E6500267B35643263356232652D336434332D346135352D396130642D3761316437653162303130327D000C4F66666C696E65204D617073" }, phone.Run("tag -"));
        }
        [Fact]
        public void MapPinShowsTheAddressLookedUpForItsPointOrNoResult()
        {
            PhoneEngine phone = Open("location map", "gps 60.17 24.94");
            // The pin tap issues one geocoding GET. The coordinates appear with six decimals, so
            // 60.17 becomes 60.170000.
            Assert.Equal(new[] { "web GET http://maps.googleapis.com/maps/api/geocode/json?latlng=60.170000,24.940000&sensor=true -> 200" }, phone.Run("tap m_PushPin"));
            // Split('"')[1] keeps only the text between the first pair of quotes. The labels are
            // then compared in order, without the list prefix.
            Assert.Equal(new[] { "address | 1 Mannerheimintie", "administration district | Uusimaa", "country | Finland", "locality | Helsinki", "postal code | 00100" },
                phone.Run("show").Where(l => l.Contains("m_ListBoxLocationInformation[")).Select(l => l.Split('"')[1]));
            // A new engine at a point where the lookup finds nothing.
            phone = Open("location map", "gps 10 10");
            // This lookup is expected to end in the "No result" box.
            Assert.Contains("messagebox Oops...: No result. -> OK", phone.Run("tap m_PushPin"));
        }

        [Fact]
        public void FoursquareIsRefusedWithoutUseOfLocation()
        {
            PhoneEngine phone = new PhoneEngine("DalvoNor");
            // Location use is switched off in settings before compose is opened.
            Run(phone, "appbar settings", "check m_ToggleSwitchUseGPS off", "back", "tap \"compose\"");
            // Three lines are expected in order: the page opens, the refusal box appears, and the
            // app returns to compose.
            Assert.Equal(new[] { "page /XML/SocialPages/FoursquareCheckinPage.xaml",
                "messagebox Oops...: This app has no access to the location service. You can allow it in settings. -> OK", "page /XML/ComposeTagPanorama.xaml" },
                phone.Run("tap \"foursquare check-in\""));
        }

        [Fact]
        public void SearchesThatFindNothingSaySo()
        {
            PhoneEngine phone = Open("store app");
            // The pages word the empty case differently: the store page titles its box "Oops...",
            // while the others show no title. Each back returns to compose before the next entry
            // is opened.
            Assert.Contains("messagebox Oops...: No result. -> OK", Run(phone, "type m_TextBoxAppName zzz", "key m_TextBoxAppName Enter"));
            Assert.Contains("messagebox No result. -> OK", Run(phone, "back", "tap \"youtube channel\"", "type m_TextBoxSearch zzz", "key m_TextBoxSearch Enter", "wait 300"));
            Assert.Contains("messagebox No result. -> OK", Run(phone, "back", "tap \"google+ profile\"", "type SearchTextBox zzz", "key SearchTextBox Enter", "wait 300"));
            Assert.Contains("messagebox No result. -> OK", Run(phone, "back", "tap \"like on facebook\"", "type SearchTextBox zzz", "key SearchTextBox Enter", "wait 500"));
        }
    }
}
