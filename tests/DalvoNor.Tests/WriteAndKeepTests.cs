/*
 * Tests the write page, saved favourites and history, starting from the compose page through
 * ComposeTests' Compose and Run helpers. The tests check that a tag that is too small or a missing
 * NFC device stops a write, and that a favourite saved from the write page can be written again
 * from the start page and deleted. They also check that history is grouped by category, and that
 * it keeps its newest fifteen entries across a restart and a resume.
 */
using System.Collections.Generic;
using System.Linq;
using PhoneHost;
using Xunit;
using static DalvoNor.Tests.ComposeTests;

namespace DalvoNor.Tests
{
    /// <summary>Jobs 2 to 4: the write page, favourites and history.</summary>
    public class WriteAndKeepTests
    {
        /// <summary>
        /// The expected tag line for the wifi entry, shared by the tests that write it. The write
        /// page gives this record as 22 bytes.
        /// </summary>
        private const string Wifi = "tag written D1011255006D732D73657474696E67732D776966693A";

        [Fact]
        public void TooSmallTagStopsTheWriteAndNoNfcSendsTheUserBack()
        {
            PhoneEngine phone = Compose();
            phone.Run("tap \"wifi\"");
            // "tag - 10" offers a tag with a 10-byte capacity. The 22-byte record does not fit, so
            // the write stops with this message.
            Assert.Equal(new[] { "messagebox Oops...: The record size is 22 bytes, but the tag capacity is 10 bytes -> OK" }, phone.Run("tag - 10"));
            // After the small tag is lifted, a 64-byte tag is expected to give no lines from this
            // Run call.
            Assert.Empty(Run(phone, "untag", "tag - 64"));

            phone = Compose();
            // With NFC off, the write page opens for index 5 (wifi), reports the failure and sends
            // the user back to compose.
            Assert.Equal(new[] { "page /XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=5", "messagebox Failed to initialize the NFC device. -> OK", "page /XML/ComposeTagPanorama.xaml" },
                Run(phone, "nfc off", "tap \"wifi\""));
        }

        [Fact]
        public void SavedFavouriteIsWrittenAgainFromTheStartPageAndDeleted()
        {
            PhoneEngine phone = Compose();
            phone.Run("tap \"wifi\"");
            // Saving from the write page returns to compose with the same index parameter.
            Assert.Equal(new[] { "page /XML/ComposeTagPanorama.xaml?parameterToWitchIndex=5" }, phone.Run("appbar save"));
            phone.Run("back");
            // The newly saved wifi favourite is listed first, ahead of the seeded ones. The
            // backgrounds follow in the same order as the items.
            Assert.Contains("  m_Panorama[2] \"favourite tags | wifi | open web page | visit nokia.com | system apps | Alarms | settings | WiFi | all favourites\""
                + " background=#FFFFCE01 background=#FF458CCC background=#FF00AEF0 background=#FFFFCE01", phone.Run("show"));
            List<string> lines = phone.Run("tap m_ListBoxFav[0].FavouriteLeft");
            // Only the start of the address is checked, since the parameterTL value carries the
            // favourite's data.
            Assert.StartsWith("page /XML/TagRecording/WriteTagPage.xaml?parameterTL=", lines.Single());
            // Each favourite, and the write page, in the colour of its category (settings).
            Assert.Contains("  m_ListBoxSelected[0] \"wifi | 22 bytes\" background=#FFFFCE01", phone.Run("show"));
            Assert.Equal(new[] { Wifi }, phone.Run("tag -"));
            // Holding the item shows its delete button, which is then tapped.
            Run(phone, "untag", "back", "hold m_ListBoxFav[0].FavouriteLeft", "tap m_ListBoxFav[0].DeleteLeft");
            // After the delete, the first pivot page lists only the seeded favourites.
            Assert.Contains("  m_PivotFavourites[0] \"favourite tags | open web page | visit nokia.com | system apps | Alarms | settings | WiFi | like on facebook | Nokia US | mail us | visit us\""
                + " background=#FF458CCC background=#FF00AEF0 background=#FFFFCE01 background=#FF8EC63F", phone.Run("show"));
        }

