/*
 * Checks the popular ideas, the settings and about pages, and the links the app opens, again
 * through PhoneEngine commands and the lines they print. A second PhoneEngine argument starts the
 * app from that link, and Lines then holds what the start printed. The "quit" and "restart"
 * commands show what outlasts an app start.
 */
using System.Collections.Generic;
using PhoneHost;
using Xunit;
using static DalvoNor.Tests.ComposeTests;

namespace DalvoNor.Tests
{
    /// <summary>Jobs 5 to 7: popular ideas, settings and about, and the links the app handles.</summary>
    public class PagesAndLinksTests
    {
        [Fact]
        public void PopularIdeasTellTheIdeaAndOpenItsComposePage()
        {
            PhoneEngine phone = new PhoneEngine("DalvoNor");
            phone.Run("tap \"on my way\"");
            Assert.Contains("  m_TextBlockContent TextBlock \"Put a tag on your desk that sends a text message home: on my way.\"", phone.Run("show"));
            Assert.Equal(new[] { "page /XML/ContactWeb/SendTextMessagePage.xaml" }, phone.Run("tap \"try it\""));
            Run(phone, "back", "back", "tap \"good night\"");
            // Unlike the on my way idea, the good night idea shows its link button collapsed.
            Assert.Contains("  m_ButtonLink Button collapsed", phone.Run("show"));
        }

        [Fact]
        public void UseOfLocationIsKeptAcrossRestartsAndAboutShowsVersionAndSupport()
        {
            PhoneEngine phone = new PhoneEngine("DalvoNor");
            Assert.Contains("  m_ToggleSwitchUseGPS ToggleSwitch \"use location\" checked", Run(phone, "appbar settings", "show"));
            // The toggle is set off, the app quits and restarts, and the next check shows the
            // stored value.
            Run(phone, "check m_ToggleSwitchUseGPS off", "quit", "restart");
            Assert.Contains("  m_ToggleSwitchUseGPS ToggleSwitch \"use location\" unchecked", Run(phone, "appbar settings", "show"));
            List<string> about = Run(phone, "back", "appbar about", "show");
            Assert.Contains("  m_TextBlockVersion TextBlock \"version 1.0.0.0\"", about);
            Assert.Equal(new[] { "task EmailComposeTask To=support@app-support.example" }, phone.Run("tap \"support@app-support.example\""));
        }

        [Fact]
        public void SongLinksPlayPauseOrOfferTheStore()
        {
            PhoneEngine phone = new PhoneEngine("DalvoNor", "nokianfcwriter://play/song=Harbour Blues");
            Assert.Contains("music playing \"Harbour Blues\"", phone.Lines);
            Assert.Equal(new[] { "music paused", "page /MainPage.xaml" }, phone.Run("open nokianfcwriter://pause/"));
            // Pausing again in the same run prints no music line; after a restart the same link
            // starts playing instead.
            Assert.Equal(new[] { "page /MainPage.xaml" }, phone.Run("open nokianfcwriter://pause/"));
            phone.Run("restart");
            Assert.Equal(new[] { "music playing 3 songs from \"Morning Light\"", "page /MainPage.xaml" }, phone.Run("open nokianfcwriter://pause/"));
            // A song that is not on the device leads to the store search. The launch line shows
            // the URI as Uri.ToString gives it, with spaces unescaped.
            Assert.Equal(new[] { "messagebox Oops...: Nokia NFC Writer can't find this song on your device. Would you like to search for it in Store. -> OK",
                "launch zune:search?keyword=Unknown Song&contenttype=music", "page /MainPage.xaml" }, phone.Run("open nokianfcwriter://play/song=Unknown Song"));
        }

        [Fact]
        public void SmsAndAlarmLinks()
        {
            PhoneEngine phone = new PhoneEngine("DalvoNor", "sms:+4912345?body=On my way");
            // The sms link opens the text composer with the number and body.
            Assert.Contains("task SmsComposeTask To=+4912345 Body=On my way", phone.Lines);
            Assert.Equal(new[] { "page /XML/AlarmClock/ReadyAlarm.xaml" }, phone.Run("open nokianfcwriter://alarm=07:30"));
        }
    }
}
