/*
 * Drives the toolkit app through PhoneEngine text commands and checks its output and the shown
 * screen. It covers reading each record kind with a store look-up, writing each kind to the next
 * tag, profiles run from tiles and deep links, the extras, the trial, stored settings and a
 * region-dependent extras list. Commands in a test build on each other: picked pivots and typed
 * forms stay until a restart, while saved settings survive it. StoreLicence and Handset.Region are
 * static, so tests set or restore them explicitly.
 */
using System.Collections.Generic;
using System.Linq;
using PhoneHost;
using PhoneStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NFCToolkit.Tests
{
    public class ToolkitTests
    {
        /// <summary>
        /// Hex bytes of whole tag messages, fed to "tag" commands and compared with "tag written"
        /// lines. TextTag is 16 bytes (32 hex digits), which the size test depends on.
        /// </summary>
        private const string UriTag = "D101135500687474703A2F2F6578616D706C652E636F6D";
        private const string SmartPosterTag = "D1022553709101135500687474703A2F2F6578616D706C652E636F6D51010A5402656E4578616D706C65";
        private const string MailTag = "D1013255006D61696C746F3A6A616E65406578616D706C652E636F6D3F7375626A6563743D486926626F64793D536565253230796F75";
        private const string TextTag = "D1010C5402656E48656C6C6F20746167";
        private const string SettingsTag = "D1011255006D732D73657474696E67732D776966693A";
        private const string AccessoryTag = "D4150C6E6F6B69612E636F6D3A6163636573736F726965730642482D35303504534E3432";
        // A LaunchApp record for the Store catalogue's "Café Finder", whose name the site writes with a character reference.
        private const string LaunchAppTag = "D4154577696E646F77732E636F6D3A4C61756E636841707000010C57696E646F777350686F6E6500267B35643263356232652D33643433"
            + "2D346135352D396130642D3761316437653162303130367D000C757365723D64656661756C74";

        /// <summary>
        /// Single throws unless exactly one shown line starts with two spaces and start. Callers
        /// end start with a space so that one element cannot match another whose name merely begins
        /// with it.
        /// </summary>
        private static string Line(List<string> shown, string start)
        {
            return shown.Single(l => l.StartsWith("  " + start));
        }

        /// <summary>What the read pivot shows after the tag comes near.</summary>
        private static string Read(PhoneEngine phone, string tag)
        {
            // The 100 is the tag's size in bytes; the extras analysis later reports it as "100
            // bytes".
            phone.Run("tag " + tag + " 100");
            string read = Line(phone.Run("show"), "MainPagePivot[1] ");
            // Taking the tag away lets the next Read bring a new one.
            phone.Run("untag");
            return read;
        }

        [Fact]
        public void ToastsTellOfTagsComingAndGoingAndOfNfcSwitchedOff()
        {
            PhoneEngine phone = new PhoneEngine("NFCToolkit");
            // Pivot 2 is the write pivot, whose detection toast says it is trying to write.
            phone.Run("pick MainPagePivot 2");
            phone.Run("tag -");
            Assert.Contains("  ToastText TextBlock \"NFC tag or device detected - trying to write...\"", phone.Run("show"));
            phone.Run("untag");
            Assert.Contains("  ToastText TextBlock \"NFC tag or device removed.\"", phone.Run("show"));
            // With NFC switched off, the warning toast is shown after the restart.
            phone.Run("nfc off");
            phone.Run("restart");
            Assert.Contains("  ToastText TextBlock \"NFC is off. Please go to settings and activate it.\"", phone.Run("show"));
        }

        [Fact]
        public void ReadPivotShowsEachKindOfRecordAndTheStoreNameOfAnApp()
        {
            PhoneEngine phone = new PhoneEngine("NFCToolkit");
            phone.Run("pick MainPagePivot 1");
            // Each read pivot line joins the pivot's texts with " | ", after its header and hint.
            string start = "  MainPagePivot[1] \"read | hold a tag to your phone | ";
            Assert.Equal(start + "http://example.com\"", Read(phone, UriTag));
            Assert.Equal(start + "http://example.com | Example | en | 1\"", Read(phone, SmartPosterTag));
            Assert.Equal(start + "jane@example.com | Hi | See you\"", Read(phone, MailTag));
            Assert.Equal(start + "Hello tag | en\"", Read(phone, TextTag));
            Assert.Equal(start + "Wifi\"", Read(phone, SettingsTag));
            Assert.Equal(start + "BH-505 | SN42\"", Read(phone, AccessoryTag));
            // An empty record and an unsupported record type each get a sentence instead of
            // fields.
            Assert.Equal(start + "The tag holds an empty record.\"", Read(phone, "D00000"));
            Assert.Equal(start + "This kind of record is not supported yet.\"", Read(phone, "D212026170706C69636174696F6E2F782D746573747878"));
            // A LaunchApp record shows its app id and platform; the store name is fetched only on
            // request.
            Assert.Equal(start + "{5d2c5b2e-3d43-4a55-9a0d-7a1d7e1b0106} | WindowsPhone | get app name from Store\"", Read(phone, LaunchAppTag));

            phone.Run("tap getAppNameFromStoreBT");
            // The look-up is asynchronous; the one-second wait lets the web request finish before
            // the screen is read.
            phone.Run("wait 1000");
            Assert.Contains("web GET http://www.windowsphone.com/s?appid={5d2c5b2e-3d43-4a55-9a0d-7a1d7e1b0106} -> 200", phone.Lines);
            // After the look-up, the name is shown with its character reference turned into é, and
            // an open-in-store button appears.
            Assert.Equal(start + "{5d2c5b2e-3d43-4a55-9a0d-7a1d7e1b0106} | WindowsPhone | Café Finder | get app name from Store | open app in Store\"",
                Line(phone.Run("show"), "MainPagePivot[1] "));
            // Opening in the store passes the braced app id as the content identifier.
            Assert.Equal(new[] { "task MarketplaceDetailTask ContentType=Applications ContentIdentifier={5d2c5b2e-3d43-4a55-9a0d-7a1d7e1b0106}" },
                phone.Run("tap openReadAppinStoreBT"));

            // The analysis of the last tag: 100 bytes, a LaunchApp record of 93 bytes.
            phone.Run("pick MainPagePivot 4");
            // Entry 1 of the extras picker is the tag analysis; StartsWith leaves the rest of the
            // pivot line unchecked.
            phone.Run("pick extrasListPicker 1");
            Assert.StartsWith("  MainPagePivot[4] \"extras | please choose ... | analyse tag | shopping list | to do list | appointment dashboard | Mix Play & Share | car dashboard | suggest new feature | 100 bytes | LaunchApp | 7 bytes",
                Line(phone.Run("show"), "MainPagePivot[4] "));
        }

        [Fact]
        public void StoreLookUpRefusesOtherPlatformsAndReportsAnAppTheStoreDoesNotKnow()
        {
            PhoneEngine phone = new PhoneEngine("NFCToolkit");
            phone.Run("pick MainPagePivot 1");
            Read(phone, "D4151D77696E646F77732E636F6D3A4C61756E6368417070000107416E64726F6964000F636F6D2E6578616D706C652E6170700000");
            // A platform other than WindowsPhone is refused at once: the tap prints only the
            // message box and makes no web request.
            Assert.Equal(new[] { "messagebox sorry, you cannot get this app: platform is not supported from here -> ok" }, phone.Run("tap getAppNameFromStoreBT"));

            Read(phone, "D4153977696E646F77732E636F6D3A4C61756E636841707000010C57696E646F777350686F6E6500267B30303030303030302D303030302D"
                + "303030302D303030302D3030303030303030303034327D0000");
            phone.Run("tap getAppNameFromStoreBT");
            phone.Run("wait 1000");
            // An id the store answers with 404 gives the connection message and no open button.
            Assert.Contains("web GET http://www.windowsphone.com/s?appid={00000000-0000-0000-0000-000000000042} -> 404", phone.Lines);
            Assert.Contains("messagebox sorry, something went wrong: please make sure you have an active internet connection and try to search again. -> ok", phone.Lines);
            Assert.DoesNotContain("open app in Store", Line(phone.Run("show"), "MainPagePivot[1] "));
        }

        [Fact]
        public void RecordTooLargeForATagWaitsForTheNextOne()
        {
            PhoneEngine phone = new PhoneEngine("NFCToolkit");
            phone.Run("type TextRecTextTextBox Hello tag");
            // Tapping write arms the write; nothing is written until a tag comes near.
            phone.Run("tap writeTextToTagButton");
            // The 16-byte text message does not fit a 10-byte tag, so nothing is written. After
            // untag, the armed write goes to the next tag, whose 16 bytes it fills exactly.
            Assert.DoesNotContain(phone.Run("tag - 10"), l => l.StartsWith("tag written"));
            phone.Run("untag");
            Assert.Equal(new[] { "tag written " + TextTag }, phone.Run("tag - 16"));
        }

        [Fact]
        public void WritePivotWritesEachKindToTheNextTag()
        {
            PhoneEngine phone = new PhoneEngine("NFCToolkit");
            phone.Run("pick MainPagePivot 2");
            // Taps a write button, brings a tag near, takes it away and returns only the tag
            // step's lines, so each write starts with no tag present.
            List<string> Write(string tap)
            {
                phone.Run("tap " + tap);
                List<string> written = phone.Run("tag -");
                phone.Run("untag");
                return written;
            }

            phone.Run("type SPUriTextBox http://example.com");
            // With only a URI typed, the button writes this message; adding a title makes the same
            // button write a longer one.
            Assert.Contains("tag written D1010C55036578616D706C652E636F6D", Write("writeSPToTagButton"));
            phone.Run("type SPTitleTextBox Example");
            Assert.Contains("tag written D10225537091010C55036578616D706C652E636F6D11010A5402656E4578616D706C6551030161637400", Write("writeSPToTagButton"));
            phone.Run("type mailRecAdressTextBox jane@example.com");
            phone.Run("type mailRecSubjectTextBox Hi");
            // No body is typed, so the mail message carries only the address and subject.
            Assert.Contains("tag written D1011C55066A616E65406578616D706C652E636F6D3F7375626A6563743D4869", Write("writeMailToTagButton"));
            phone.Run("type TextRecTextTextBox Hello tag");
            Assert.Contains("tag written " + TextTag, Write("writeTextToTagButton"));

            // Settings pages are written as their picker names them: WiFi is the third.
            Assert.Contains("messagebox Whoops!: please choose a settings page first! -> ok", phone.Run("tap writeSettingsToTagButton"));
            // Writing fails with a message until a page is picked; the bytes then written equal
            // SettingsTag, which the read test shows as Wifi.
            phone.Run("pick SettingsPicker 3");
            Assert.Contains("tag written " + SettingsTag, Write("writeSettingsToTagButton"));

            // A system app must be picked first as well.
            Assert.Contains("messagebox Whoops!: Please choose a system app first! -> ok", phone.Run("tap writeLaunchSysAppToTagButton"));
            phone.Run("pick ListPickerSysApps 1");
            // The messages for entries 1 and 17 differ in a single byte near their end.
            Assert.Contains("tag written D4154377696E646F77732E636F6D3A4C61756E636841707000010C57696E646F777350686F6E65002435423034423737352D333536422D344141302D414146382D363439314646454135363041000C757365723D64656661756C74",
                Write("writeLaunchSysAppToTagButton"));
            // Keyboard settings, the 17th, has its own id.
            phone.Run("pick ListPickerSysApps 17");
            Assert.Contains("tag written D4154377696E646F77732E636F6D3A4C61756E636841707000010C57696E646F777350686F6E65002435423034423737352D333536422D344141302D414146382D363439314646454135363038000C757365723D64656661756C74",
                Write("writeLaunchSysAppToTagButton"));

            // A Store app: searched by name, written when picked.
            phone.Run("type launchAppTitleTextBox finder");
            // The store search is asynchronous, hence the wait before the request and the results
            // are checked.
            phone.Run("tap MPsearchButton");
            phone.Run("wait 1000");
            Assert.Contains("web GET http://www.windowsphone.com/en-US/store/search?q=finder -> 200", phone.Lines);
            Assert.Contains("finder | search the Store | Café Finder | Alarm", Line(phone.Run("show"), "MainPagePivot[2] "));
            // Tapping a search result arms a write of that app, which the next tag receives.
            phone.Run("tap MPSearchResultListBox[0]");
            Assert.Contains("tag written D4154377696E646F77732E636F6D3A4C61756E636841707000010C57696E646F777350686F6E65002435643263356232652D336434332D346135352D396130642D376131643765316230313036000C757365723D64656661756C74",
                phone.Run("tag -"));
        }

        [Fact]
        public void SettingsAreKeptAcrossRestartsAndTheInfoPagesOpenTheirTasks()
        {
            PhoneEngine phone = new PhoneEngine("NFCToolkit");
            // The toggles live on the settings page reached from the app bar.
            phone.Run("appbar settings");
            phone.Run("tap allowLocationToApp");
            phone.Run("tap ScreenIdleDetection");
            phone.Run("tap NavigationAppSwitch");
            // Turning the music switch on gives a message and falls back to the local collection;
            // the lines of both check commands are joined, so the message is found whichever one
            // prints it.
            Assert.Contains("messagebox Sorry :(: MixRadio is only available on Lumia devices. We are continuing with your local music collection. -> ok",
                phone.Run("check MusicAppSwitch on").Concat(phone.Run("check MusicAppSwitch off")));
            phone.Run("restart");
            phone.Run("appbar settings");
            Assert.Equal(new[]
            {
                "  allowLocationToApp RadToggleSwitch \"yes\" checked",
                "  ScreenIdleDetection RadToggleSwitch \"active\" checked",
                "  MusicAppSwitch RadToggleSwitch \"local music collection\" checked",
                "  NavigationAppSwitch RadToggleSwitch \"any navigation app\" checked"
            }, phone.Run("show").Skip(5));

            phone.Run("back");
            phone.Run("appbar about");
            // The about page's first item holds the version text.
            Assert.Contains("0.9.9.4", Line(phone.Run("show"), "items[0] "));
            Assert.Contains("task MarketplaceReviewTask", phone.Run("tap rateThisAppBT"));
            Assert.StartsWith("task EmailComposeTask Subject=Support request:", phone.Run("tap \"e-mail\"").Single());
            phone.Run("back");
            phone.Run("appbar \"about NFC\"");
            Assert.StartsWith("task EmailComposeTask Subject=", phone.Run("tap \"ask a question\"").Single());
            phone.Run("back");
            phone.Run("appbar \"buy NFC tags\"");
            Assert.Equal(new[] { "task WebBrowserTask Uri=http://rapidnfc.com/r/1374" }, phone.Run("tap gotoRapidNFCStore"));
            // The save-for-later button launches a URI that carries the store link as its Url.
            Assert.Equal(new[] { "launch pocket:Add?Url=http://rapidnfc.com/r/1374&source=FromWeb" }, phone.Run("tap saveRapidNFCStoreLinkForLater"));
        }

        [Fact]
        public void TrialLeavesDeepLinksAloneAndDisablesThePivotsOnceOver()
        {
            PhoneEngine phone = new PhoneEngine("NFCToolkit", "nfctoolkit:writetag?type=text&content=Hi&languagecode=en");
            // During the trial, a write link and an add-app link are taken without any message
            // box.
            phone.Run("open nfctoolkit:addmyapp?appname=Tag Game&urischeme=taggame:");
            Assert.DoesNotContain(phone.Lines, l => l.StartsWith("messagebox"));
            // After nine days, a restart gives no trial message; after two more, eleven in all,
            // the restart reports the trial over.
            phone.Run("wait 9d");
            phone.Run("restart");
            Assert.DoesNotContain(phone.Lines, l => l.StartsWith("messagebox"));
            phone.Run("wait 2d");
            Assert.Contains(phone.Run("restart"), l => l.StartsWith("messagebox Trial period is over.: You were already able to test the app for 10 days now."));
            List<string> shown = phone.Run("show");
            // Once the trial is over, the read and extras pivots are disabled and the first pivot
            // is not.
            Assert.EndsWith("disabled", Line(shown, "MainPagePivot[1] "));
            Assert.EndsWith("disabled", Line(shown, "MainPagePivot[4] "));
            Assert.DoesNotContain("disabled", Line(shown, "MainPagePivot[0] "));
        }

        [Fact]
        public void BoughtAppFillsTheWriteFormFromADeepLink()
        {
            PhoneEngine phone = new PhoneEngine("NFCToolkit");
            // The licence is set to paid after the engine starts, before the link is opened.
            StoreLicence.SetPaid();
            List<string> opened = phone.Run("open nfctoolkit:writetag?type=text&content=Hi&languagecode=de");
            Assert.Contains("messagebox received data to write: Please check if all values are correct and hit the 'write text to tag' button -> ok", opened);
            // The link's content and language code fill the text write form.
            Assert.Contains(" | Hi | de | write text to tag\"", Line(phone.Run("show"), "MainPagePivot[2] "));
        }

        [Fact]
        public void ProfileIsWrittenPinnedAndRunFromItsTileOneSettingsPagePerReturn()
        {
            PhoneEngine phone = new PhoneEngine("NFCToolkit");
            phone.Run("pick MainPagePivot 3");
            phone.Run("pick predefinedProfilesListPicker 1");
            phone.Run("tap writeProfileToTagButton");
            // Predefined profile 1 writes this message, and pinning makes a tile whose link passes
            // WiFi-Bluetooth as launch arguments.
            Assert.Contains("tag written D4154777696E646F77732E636F6D3A4C61756E636841707000010C57696E646F777350686F6E6500267B32633333636237642D633937622D343230342D616138622D3165383731323731383531397D000E576946692D426C7565746F6F7468",
                phone.Run("tag -"));
            Assert.Equal(new[] { "tile /MainPage.xaml?ms_nfp_launchargs=WiFi-Bluetooth image=/Images/profiles_Wifi_BT.png" }, phone.Run("tap pinProfileToStartButton"));

            // A new engine started from the tile link runs the first settings page at start-up.
            // The next "away" opens the second, and with no step left the app closes.
            phone = new PhoneEngine("NFCToolkit", "/MainPage.xaml?ms_nfp_launchargs=WiFi-Bluetooth");
            Assert.Contains("launch ms-settings-wifi:", phone.Lines);
            Assert.Contains("launch ms-settings-bluetooth:", phone.Run("away"));
            Assert.True(phone.Closed);

            phone = new PhoneEngine("NFCToolkit");
            phone.Run("appbar settings");
            phone.Run("tap allowLocationToApp");
            // Location is allowed and a position set before the restart; the message prints 13.40
            // as 13.4.
            phone.Run("gps 52.52 13.40");
            phone.Run("restart");
            List<string> located = phone.Run("open /MainPage.xaml?ms_nfp_launchargs=Location-Bluetooth");
            Assert.Contains("messagebox current Location: your current location is:\\n\\n52.52, 13.4\\n\\nopen in maps? -> ok", located);
            Assert.Contains("page /MyMapPage.xaml", located);
        }

        [Fact]
        public void CustomProfileRunsItsStepsOrOpensItsRadioStationAndIsKept()
        {
            PhoneEngine phone = new PhoneEngine("NFCToolkit");
            phone.Run("pick MainPagePivot 3");
            phone.Run("tap addNewProfileButton");
            // A profile without a name is refused.
            Assert.Contains("messagebox please name your profile first. -> OK", phone.Run("tap saveProfileButton"));
            phone.Run("type profileNameTextBox Car");
            // Step picker index 4 is the Bluetooth page, and index 9 runs the extra chosen in the
            // extra picker, here index 4, the car dashboard, as the expected lines show.
            phone.Run("pick step1Picker 4");
            phone.Run("pick step2Picker 9");
            phone.Run("pick extraPicker 4");
            phone.Run("tap saveProfileButton");
            // After a restart, the saved profile is listed with its write, pin and change buttons.
            phone.Run("restart");
            Assert.Contains("| Car | write profile to tag | pin profile to start | change custom profile |", Line(phone.Run("show"), "MainPagePivot[3] "));
            // Each step comes on its own turn: the first on opening, the extra on the next away.
            Assert.Contains("launch ms-settings-bluetooth:", phone.Run("open /MainPage.xaml?ms_nfp_launchargs=Car"));
            Assert.Contains("page /CarDashboard.xaml", phone.Run("away"));
            // Back on the main page the profile has no step left: the app closes.
            phone.Run("back");
            Assert.True(phone.Closed);

            // A profile whose action is a radio station asks with a message box, then launches a
            // station search for it with shuffle on.
            phone.Run("restart");
            phone.Run("pick MainPagePivot 3");
            phone.Run("tap addNewProfileButton");
            phone.Run("type profileNameTextBox Radio");
            phone.Run("pick profileActionPicker 1");
            phone.Run("type stationTextBox Jazz");
            phone.Run("tap saveProfileButton");
            List<string> run = phone.Run("open /MainPage.xaml?ms_nfp_launchargs=Radio");
            Assert.Contains("messagebox \"Jazz\" detected!: to open \"Jazz\" Shuffledly in mix? -> ok", run);
            // Only the fixed parts of the launch URI are checked; the part between the category
            // and the query is left open.
            Assert.Contains(run, l => l.StartsWith("launch nokia-music://search/?category=RadioStation&") && l.Contains("&query=Jazz&page=0&autoshuffle=true&searchoption=avoid"));

            // An action that is an extra opens that extra.
            phone.Run("restart");
            phone.Run("pick MainPagePivot 3");
            phone.Run("tap addNewProfileButton");
            phone.Run("type profileNameTextBox Meet");
            // Action picker index 4 is the appointment dashboard extra, which opens right after
            // its message box within the same open command.
            phone.Run("pick profileActionPicker 4");
            phone.Run("tap saveProfileButton");
            Assert.Equal(new[] { "page /MainPage.xaml?ms_nfp_launchargs=Meet", "messagebox \"appointment dashboard\" detected!: to open \"appointment dashboard\"? -> ok", "page /CheckAppointments.xaml" },
                phone.Run("open /MainPage.xaml?ms_nfp_launchargs=Meet"));
        }

        [Fact]
        public void FiveStepProfileEndingInAnExtraRunsEachStepAgainWhenStartedAgain()
        {
            PhoneEngine phone = new PhoneEngine("NFCToolkit");
            phone.Run("pick MainPagePivot 3");
            phone.Run("tap addNewProfileButton");
            phone.Run("type profileNameTextBox Five");
            // Step pickers 1 to 4 give airplane mode, cellular, WiFi and Bluetooth, and step 5
            // runs the car dashboard extra.
            for (int step = 1; step <= 4; step++) phone.Run("pick step" + step + "Picker " + step);
            phone.Run("pick step5Picker 9");
            phone.Run("pick extraPicker 4");
            phone.Run("tap saveProfileButton");
            // The profile is run twice and each run gives the same five steps, so a new start
            // begins again at the first step.
            for (int run = 0; run < 2; run++)
            {
                List<string> lines = phone.Run("open /MainPage.xaml?ms_nfp_launchargs=Five");
                // Four returns after opening give the remaining four steps; the filter keeps only
                // settings launches and the dashboard page.
                for (int step = 0; step < 4; step++) lines.AddRange(phone.Run("away"));
                Assert.Equal(new[] { "launch ms-settings-airplanemode:", "launch ms-settings-cellular:", "launch ms-settings-wifi:", "launch ms-settings-bluetooth:", "page /CarDashboard.xaml" },
                    lines.Where(l => l.StartsWith("launch ") || l == "page /CarDashboard.xaml"));
            }
        }

        [Fact]
        public void BoughtAppTakesWriteLinksOfEachTypeAndAppsOfOtherDevelopersOnce()
        {
            PhoneEngine phone = new PhoneEngine("NFCToolkit");
            StoreLicence.SetPaid();
            // A smart poster link picks the share website entry in the write pivot.
            phone.Run("open nfctoolkit:writetag?type=smartposter&url=http://example.com&title=Example&languagecode=en");
            Assert.Contains("write | what to write | please choose... | share website | ", Line(phone.Run("show"), "MainPagePivot[2] "));
            phone.Run("open nfctoolkit:writetag?type=mail&mailaddress=jane@example.com&mailsubject=Hi&mailbody=See you");
            Assert.Contains("| jane@example.com | Hi | See you | write mail to tag |", Line(phone.Run("show"), "MainPagePivot[2] "));
            Assert.Contains("messagebox received data to write: Please check if all values are correct and hit the 'write settings page to tag' button -> ok",
                phone.Run("open nfctoolkit:writetag?type=settings&page=Bluetooth"));
            // A settings link preselects the page, so the write button arms it at once and the
            // next tag receives the Bluetooth settings message.
            Assert.Contains("tag written D1011755006D732D73657474696E67732D626C7565746F6F74683A", phone.Run("tap writeSettingsToTagButton").Concat(phone.Run("tag -")));
            phone.Run("untag");

            // Adding another developer's app asks first; after the restart the same name is
            // refused as already listed, so the list is stored.
            Assert.Contains("messagebox Do you want to add \\n\\n \"Tag Game\" \\n\\nto the list of launchable apps in your custom profile? -> ok",
                phone.Run("open nfctoolkit:addmyapp?appname=Tag Game&urischeme=taggame:"));
            Assert.Contains("page /MainPage.xaml", phone.Run("open nfctoolkit:home"));
            phone.Run("restart");
            // The paid licence is set again after the restart.
            StoreLicence.SetPaid();
            Assert.Contains("messagebox Whoops!: \"Tag Game\" is already in your list of launchable apps -> ok", phone.Run("open nfctoolkit:addmyapp?appname=Tag Game&urischeme=taggame:"));
            phone.Run("pick MainPagePivot 3");
            phone.Run("tap addNewProfileButton");
            // The added app is entry 7 of a new profile's app picker.
            Assert.Contains("  appPicker[7] \"Tag Game\"", phone.Run("show"));
        }

        [Fact]
        public void ExtrasOpenFromTheirTagsAndDirectlyAfterARestartAndAFeatureIsSuggested()
        {
            PhoneEngine phone = new PhoneEngine("NFCToolkit");
            // Arguments starting NFCT:SL: give a shopping list split at commas, after a message
            // box answered yes; TL and AppointmentChecker fill the to-do list and the calendar
            // filter.
            Assert.Contains("messagebox shopping list detected!: open shopping list? -> yes", phone.Run("open /MainPage.xaml?ms_nfp_launchargs=NFCT:SL:milk,bread"));
            // Skipping the first four shown lines leaves the two list items in their given order.
            Assert.Equal(new[] { "  ShoppingListBox[0] \"milk\"", "  ShoppingListBox[1] \"bread\"" }, phone.Run("show").Skip(4));
            phone.Run("open /MainPage.xaml?ms_nfp_launchargs=NFCT:TL:call Ann");
            Assert.Contains("  ToDoListBox[0] \"call Ann\"", phone.Run("show"));
            phone.Run("open /MainPage.xaml?ms_nfp_launchargs=NFCT:AppointmentChecker:work");
            Assert.Contains("  CalenderFilterTextBlock TextBlock \"calendar: work\"", phone.Run("show"));
            // car_dashboard opens the dashboard page directly.
            Assert.Contains("page /CarDashboard.xaml", phone.Run("open /MainPage.xaml?ms_nfp_launchargs=car_dashboard"));

            phone.Run("restart");
            phone.Run("pick MainPagePivot 4");
            phone.Run("pick extrasListPicker 5");
            Assert.Equal(new[] { "page /MixPlayShare.xaml" }, phone.Run("tap openMixPlaySharePage"));
            phone.Run("back");
            phone.Run("pick extrasListPicker 6");
            // With open directly checked, picking entry 6 after a restart opens the car dashboard
            // itself.
            phone.Run("check openCarDashboardPageDirectlyCheckBox on");
            phone.Run("restart");
            phone.Run("pick MainPagePivot 4");
            Assert.Equal(new[] { "page /CarDashboard.xaml" }, phone.Run("pick extrasListPicker 6"));
            // After a little over a second, the clock text holds a time as hours, minutes and
            // seconds.
            phone.Run("wait 1100");
            Assert.Matches("^  TimeTextBlock TextBlock \"\\d+:\\d\\d:\\d\\d\"$", Line(phone.Run("show"), "TimeTextBlock "));

            phone.Run("back");
            phone.Run("pick extrasListPicker 7");
            phone.Run("type SuggestionTitleTextBox Read tags in the car");
            phone.Run("type SuggestionTextTextBox Start from a tag on the dashboard.");
            phone.Run("tap suggestButton");
            // The suggestion is posted, and the answer shows its title, an idea number and a vote
            // count.
            phone.Run("wait 2000");
            Assert.Contains("web POST https://elvarex.uservoice.com/api/v1/forums/236060/suggestions.json -> 200", phone.Lines);
            Assert.Matches("^  AnswerTextBlock TextBlock \"thank you! \"Read tags in the car\" is idea #\\d+ with 1 vote\\(s\\).\"$", Line(phone.Run("show"), "AnswerTextBlock "));
        }

        [Fact]
        public void WithoutMixRadioInTheCountryTheExtrasLeaveMixOutAndKeepTheirActions()
        {
            // Handset.Region is static, so it is restored in finally whatever the outcome.
            Handset.Region = "ja-JP";
            try
            {
                PhoneEngine phone = new PhoneEngine("NFCToolkit");
                phone.Run("pick MainPagePivot 4");
                // In this region the extras list has no music entry, so later entries move up:
                // index 5 is the car dashboard and index 6 the feature suggestion.
                Assert.Contains("| appointment dashboard | car dashboard | suggest new feature", Line(phone.Run("show"), "MainPagePivot[4] "));
                phone.Run("pick extrasListPicker 5");
                Assert.Contains("| car dashboard | suggest new feature | open directly", Line(phone.Run("show"), "MainPagePivot[4] "));
                Assert.Contains(phone.Run("pick extrasListPicker 6"), l => l.StartsWith("messagebox We want your feedback!"));
            }
            finally
            {
                Handset.Region = "en-US";
            }
        }

        [Fact]
        public void ProfileNavigatesToASavedAddressOrAlongSeveral()
        {
            PhoneEngine phone = new PhoneEngine("NFCToolkit");
            phone.Run("pick MainPagePivot 3");
            phone.Run("tap addNewProfileButton");
            phone.Run("type profileNameTextBox Drive");
            // Step 1 index 3 is WiFi and step 2 index 10 is navigation; app picker index 5 sets
            // the navigation app.
            phone.Run("pick step1Picker 3");
            phone.Run("pick step2Picker 10");
            phone.Run("pick appPicker 5");
            // The first address uses decimal commas, "52,52" and "13,40", which the guidance URI
            // later shows as 52.52 and 13.40.
            foreach (string[] address in new[] { new[] { "Home", "Main Street 1", "52,52", "13,40" }, new[] { "Work", "Dock Road 5", "53.55", "9.99" } })
            {
                phone.Run("type addressNameTextBox " + address[0]);
                phone.Run("type addressTextBox " + address[1]);
                phone.Run("type latitudeTextBox " + address[2]);
                phone.Run("type longitudeTextBox " + address[3]);
                phone.Run("tap addAddressButton");
            }
            phone.Run("tap saveProfileButton");
            Assert.Contains("launch ms-settings-wifi:", phone.Run("open /MainPage.xaml?ms_nfp_launchargs=Drive"));
            phone.Run("away");
            Assert.Contains("  chooseAdressesListBox[1] \"Work\"", phone.Run("show"));
            // One chosen address is refused; the second tap launches a route with the first tapped
            // address as destination, followed by the second.
            Assert.Contains("messagebox you have to choose at least 2 addresses.  -> OK", phone.Run("tap chooseAdressesListBox[1]"));
            Assert.Contains("launch ms-drive-to:?destination.name=Dock Road 5 to:Main Street 1", phone.Run("tap chooseAdressesListBox[0]"));
            // The dial button launches guidance to Home's coordinates with dots, and the app
            // closes after it.
            Assert.Contains("launch guidance-drive://v2.0/navigate/destination/?latlon=52.52,13.40&title=Home", phone.Run("tap dialNavigationButton"));
            Assert.True(phone.Closed);
        }
    }
}