        [Fact]
        public void SeededFavouriteWrittenFromThePivotIsFiledByItsColour()
        {
            PhoneEngine phone = new PhoneEngine("DalvoNor");
            // Writes the seeded favourite at row 1 from the favourites pivot, using its right-hand
            // button.
            Run(phone, "tap \"favourites\"", "tap m_ListBoxFav[1].FavouriteRight");
            Assert.Equal(new[] { "tag written D1011D550166616365626F6F6B2E636F6D2F313030303030303030303030303030" }, Run(phone, "tag -", "untag"));
            phone.Run("back");
            // Pivot page 2 collects the favourites that share the social colour.
            Assert.Contains("  m_PivotFavourites[2] \"social | like on facebook | Nokia US\"", phone.Run("show"));
        }

        [Fact]
        public void HistoryIsListedByCategoryWrittenAgainAndDeleted()
        {
            PhoneEngine phone = new PhoneEngine("DalvoNor");
            // The history box appears before anything has been written.
            Assert.Equal(new[] { "messagebox Oops...: This history is empty. -> OK" }, phone.Run("tap \"history\""));
            // Two entries are written, wifi and then music, and the newest is listed first.
            Run(phone, "tap \"compose\"", "tap \"wifi\"", "back", "tap \"music play/pause\"", "back", "back");
            Assert.Contains("  m_Panorama[1] \"recent | music play/pause | toggle music playback | wifi | more\"", phone.Run("show"));
            Run(phone, "tap \"more\"");
            List<string> shown = phone.Run("show");
            Assert.Contains("  m_PivotFavourites[1] \"all history | music play/pause | toggle music playback | wifi\"", shown);
            Assert.Contains("  m_PivotFavourites[2] \"video | music play/pause | toggle music playback\"", shown);
            Assert.Contains("  m_PivotFavourites[3] \"settings | wifi\"", shown);
            // Skip(1) drops the navigation line. Row 1 is wifi, because the newest entry, music,
            // is row 0.
            Assert.Equal(new[] { Wifi }, Run(phone, "tap m_ListBoxHis[1].HistoryButton", "tag -").Skip(1));
            // Deleting row 0 removes music and leaves only wifi.
            Run(phone, "untag", "back", "hold m_ListBoxHis[0].HistoryButton", "tap m_ListBoxHis[0].Delete");
            Assert.Contains("  m_PivotFavourites[1] \"all history | wifi\"", phone.Run("show"));
        }

        [Fact]
        public void HistoryKeepsTheNewestFifteenAcrossRestarts()
        {
            // Sixteen entries are written: music, thirteen settings, calculator and alarms. That
            // is one more than fifteen, so after the restart the oldest entry, music, must be
            // gone.
            PhoneEngine phone = Compose();
            Run(phone, "tap \"music play/pause\"", "back");
            foreach (string setting in new[] { "flight mode", "battery saver", "bluetooth", "brightness", "company apps", "internet explorer", "keyboard",
                "office", "ringtones + sounds", "themes", "phone updates", "wifi", "internet sharing" })
                Run(phone, "tap \"" + setting + "\"", "back");
            // quit and then restart must bring history back from storage, not from memory.
            Run(phone, "tap \"system apps\"", "tap \"calculator\"", "back", "back", "tap \"system apps\"", "tap \"alarms\"", "back", "back", "back", "quit");
            Assert.Contains("analytics session started", phone.Run("restart"));
            string history = Run(phone, "tap \"more\"", "show").Single(l => l.StartsWith("  m_PivotFavourites[1]"));
            Assert.DoesNotContain("toggle music playback", history);
            Assert.Contains("flight mode", history);
            Assert.Contains("alarms", history);
            // Games and people bring the total to eighteen. Only if both are counted does battery
            // saver, the third oldest, drop out, so the resume in between must not lose the entry
            // made before it.
            Run(phone, "back", "tap \"compose\"", "tap \"system apps\"", "tap \"games\"", "back", "back", "deactivate", "activate preserved",
                "tap \"system apps\"", "tap \"people\"", "back", "back", "quit", "restart");
            history = Run(phone, "tap \"more\"", "show").Single(l => l.StartsWith("  m_PivotFavourites[1]"));
            Assert.Contains("alarms", history);
            Assert.DoesNotContain("battery saver", history);
        }
    }
}
