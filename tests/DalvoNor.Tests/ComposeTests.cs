using System.Collections.Generic;
using System.Linq;
using PhoneHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalvoNor.Tests
{
    public class ComposeTests
    {
        internal static List<string> Run(PhoneEngine phone, params string[] commands)
        {
            return commands.SelectMany(phone.Run).ToList();
        }

        /// <summary>Opens the compose page at the pivot item of <paramref name="index"/>.</summary>
        internal static PhoneEngine Compose()
        {
            PhoneEngine phone = new PhoneEngine("DalvoNor");
            phone.Run("tap \"compose\"");
            return phone;
        }

        [Fact]
        public void FirstStartShowsTheFourSeededFavouritesAndNoHistory()
        {
            PhoneEngine phone = new PhoneEngine("DalvoNor");
            Assert.Equal(new[] { "analytics session started", "page /MainPage.xaml" }, phone.Lines);
            List<string> shown = phone.Run("show");
            Assert.Contains("  m_PanItemHistory PivotItem collapsed", shown);
            Assert.Contains("  m_Panorama[2] \"favourite tags | open web page | visit nokia.com | system apps | Alarms | settings | WiFi | like on facebook | Nokia US | all favourites\"", shown);
        }

        [Fact]
        public void ChosenNumberIsWrittenAsACallWithTheContactsName()
        {
            PhoneEngine phone = Compose();
            List<string> lines = Run(phone, "choose Jane Doe", "tap \"call\"");
            Assert.Equal(new[] { "task PhoneNumberChooserTask", "chosen \"Jane Doe\"", "page /XML/TagRecording/WriteTagPage.xaml?parameterNOKIANFCCALL" }, lines);
            Assert.Contains("  m_ListBoxSelected[0] \"call | Jane Doe | 40 bytes\"", phone.Run("show"));
            Assert.Equal(new[] { "tag written D10223537091010955052B3439313233343511010B5402656E4A616E6520446F6551030161637400" }, phone.Run("tag -"));
            Assert.Contains("  m_TextBlockTitle TextBlock \"write complete\"", phone.Run("show"));
        }
    }
}
