/*
 * Checks the composer's pickers. Each test adds a record through WithRecord, taps a record button
 * to open a chooser, picks an entry, and reads the filled fields back from the composer line
 * through Composer. The choosers cover the store and music searches, the contact list, the phone
 * number and email choosers, the map and paired Bluetooth devices. Outside input is set up
 * beforehand with engine commands such as choose, contact, gps, answer and bluetooth. Web calls
 * print as "web" lines with their status, and failed lookups show up on the BusyText line or in a
 * message box.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using PhoneHost;
using Xunit;

namespace NfcInteractor.Tests
{
    public class PickerTests
    {
        /// <summary>The composer as `show` prints it: its items joined by " | ".</summary>
        private static string Composer(PhoneEngine phone)
        {
            // Single throws unless show prints exactly one MainPivot[1] line, so a missing
            // composer fails here rather than in a later check.
            return phone.Run("show").Single(l => l.StartsWith("  MainPivot[1] "));
        }

        /// <summary>Starts the app and adds a record of type <paramref name="typeIndex"/> (its place in the list of tag types) to the composer.</summary>
        private static PhoneEngine WithRecord(int typeIndex)
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            // This opens the composer pivot and its tag-type list, then picks an entry by index.
            // The indices used below (0, 2, 6, 8, 9, 12) depend on the order of that list.
            phone.Run("pick MainPivot 1");
            phone.Run("tap \"choose tag type\"");
            phone.Run("pick AddRecordListBox " + typeIndex);
            return phone;
        }

        [Fact]
        public void StoreSearchListsTheAppsFoundAndThePickedOneFillsTheLaunchAppRecord()
        {
            // Type 6 gives a Launch app record whose search box is item 3. Typing "maps" and
            // tapping the item's button sends q=maps to the store catalog.
            PhoneEngine phone = WithRecord(6);
            phone.Run("type NfcComposterListBox[3].RecordBoxText maps");
            List<string> search = phone.Run("tap NfcComposterListBox[3].RecordButton");
            // Only the request shape is checked: the catalog URL prefix, the q parameter and a 200
            // status.
            Assert.Contains(search, l => l.StartsWith("web GET http://marketplaceedgeservice.windowsphone.com/v9/catalog/apps?") && l.Contains("&q=maps&") && l.EndsWith(" -> 200"));
            List<string> shown = phone.Run("show");
            Assert.Contains("  SelectionListBox[0] \"Maps Plus | Contoso\"", shown);
            Assert.Contains("  SelectionListBox[1] \"Offline Maps | Fabrikam\"", shown);
            // Choosing the second hit writes its product ID and name into the record, and the name
            // replaces the search text.
            phone.Run("tap SelectionListBox[1]");
            Assert.Contains("Windows Phone Product ID | 5d2c5b2e-3d43-4a55-9a0d-7a1d7e1b0102 | Search for WP8 app in the store | Offline Maps | Search", Composer(phone));

            // A term with no hits shows a BusyText error instead of a list.
            phone.Run("type NfcComposterListBox[3].RecordBoxText no such app");
            phone.Run("tap NfcComposterListBox[3].RecordButton");
            Assert.Contains("  BusyText TextBlock \"Error: store no results.\"", phone.Run("show"));
        }

        [Fact]
        public void SpotifySearchOfAComposerKeptByAnOlderVersionFillsTheTracksIdAndTitle()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            // The app is deactivated before the state file is written, and activated afterwards,
            // so it reads the composer back from isolated storage.
            phone.Run("deactivate");
            // The composer an older version kept (its first file format): a Spotify record searching tracks for "close range".
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (StreamWriter w = new StreamWriter(store.CreateFile("/State/nfccomposer.txt")))
                w.Write("1\n<ArrayOfNfcRecordItem xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">"
                    + "<NfcRecordItem xsi:type=\"NfcRecordItemHeader\"><MessageType>MsgSpotify</MessageType><RecordContent>RecordHeader</RecordContent><Title>Spotify</Title></NfcRecordItem>"
                    + "<NfcRecordItem xsi:type=\"NfcRecordItemSelect\"><MessageType>MsgSpotify</MessageType><RecordContent>RecordSpotifySearchType</RecordContent><Title>Search type</Title><SelectOptions>"
                    + "<NfcRecordItemSelectModel><Description>Artist</Description></NfcRecordItemSelectModel><NfcRecordItemSelectModel><Description>Album</Description></NfcRecordItemSelectModel>"
                    + "<NfcRecordItemSelectModel><Description>Track</Description></NfcRecordItemSelectModel></SelectOptions><SelectedIndex>2</SelectedIndex></NfcRecordItem>"
                    + "<NfcRecordItem xsi:type=\"NfcRecordItemButton\"><MessageType>MsgSpotify</MessageType><RecordContent>RecordSpotifySearchText</RecordContent><Title>Search term</Title>"
                    + "<BoxTextVisible>true</BoxTextVisible><BoxText>close range</BoxText><ButtonText>Search</ButtonText></NfcRecordItem>"
                    + "<NfcRecordItem xsi:type=\"NfcRecordItemString\"><MessageType>MsgSpotify</MessageType><RecordContent>RecordSpotifyId</RecordContent><Title>Spotify ID</Title><Text /></NfcRecordItem>"
                    + "</ArrayOfNfcRecordItem>");
            // Activating loads the stored items, where SelectedIndex 2 picks the third search
            // type.
            phone.Run("activate");
            phone.Run("pick MainPivot 1");
            // Item 2 is the search-term button, after the header at item 0 and the type select at
            // item 1.
            List<string> search = phone.Run("tap NfcComposterListBox[2].RecordButton");
            // The selected type is sent as type=track and the box text as the query. The query
            // stays unencoded in the printed line.
            Assert.Equal("web GET http://api.spotify.com/v1/search?query=close range&type=track -> 200", search.Single(l => l.StartsWith("web ")));
            Assert.Contains("  SelectionListBox[0] \"Close Range | The Tag Readers\"", phone.Run("show"));
            phone.Run("tap SelectionListBox[0]");
            // Picking the hit replaces the search text with the track title and fills the ID
            // field.
            Assert.Contains("Search term | Close Range | Search | Spotify ID | 7closeRangeTrack00000g", Composer(phone));

            phone.Run("type NfcComposterListBox[2].RecordBoxText nothing like it");
            phone.Run("tap NfcComposterListBox[2].RecordButton");
            // A query with no results leaves the BusyText error in place of a list.
            Assert.Contains("  BusyText TextBlock \"Error: search no results.\"", phone.Run("show"));
        }

        [Fact]
        public void ThePickedContactBecomesTheBusinessCardAndAnEmptyAddressBookSaysSo()
        {
            // Type 0 is the business card record. With an empty address book, tapping its button
            // shows an error instead of a list.
            PhoneEngine phone = WithRecord(0);
            phone.Run("tap NfcComposterListBox[1].RecordButton");
            Assert.Contains("  BusyText TextBlock \"Error: phone book no contacts.\"", phone.Run("show"));
            // back leaves the error page before the contacts are added.
            phone.Run("back");
            phone.Run("contact \"Jane Doe\" +4912345 jane@nfcapp.example");
            phone.Run("contact \"Bob Stone\" +4412345");
            phone.Run("tap NfcComposterListBox[1].RecordButton");
            List<string> shown = phone.Run("show");
            // Contacts are listed sorted by display name, not in the order they were added.
            Assert.Equal(new[] { "  SelectionListBox[0] \"Bob Stone\"", "  SelectionListBox[1] \"Jane Doe\"" }, shown.Where(l => l.StartsWith("  SelectionListBox[")));
            phone.Run("tap SelectionListBox[1]");
            // The chosen contact is split into family and given name, and its email and phone fill
            // their own fields.
            Assert.Contains("Business card | Email | jane@nfcapp.example | Family Name | Doe | Given Name | Jane | Telephone | +4912345 | vCard version", Composer(phone));
        }

        [Fact]
        public void ChosenPhoneNumberFillsTheTelRecordAndACancelledEmailChooserLeavesTheAddress()
        {
            // Type 8 is the telephone record. The choose command sets the number that the
            // PhoneNumberChooserTask returns on the next tap.
            PhoneEngine phone = WithRecord(8);
            phone.Run("choose +4912345");
            Assert.Contains("task PhoneNumberChooserTask", phone.Run("tap NfcComposterListBox[1].RecordButton"));
            Assert.EndsWith("Telephone | +4912345\"", Composer(phone));
            // remove drops the record, so the email record, type 9, sits at item 1 again.
            phone.Run("appbar remove");
            phone.Run("tap \"choose tag type\"");
            phone.Run("pick AddRecordListBox 9");
            phone.Run("choose jane@nfcapp.example");
            phone.Run("tap NfcComposterListBox[1].RecordButton");
            Assert.Contains("Email address | jane@nfcapp.example | Subject", Composer(phone));
            // A cancelled chooser leaves the earlier address in place rather than clearing it.
            phone.Run("choose cancel");
            phone.Run("tap NfcComposterListBox[1].RecordButton");
            Assert.Contains("Email address | jane@nfcapp.example | Subject", Composer(phone));
        }

        [Fact]
        public void MapShowsWhereThePhoneIsFindsAPlaceAndOkPutsItIntoTheGeoRecord()
        {
            // Type 2 is the geo record, and gps sets the phone's position. The map opens with the
            // address found for that position in its search box.
            PhoneEngine phone = WithRecord(2);
            phone.Run("gps 48.2086 16.3730");
            phone.Run("tap NfcComposterListBox[2].RecordButton");
            Assert.Contains("  SearchTextBox RadAutoCompleteBox \"Cathedral, Stephansplatz, 3, Vienna, Austria\"", phone.Run("show"));
            // Typing offers suggestions from several cities, and the second one is chosen, not the
            // one nearest the phone.
            phone.Run("type SearchTextBox central station");
            List<string> shown = phone.Run("show");
            Assert.Contains("  SearchTextBoxSuggestions[0] \"Central Station, Am Hauptbahnhof, 1, Vienna, Austria\"", shown);
            Assert.Contains("  SearchTextBoxSuggestions[1] \"Central Station, Hachmannplatz, 16, Hamburg, Germany\"", shown);
            phone.Run("tap SearchTextBoxSuggestions[1]");
            // appbar 0 confirms the place, and its latitude and longitude go into the record's two
            // fields.
            phone.Run("appbar 0");
            Assert.EndsWith("Latitude (dec deg., WGS-84) | 53.553 | Longitude (dec deg., WGS-84) | 10.0069\"", Composer(phone));
        }

        [Fact]
        public void MapWithoutLocationOffersTheLocationSettings()
        {
            PhoneEngine phone = WithRecord(2);
            // No gps command was given, so location is off. The queued answer accepts the message
            // box that follows, which then launches the location settings URI.
            phone.Run("answer ok");
            List<string> opened = phone.Run("tap NfcComposterListBox[2].RecordButton");
            Assert.Contains("messagebox Location: Location is turned off. Open the location settings? -> OK", opened);
            Assert.Contains("launch ms-settings-location:", opened);
        }

        [Fact]
        public void PickedPairedDeviceFillsTheBluetoothRecordAndBluetoothOffSaysSo()
        {
            // Type 12 is the Bluetooth record. Its button opens the selection page for paired
            // devices, which lists three.
            PhoneEngine phone = WithRecord(12);
            Assert.Contains("page /SelectionPage/SelectionPage.xaml?SelectionType=PeerInformation", phone.Run("tap NfcComposterListBox[1].RecordButton"));
            Assert.Contains("  AddRecordListBox ListBox selected=-1 items=3", phone.Run("show"));
            // Picking item 1 copies its address and name into the record.
            phone.Run("pick AddRecordListBox 1");
            Assert.Contains("Device address | 30:21:4B:0C:5E:22 | Complete local name | Headset", Composer(phone));
            // With Bluetooth off, the same button reports the error in a message box instead of
            // opening the page.
            phone.Run("bluetooth off");
            Assert.Contains("messagebox Bluetooth: Error: bluetooth deactivated. -> OK", phone.Run("tap NfcComposterListBox[1].RecordButton"));
        }
    }
}
