/*
 * UI tests that drive the NFC Interactor app through PhoneEngine's text commands and inspect the
 * lines each Run returns. They cover settings kept across a restart, store and browser tasks, the
 * version greeting and settings migration after an upgrade, navigation to the help and about
 * pages, and state kept across deactivation. Element picks one control's line out of a show
 * listing, and InfoLogTests supplies the sample tags and the log and telemetry readers.
 */
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using PhoneHost;
using PhoneStandIn;
using Xunit;

namespace NfcInteractor.Tests
{
    public class AppPagesTests
    {
        private static string Element(List<string> shown, string name)
        {
            // Listing lines start with two spaces, the element name and a space. The trailing
            // space stops a name from matching a longer name that starts with it. Single throws
            // when no line or more than one line matches, which fails the test.
            return shown.Single(l => l.StartsWith("  " + name + " "));
        }

        [Fact]
        public void SettingsChangedAreUsedAndReadBackAfterARestartWhereTrialLocksThem()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            // Settings can be changed only on a paid licence. After the restart below, the boxes
            // show as disabled but keep the values set here.
            StoreLicence.SetPaid();
            phone.Run("appbar settings");
            phone.Run("check CheckBoxCopyToClipboard on");
            phone.Run("check CheckBoxHapticFeedback off");
            phone.Run("back");
            // The next tag read uses the new settings at once: the clipboard copy line appears and
            // no vibration line does.
            List<string> read = phone.Run("tag " + InfoLogTests.ThreeKinds);
            Assert.Contains("clipboard NFC Forum", read);
            Assert.DoesNotContain("vibrate 200ms", read);
            phone.Run("restart");
            phone.Run("appbar settings");
            List<string> shown = phone.Run("show");
            Assert.EndsWith("\"copy read tags to the clipboard\" disabled checked", Element(shown, "CheckBoxCopyToClipboard"));
            Assert.EndsWith("\"vibrate on read and write\" disabled unchecked", Element(shown, "CheckBoxHapticFeedback"));
            // Unlike the two settings changed above, the location box is not shown as disabled.
            Assert.EndsWith("\"use my location\" checked", Element(shown, "CheckBoxUseLocation"));
        }

        [Fact]
        public void UpgradeOpensTheStoresDetailTask()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            Assert.Contains("page /Pages/UpgradePage.xaml", phone.Run("appbar upgrade"));
            // Tapping the button produces a store detail task for applications instead of another
            // page in the app.
            Assert.Contains("task MarketplaceDetailTask ContentType=Applications", phone.Run("tap UpgradeButton"));
        }

        [Fact]
        public void UpgradeFromAnOlderVersionLogsTheNewVersionAndMigratesSettings()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            Assert.StartsWith("  MainPivot[0] \"info | NFC Interactor 4.8!\\nErase tags", InfoLogTests.Log(phone));
            phone.Run("appbar \"clear log\"");
            // Storing an older settings version makes the next start behave as an upgrade. Save
            // writes the values to storage so the restarted app reads them.
            IsolatedStorageSettings.ApplicationSettings["SettingsVersion"] = 5;
            IsolatedStorageSettings.ApplicationSettings["SettingEndlessWrite"] = false;
            IsolatedStorageSettings.ApplicationSettings.Save();
            phone.Run("restart");
            // The greeting returns after the upgrade even though the log was cleared before the
            // restart.
            Assert.StartsWith("  MainPivot[0] \"info | NFC Interactor 4.8!\\nErase tags", InfoLogTests.Log(phone));
            phone.Run("appbar settings");
            // The stored false for endless write does not survive: after migration the box is
            // checked.
            Assert.EndsWith("\"write to several tags\" disabled checked", Element(phone.Run("show"), "CheckBoxEndlessWrite"));
            phone.Run("restart");
            // A second restart with no version change shows only the start message, so the
            // greeting appears once per upgrade.
            Assert.Equal("  MainPivot[0] \"info | NFC initialized. Tap a tag to read it.\"", InfoLogTests.Log(phone));
        }

        [Fact]
        public void FaqOpensTheBrowserAndHelpInstructionsAndAboutOpen()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            Assert.Contains("task WebBrowserTask Uri=http://nfcapp.example/faq", phone.Run("appbar faq"));
            Assert.Contains("page /Pages/InstructionsPage.xaml", phone.Run("appbar instructions"));
            phone.Run("back");
            Assert.Contains("page /Pages/AboutPage.xaml", phone.Run("appbar about"));
            Assert.Contains("page /Pages/VersionHistory.xaml", phone.Run("tap VersionHistoryButton"));
            // Last() is the bottom line of the listing. Entry 3 holding the first release shows
            // the history is listed newest first.
            Assert.Equal("  VersionHistoryListBox[3] \"NFC Interactor 1.0 | First release: read, write and compose NFC tags.\"", phone.Run("show").Last());
            phone.Run("back");
            phone.Run("back");
            phone.Run("tag " + InfoLogTests.UriTag);
            // After the Uri tag is read, log entry 4 is the one whose context menu offers edit,
            // which copies the tag into the composer.
            phone.Run("hold NfcInfoListBox[4].InfoItem");
            phone.Run("tap \"edit\"");
            phone.Run("tap NfcComposterListBox[0].RecordHeader");
            // The help link carries the selected record's message type in its query, and the help
            // text shown is the one for the Uri record.
            Assert.Contains("page /Pages/HelpPage.xaml?MessageType=1", phone.Run("tap \"help\""));
            Assert.StartsWith("  HelpText TextBlock \"A Uri record: fill in its fields", phone.Run("show").Last());
        }

        [Fact]
        public void LogAndComposerSurviveDeactivationAndActivation()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            phone.Run("tag " + InfoLogTests.UriTag);
            phone.Run("untag");
            phone.Run("hold NfcInfoListBox[4].InfoItem");
            phone.Run("tap \"edit\"");
            List<string> before = phone.Run("show");
            // Both pivot lines are captured before deactivation and compared after activation, so
            // the log and the composer must both be restored.
            Assert.Contains("app deactivated", phone.Run("deactivate"));
            Assert.Contains("app activated", phone.Run("activate"));
            List<string> after = phone.Run("show");
            Assert.Equal(Element(before, "MainPivot[0]"), Element(after, "MainPivot[0]"));
            Assert.Equal("  MainPivot[1] \"composer | size (bytes): | 19 | Uri | URI | http://nfcapp.example\"", Element(after, "MainPivot[1]"));
        }

        [Fact]
        public void AppKeptInMemoryReadsTagsAgainWhenActivated()
        {
            PhoneEngine phone = new PhoneEngine("NfcInteractor");
            phone.Run("deactivate");
            // While the app is deactivated, a tag read yields no ReadTag telemetry event.
            Assert.DoesNotContain(InfoLogTests.Telemetry(phone.Run("tag " + InfoLogTests.UriTag)), l => l.Contains("ReadTag"));
            phone.Run("untag");
            // Activating with the app kept in memory resumes tag reading. The untag before it
            // makes the next tag a fresh arrival.
            phone.Run("activate preserved");
            Assert.Contains("telemetry event Phone/Nfc/ReadTag {\"MsgType1\":\"Uri\",\"NumRecords\":1}", InfoLogTests.Telemetry(phone.Run("tag " + InfoLogTests.UriTag)));
        }
    }
}
