/*
 * Builds NDEF records from the page's input controls and passes each one to PublishRecord. The
 * record kinds are plain text, a URI or smart poster, mailto, settings-page shortcuts, app-launch
 * records and profile launch records. Store search downloads a results page with WebClient and
 * scrapes its rows with HtmlAgilityPack into the results collection; picking a row writes a launch
 * record for that app. Selection handlers copy picker choices into page fields, and
 * ProfileNameSelected is the one that the profile write and pin handlers test. A profile is just a
 * name string carried as launch arguments or as the ms_nfp_launchargs query value, which
 * LaunchpredefinedFunctions maps back to a launcher method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using NdefLibrary.Ndef;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using System.Collections.ObjectModel;
using Microsoft.Phone.Tasks;
using Windows.Phone.Speech.Synthesis;
using System.IO.IsolatedStorage;
using System.Device.Location;
using System.Net.NetworkInformation;

namespace NFCToolkit
{
    public partial class MainPage : PhoneApplicationPage
    {
        private void writeTextToTagButton_Click(object sender, RoutedEventArgs e)
        {
            // Create our NFC message that we would like to send
            try
            {
                // Create NDEF message with a single NDEF record of type Text 
                NdefTextRecord record = new NdefTextRecord
                {
                    TypeNameFormat = NdefRecord.TypeNameFormatType.NfcRtd,
                    Type = NdefTextRecord.TextType,
                    TextEncoding = NdefTextRecord.TextEncodingType.Utf8,
                    Text = TextRecTextTextBox.Text,
                    LanguageCode = TextRecLangTextBox.Text
                };
                PublishRecord(record, true);
            }
            catch (NdefException ex)
            {
                // Something went really wrong. 
                Telerik.Windows.Controls.RadMessageBox.ShowAsync("Sorry, something went wrong.", Telerik.Windows.Controls.MessageBoxButtons.OK, ex.Message);
            }
        }

        private void writeSPToTagButton_Click(object sender, RoutedEventArgs e)
        {
            // Every step runs inside the try, so an NdefException from either branch ends in the
            // same message box instead of writing a partial record.
            try
            {
                // An empty title selects the plain URI record. Any title text, even a single
                // space, selects the smart poster branch, because the check compares against
                // string.Empty and does not trim the text.
                if (SPTitleTextBox.Text == string.Empty)
                {
                    NdefUriRecord record = new NdefUriRecord
                    {
                        Uri = SPUriTextBox.Text
                    };
                    PublishRecord(record, true);
                }
                else
                {
                    // The smart poster carries the same URI as the plain record but adds an action
                    // of DoAction. The title added below is a nested text record that takes its
                    // language code from SPTitleLangTextBox.
                    NdefSpRecord record = new NdefSpRecord
                    {
                        Uri = SPUriTextBox.Text,
                        NfcAction = NdefSpActRecord.NfcActionType.DoAction,
                    };
                    record.AddTitle(new NdefTextRecord
                    {
                        Text = SPTitleTextBox.Text,
                        LanguageCode = SPTitleLangTextBox.Text
                    });
                    PublishRecord(record, true);
                }
            }
            catch (NdefException ex)
            {
                // Something really went wrong. 
                Telerik.Windows.Controls.RadMessageBox.ShowAsync(ex.Message, "Sorry, something went wrong.");
            }
        }

        private void writeMailToTagButton_Click(object sender, RoutedEventArgs e)
        {
            // The three fields are read before the try block. Only the construction and publishing
            // of the record below are covered by the NdefException handler.
            var address = mailRecAdressTextBox.Text;
            var subject = mailRecSubjectTextBox.Text;
            var body = mailRecBodyTextBox.Text;
            try
            {
                NdefMailtoRecord record = new NdefMailtoRecord
                {
                    Address = address,
                    Subject = subject,
                    Body = body
                };

                PublishRecord(record, true);
            }
            catch (NdefException ex)
            {
                // Something really went wrong. 
                Telerik.Windows.Controls.RadMessageBox.ShowAsync(ex.Message, "Sorry, something went wrong.");
            }
        }

        private void SettingsPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This stores only the SettingsName of the chosen item. writeSettingsToTagButton_Click
            // ignores the field and decides from SettingsPicker.SelectedIndex instead.
            settingsPage = ((ListPickerItems)SettingsPicker.SelectedItem).SettingsName;
        }

        private void writeSettingsToTagButton_Click(object sender, RoutedEventArgs e)
        {
            // Index 0 is the prompt entry. It shows a hint, and because no later check matches 0,
            // nothing is written. Indexes 1 to 6 each map to one NfcSettingsApp value. For
            // example, index 4 writes a Bluetooth settings record. Any other index, including -1
            // when nothing is selected, falls through every check and publishes nothing.
            if (SettingsPicker.SelectedIndex == 0)
            {
                Telerik.Windows.Controls.RadMessageBox.ShowAsync("please choose a settings page first!", "Whoops!");
            }
            if (SettingsPicker.SelectedIndex == 1)
            {
                NdefWpSettingsRecord record = new NdefWpSettingsRecord
                {
                    SettingsApp = NdefWpSettingsRecord.NfcSettingsApp.Airplanemode
                };
                PublishRecord(record, true);
            }
            if (SettingsPicker.SelectedIndex == 2)
            {
                NdefWpSettingsRecord record = new NdefWpSettingsRecord
                {
                    SettingsApp = NdefWpSettingsRecord.NfcSettingsApp.Cellular
                };
                PublishRecord(record, true);
            }
            if (SettingsPicker.SelectedIndex == 3)
            {
                NdefWpSettingsRecord record = new NdefWpSettingsRecord
                {
                    SettingsApp = NdefWpSettingsRecord.NfcSettingsApp.Wireless
                };
                PublishRecord(record, true);
            }
            if (SettingsPicker.SelectedIndex == 4)
            {
                NdefWpSettingsRecord record = new NdefWpSettingsRecord
                {
                    SettingsApp = NdefWpSettingsRecord.NfcSettingsApp.Bluetooth
                };
                PublishRecord(record, true);
            }
            if (SettingsPicker.SelectedIndex == 5)
            {
                NdefWpSettingsRecord record = new NdefWpSettingsRecord
                {
                    SettingsApp = NdefWpSettingsRecord.NfcSettingsApp.Location
                };
                PublishRecord(record, true);
            }
            if (SettingsPicker.SelectedIndex == 6)
            {
                NdefWpSettingsRecord record = new NdefWpSettingsRecord
                {
                    SettingsApp = NdefWpSettingsRecord.NfcSettingsApp.Profile
                };
                PublishRecord(record, true);
            }
        }

        private void MPsearchButton_Click(object sender, RoutedEventArgs e)
        {
            FindAppinStore();    
        }

        public void FindAppinStore()
        {
            // The progress indicator is shown first and then hidden by
            // MyMPSearch_DownloadStringCompleted, either after a result row is added or in its
            // catch block. The list's source, its selection and the shared results collection are
            // reset before the new request, so hits from an earlier search do not stay on screen.
            ShowProgressIndicator();
            MPSearchResultListBox.ItemsSource = null;
            MPSearchResultListBox.SelectedItem = null;
            results.Clear();
            
            
            var sLocCulture = System.Globalization.CultureInfo.CurrentCulture.Name;
            // The URL is built from the current culture name, such as en-US, and the raw text of
            // launchAppTitleTextBox.
            string url = string.Format("http://www.windowsphone.com/{0}/store/search?q={1}", sLocCulture, launchAppTitleTextBox.Text);

            WebClient webClient = new WebClient();
            webClient.Headers[HttpRequestHeader.IfModifiedSince] = DateTime.Now.ToString();
            // The completion handler is attached before DownloadStringAsync starts. This ensures
            // the callback cannot be missed. MyMPSearch_DownloadStringCompleted then receives the
            // page text in e.Result.
            webClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(MyMPSearch_DownloadStringCompleted);
            webClient.DownloadStringAsync(new Uri(url));
        }

        void MyMPSearch_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                HtmlDocument htmlDoc = new HtmlDocument();
                // If the download failed, reading e.Result throws, so a network error goes
                // straight to the catch block below.
                htmlDoc.LoadHtml(e.Result);

                string AppID = "";
                string AppName = "";
                string AppLogo = "";

                // The XPath picks every anchor inside a "medium" cell of rows in the table whose
                // class is appList. Each anchor found becomes one MarketplacSearchResults entry.
                var nodes = htmlDoc.DocumentNode.SelectNodes("//table[@class='appList']/tbody/tr/td[@class='medium']/a");

                foreach (HtmlNode node in nodes)
                {
                    // This takes a fixed slice of the data-ov attribute: 36 characters starting at
                    // offset 5. The slice becomes the AppID that
                    // MPSearchResultListBox_SelectionChanged later passes to AddPlatformAppId.
                    AppID = node.Attributes["data-ov"].Value.Substring(5, 36);

                    Match Logomatch = Regex.Match(node.OuterHtml, "src");
                    // The offset of 5 skips the three letters of src plus the equals sign and
                    // opening quote. The logo string is then a fixed 92 characters from that
                    // point. Markup that is shorter than that makes Substring throw, which is
                    // handled by the catch block.
                    AppLogo = node.OuterHtml.Substring(Logomatch.Index + 5, 92);

                    Match titlematch = Regex.Match(node.InnerHtml, "alt=");
                    // Drops the alt=" prefix so the text starts at the app name; the name then
                    // runs up to the first "> that follows, its character references decoded.
                    string result = Regex.Replace(node.InnerHtml.Substring(titlematch.Index), "alt=\"", string.Empty);
                    Match otherthings = Regex.Match(result, "\">");
                    // Remove cuts the string at the first quote-and-bracket pair. For example, an
                    // alt value of Foo &amp; Bar followed by "> becomes Foo &amp; Bar, and
                    // DeEntitize then turns it into Foo & Bar. If no such pair exists, the match
                    // index is -1 and Remove throws, which is handled by the catch block.
                    AppName = HtmlEntity.DeEntitize(result.Remove(otherthings.Index));

                    results.Add(new MarketplacSearchResults
                    {
                        AppID = AppID,
                        AppName = AppName,
                        AppLogo = AppLogo
                    });

                    // These two lines run inside the loop. The list is bound to results, and the
                    // indicator is hidden after each row is added, not once after the loop.
                    MPSearchResultListBox.ItemsSource = results;
                    HideProgressIndicator();
                };
            }
            catch
            {
                // Any failure lands here, whether it is a download error, a missing node or
                // attribute, or a substring out of range. The user gets the connection hint and
                // the indicator is hidden. Rows added before the failure stay in results.
                Telerik.Windows.Controls.RadMessageBox.ShowAsync("please make sure you have an active internet connection and try to search again.", "sorry, something went wrong", Telerik.Windows.Controls.MessageBoxButtons.OK);
                HideProgressIndicator();
            }
        }
        private void MPSearchResultListBox_SelectionChanged(object sender, SelectionChangedEventArgs e) 
        {
            // Clearing the selection, as FindAppinStore does, also raises this event. The null
            // check stops that from writing a record. Any real selection writes a launch record at
            // once, with no confirmation step.
            if (MPSearchResultListBox.SelectedItem != null)
            {
                var appid = ((MarketplacSearchResults)MPSearchResultListBox.SelectedItem).AppID;
                var platformId = "WindowsPhone";

                // to add our launch-third-party record
                try
                {
                    var record = new NdefLaunchAppRecord { Arguments = "user=default" };
                    // The store AppID scraped from the results page is registered under the
                    // WindowsPhone platform. The record carries the fixed arguments user=default.
                    record.AddPlatformAppId(platformId, appid);
                    PublishRecord(record, true);
                }
                catch (NdefException ex)
                {
                    // Something really went wrong. 
                    Telerik.Windows.Controls.RadMessageBox.ShowAsync(ex.Message, "Sorry, something went wrong.");
                }
            }
        }

        private void ListPickerSysApps_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This stores only the SysAppName of the chosen item. The write button decides which
            // id to use from ListPickerSysApps.SelectedIndex.
            sysAppNameSelected = ((ListPickerItems)ListPickerSysApps.SelectedItem).SysAppName;
        }

        private void writeLaunchSysAppToTagButton_Click(object sender, RoutedEventArgs e)
        {
            //send request to launch system apps by using Product ID
            var platformId = "WindowsPhone";
            // Index 0 is the prompt entry, and its early return is the only way this method leaves
            // without publishing. Each later index assigns one fixed id to the LaunchSysAppId
            // field, which the record built after the chain reads.
            if (ListPickerSysApps.SelectedIndex == 0)
            {
                Telerik.Windows.Controls.RadMessageBox.ShowAsync("Please choose a system app first!", "Whoops!");
                return;
            }
            else if (ListPickerSysApps.SelectedIndex == 1)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA560A"; // calc
            }
            else if (ListPickerSysApps.SelectedIndex == 2)
            {
                LaunchSysAppId = "25BB0297-A723-479c-BDC8-9274FC6C6470"; //camera 
            }
            else if (ListPickerSysApps.SelectedIndex == 3)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA560B"; // map
            }
            else if (ListPickerSysApps.SelectedIndex == 4)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5682"; // music
            }
            else if (ListPickerSysApps.SelectedIndex == 5)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5603"; // search
            }
            else if (ListPickerSysApps.SelectedIndex == 6)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5612"; // photo hub
            }
            else if (ListPickerSysApps.SelectedIndex == 7)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5611"; // video hub
            }
            else if (ListPickerSysApps.SelectedIndex == 8)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5631"; // Store
            }
            else if (ListPickerSysApps.SelectedIndex == 9)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5646"; // Weather
            }
            else if (ListPickerSysApps.SelectedIndex == 10)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5606"; // Amazon
            }
            else if (ListPickerSysApps.SelectedIndex == 11)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5801"; // Facebook
            }
            else if (ListPickerSysApps.SelectedIndex == 12)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5625"; // Scores
            }
            else if (ListPickerSysApps.SelectedIndex == 13)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5634"; // Notify
            }
            else if (ListPickerSysApps.SelectedIndex == 14)
            {
                LaunchSysAppId = "E05410F1-753B-47BC-B101-226E5802B9E1"; // Maps + Navi.
            }
            else if (ListPickerSysApps.SelectedIndex == 15)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5660"; // Local Scout 
            }
            else if (ListPickerSysApps.SelectedIndex == 16)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAf8-6491FFEA5629"; // internet sharing
            }
            else if (ListPickerSysApps.SelectedIndex == 17)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5608"; // keyboard settings
            }
            else if (ListPickerSysApps.SelectedIndex == 18)
            {
                LaunchSysAppId = "5b04b775-356b-4aa0-aaf8-6491ffea5802"; // kid's corner settings
            }
            else if (ListPickerSysApps.SelectedIndex == 19)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA560C"; // language + region settings
            }
            else if (ListPickerSysApps.SelectedIndex == 20)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5661"; // Pandora Radio 
            }
            else if (ListPickerSysApps.SelectedIndex == 21)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5610"; // Maps 
            }
            else if (ListPickerSysApps.SelectedIndex == 22)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5630"; // one Note
            }
            else if (ListPickerSysApps.SelectedIndex == 23)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA561E"; // phone
            }
            else if (ListPickerSysApps.SelectedIndex == 24)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA561B"; // pics
            }
            else if (ListPickerSysApps.SelectedIndex == 25)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5615"; // Skype
            }
            else if (ListPickerSysApps.SelectedIndex == 26)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5611"; // video
            }
            else if (ListPickerSysApps.SelectedIndex == 27)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5605"; // wallet
            }
            else if (ListPickerSysApps.SelectedIndex == 28)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5632"; // YP
            }
            else if (ListPickerSysApps.SelectedIndex == 29)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA562D"; // Divx
            }
            else if (ListPickerSysApps.SelectedIndex == 30)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA562C"; // ebay
            }
            else if (ListPickerSysApps.SelectedIndex == 31)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5602"; // translate
            }
            else if (ListPickerSysApps.SelectedIndex == 32)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5633"; // hacker
            }
            else if (ListPickerSysApps.SelectedIndex == 33)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA560E"; // search 
            }
            else if (ListPickerSysApps.SelectedIndex == 34)
            {
                LaunchSysAppId = "5B04B775-356B-4AA0-AAF8-6491FFEA5683"; // wikipedia browser 
            }
        
            //add record with platformId and appId
           
            var record = new NdefLaunchAppRecord { Arguments = "user=default" };
            // The id is read from the field, not from a local variable. Whatever value the chain
            // above last assigned to LaunchSysAppId is the one that gets registered for the
            // WindowsPhone platform.
            record.AddPlatformAppId(platformId, LaunchSysAppId);
            PublishRecord(record, true);
        }

        private async void noteForProfilesHintButton_Click(object sender, RoutedEventArgs e)
        {
            // The handler awaits the dialog only to show the profile explanation. No code runs
            // after the user closes it.
            await Telerik.Windows.Controls.RadMessageBox.ShowAsync("Windows Phone has a very high security level when it comes to system settings. We asked Microsoft to allow us to ask you, the user, for allowance to change these settings. Sadly Microsoft did not allow us to create the user experience we wanted." + Environment.NewLine + "We were struggling a very long time with ourselfs if we should include profiles, and decided to give it a go. Profiles are now working in the following way:" + Environment.NewLine + Environment.NewLine + "- first you choose the predefined profile or create your own" + Environment.NewLine + Environment.NewLine + "- we will create a record and save it to your tag" + Environment.NewLine + Environment.NewLine + "When you tap your device on the record, the app will open and go to every settings page(s) specified in your profile. This way, you have at least the way to open all desired pages automatically." + Environment.NewLine + "The app will be closed after finishing a profile.", "important note for profiles", Telerik.Windows.Controls.MessageBoxButtons.OK);
        }

        private void predefinedProfilesListPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ProfileNameSelected is the value that writeProfileToTagButton_Click and
            // pinProfileToStartButton_Click compare against the fixed profile names.
            ProfileNameSelected = ((ListPickerItems)predefinedProfilesListPicker.SelectedItem).profileName;
        }

        private void addNewProfileButton_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/customProfileAssistant.xaml", UriKind.Relative));
        }

        /// <summary>
        /// This is a plain getter and setter over the profilesList field and raises no change
        /// notification. Assigning a new collection does not update the picker by itself, so
        /// InitializeProfilesList sets ItemsSource explicitly.
        /// </summary>
        public ObservableCollection<ListPickerItems> ProfilesList
        {
            get { return profilesList; }
            set
            {
                profilesList = value;
            }
        }

        void InitializeProfilesList()
        {
            ProfilesList = new ObservableCollection<ListPickerItems>();
            // The first entry is the placeholder text that writeProfileToTagButton_Click checks
            // for. Its exact spelling must match that check.
            ProfilesList.Add(new ListPickerItems { profileName = "please choose..." });
            ProfilesList.Add(new ListPickerItems { profileName = "WiFi-Bluetooth" });
            ProfilesList.Add(new ListPickerItems { profileName = "WiFi-Bluetooth-Cellular" });
            ProfilesList.Add(new ListPickerItems { profileName = "Bluetooth-Cellular" });
            ProfilesList.Add(new ListPickerItems { profileName = "WiFi-Cellular" });
            ProfilesList.Add(new ListPickerItems { profileName = "Location-Bluetooth" });
            ProfilesList.Add(new ListPickerItems { profileName = "Flight mode-Wifi" });
            // At most one custom profile is listed, and only when App.custProfileName is set.
            // Because the property returns the profilesList field, adding to the field here adds
            // to the same collection that was just built.
            if (App.custProfileName != null)
            {
                profilesList.Add(new ListPickerItems { profileName = App.custProfileName });
            }
            this.predefinedProfilesListPicker.ItemsSource = ProfilesList;
        }

        private void writeProfileToTagButton_Click(object sender, RoutedEventArgs e)
        {
            // A selection of the placeholder entry stops here with a hint. Any other name,
            // predefined or custom, is written unchanged as the launch arguments.
            if (ProfileNameSelected == "please choose...")
            {
                Telerik.Windows.Controls.RadMessageBox.ShowAsync("Please choose a profile to write on your tag first!", "Whoops!");
                return;
            }
            else
            {
                string platformid = "WindowsPhone";
                string appid = "{2c33cb7d-c97b-4204-aa8b-1e8712718519}"; // nfct ID
                // The record launches the app id given below and passes the profile name as its
                // arguments. LaunchpredefinedFunctions compares those same names when the app
                // starts from the ms_nfp_launchargs value.
                var record = new NdefLaunchAppRecord { Arguments = ProfileNameSelected };
                record.AddPlatformAppId(platformid, appid);
                PublishRecord(record, true);
                }
        }

        private void pinProfileToStartButton_Click(object sender, RoutedEventArgs e)
        {
            // The tile URI uses the same ms_nfp_launchargs key that LaunchpredefinedFunctions
            // reads. A tile tap therefore runs the same profile code as a tag tap. The name in the
            // URI comes from the picker's selected item, and the branch below is chosen by
            // ProfileNameSelected, which the selection handler keeps equal to it.
            var tileUri = new Uri(string.Format("/MainPage.xaml?ms_nfp_launchargs={0}", ((ListPickerItems)(predefinedProfilesListPicker.SelectedItem)).profileName), UriKind.Relative);
            
            // Each predefined name gets its own background image. The custom profile shares one
            // image, and a name that matches none of the branches creates no tile. Every tile uses
            // the same back text, which asks for a smaller tile size.
            if (ProfileNameSelected == "WiFi-Bluetooth")
            {
                var flipTileData = new Telerik.Windows.Controls.RadFlipTileData
                {
                    BackgroundImage = new Uri("/Images/profiles_Wifi_BT.png", UriKind.RelativeOrAbsolute),
                    WideBackContent = "Currently only middle and small tiles are supported. Please resize."
                   
                };
                Telerik.Windows.Controls.LiveTileHelper.CreateOrUpdateTile(flipTileData, tileUri, true);
            }
            else if (ProfileNameSelected == "WiFi-Bluetooth-Cellular")
            {
                var flipTileData = new Telerik.Windows.Controls.RadFlipTileData
                {
                    BackgroundImage = new Uri("/Images/profiles_Wifi_BT_Cellular.png", UriKind.RelativeOrAbsolute),
                    WideBackContent = "Currently only middle and small tiles are supported. Please resize."
                };
                Telerik.Windows.Controls.LiveTileHelper.CreateOrUpdateTile(flipTileData, tileUri, true);
            }
            else if (ProfileNameSelected == "Bluetooth-Cellular")
            {
                var flipTileData = new Telerik.Windows.Controls.RadFlipTileData
                {
                    BackgroundImage = new Uri("/Images/profiles_BT_Cellular.png", UriKind.RelativeOrAbsolute),
                    WideBackContent = "Currently only middle and small tiles are supported. Please resize."
                };
                Telerik.Windows.Controls.LiveTileHelper.CreateOrUpdateTile(flipTileData, tileUri, true);
            }
            else if (ProfileNameSelected == "WiFi-Cellular")
            {
                var flipTileData = new Telerik.Windows.Controls.RadFlipTileData
                {
                    BackgroundImage = new Uri("/Images/profiles_Wifi_Cellular.png", UriKind.RelativeOrAbsolute),
                    WideBackContent = "Currently only middle and small tiles are supported. Please resize."
                };
                Telerik.Windows.Controls.LiveTileHelper.CreateOrUpdateTile(flipTileData, tileUri, true);
            }
            else if (ProfileNameSelected == "Location-Bluetooth")
            {
                var flipTileData = new Telerik.Windows.Controls.RadFlipTileData
                {
                    BackgroundImage = new Uri("/Images/profiles_location_BT.png", UriKind.RelativeOrAbsolute),
                    WideBackContent = "Currently only middle and small tiles are supported. Please resize."
                };
                Telerik.Windows.Controls.LiveTileHelper.CreateOrUpdateTile(flipTileData, tileUri, true);
            }
            else if (ProfileNameSelected == "Flight mode-Wifi")
            {
                var flipTileData = new Telerik.Windows.Controls.RadFlipTileData
                {
                    BackgroundImage = new Uri("/Images/profiles_filght_Wifi.png", UriKind.RelativeOrAbsolute),
                    WideBackContent = "Currently only middle and small tiles are supported. Please resize."
                };
                Telerik.Windows.Controls.LiveTileHelper.CreateOrUpdateTile(flipTileData, tileUri, true);
            }
            else if (ProfileNameSelected == App.custProfileName)
            {
                var flipTileData = new Telerik.Windows.Controls.RadFlipTileData
                {
                    BackgroundImage = new Uri("/Images/profiles_custom.png", UriKind.RelativeOrAbsolute),
                    WideBackContent = "Currently only middle and small tiles are supported. Please resize."
                };
                Telerik.Windows.Controls.LiveTileHelper.CreateOrUpdateTile(flipTileData, tileUri, true);
            }
        }

        private void LaunchpredefinedFunctions()
        {
            // This does nothing unless the page was opened with an ms_nfp_launchargs query value.
            if (NavigationContext.QueryString.ContainsKey("ms_nfp_launchargs"))
            {
                        // Exact name matches are tested before the substring tests, so order
                        // decides ties. For example, a custom profile whose name contains NFCT:SL
                        // runs launchCustomProfile, not launchShoppingList. Among the substring
                        // tests the first match also wins, so a value containing both NFCT:SL and
                        // NFCT:TL opens the shopping list.
                        if (NavigationContext.QueryString["ms_nfp_launchargs"] == "WiFi-Bluetooth")
                        {
                            LaunchWifiBT();
                        }
                        else if (NavigationContext.QueryString["ms_nfp_launchargs"] == "WiFi-Bluetooth-Cellular")
                        {
                            LaunchWifiBTCell();
                        }
                        else if (NavigationContext.QueryString["ms_nfp_launchargs"] == "Bluetooth-Cellular")
                        {
                            LaunchBTCell();
                        }
                        else if (NavigationContext.QueryString["ms_nfp_launchargs"] == "WiFi-Cellular")
                        {
                            LaunchWifiCell();
                        }
                        else if (NavigationContext.QueryString["ms_nfp_launchargs"] == "Location-Bluetooth")
                        {
                            launchLocBT();
                        }
                        else if (NavigationContext.QueryString["ms_nfp_launchargs"] == "Flight mode-Wifi")
                        {
                            launchAirplaneWifi();
                        }
                        else if (NavigationContext.QueryString["ms_nfp_launchargs"] == App.custProfileName)
                        {
                            launchCustomProfile();
                        }
                        else if (NavigationContext.QueryString["ms_nfp_launchargs"].Contains("NFCT:SL"))
                        {
                            launchShoppingList();
                        }
                        else if (NavigationContext.QueryString["ms_nfp_launchargs"].Contains("NFCT:TL"))
                        {
                            launchTodoList();
                        }
                        else if (NavigationContext.QueryString["ms_nfp_launchargs"].Contains("NFCT:AppointmentChecker"))
                        {
                            launchAppointmentChecker();
                        }
                        else if (NavigationContext.QueryString["ms_nfp_launchargs"].Contains("car_dashboard"))
                        {
                            lauchCarDashBoard();
                        }
            }
             
        }
    }
}
