/*
 * Fills in the tag-writing form from a launch query string, shows a toast when an NFC tag or
 * device comes or goes, and offers setters that put read results on screen. WriteTagFromUriScheme
 * reads the 'type' query key and its companion keys, selects the pivot page and form entry, fills
 * the text boxes and then waits for the user to confirm with a dialog; it never writes a tag
 * itself. Every setter queues its work on the page Dispatcher, so it can be called from any
 * thread, and the work runs later on the UI thread. One setter per record kind also switches which
 * of the nine result grids is visible. The other setters for that kind only fill text, so they
 * depend on that switching setter for their grid to show.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Telerik.Windows.Controls;
using Windows.ApplicationModel.Store;
using Windows.Networking.Proximity;
using Windows.Storage;
using Windows.System;
using Windows.Storage.Streams;
using NdefLibrary.Ndef;
using NFCToolkit.Resources;
using System.ServiceModel;
using Microsoft.Phone.Tasks;
using HtmlAgilityPack;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Info;
using System.Device.Location;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using NFCToolkit;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace NFCToolkit
{
    public partial class MainPage : PhoneApplicationPage
    {

        #region write tag from NFCWriter app

        //NFC Writer App code
        private async void WriteTagFromUriScheme()
        {
            // NavigationContext.QueryString is a string dictionary, so its indexer throws when a
            // key is absent. A launch URI that lacks any key a case reads therefore ends in the
            // catch below, and any boxes filled before that key stay filled.
            try
            {
                // Matching on type is exact and case-sensitive. A type not listed here, such as
                // "Text", changes nothing and shows no dialog.
                switch (NavigationContext.QueryString["type"])
                {
                    case "smartposter":
                        // Pivot index 2 is the page on which ProximityDeviceArrived reports
                        // "trying to write", so every case first switches to the write page before
                        // filling its form.
                        MainPagePivot.SelectedIndex = 2;
                        // The DataTypePicker index picks which input form is active. Each case
                        // sets it before filling that form's boxes, and the index must match the
                        // picker's item order.
                        DataTypePicker.SelectedIndex = 1;
                        SPUriTextBox.Text = NavigationContext.QueryString["url"];
                        // The sender passes the literal text "null" when there is no title. That
                        // text maps to an empty title, so the word null is never written to the
                        // tag.
                        if (NavigationContext.QueryString["title"] != "null")
                        {
                            SPTitleTextBox.Text = NavigationContext.QueryString["title"];
                        }
                        else
                        {
                            SPTitleTextBox.Text = String.Empty;
                        }
                        // The language code is copied as given, with no check, and the user can
                        // correct it before writing.
                        SPTitleLangTextBox.Text = NavigationContext.QueryString["languagecode"];

                        // Only informs the user. Nothing is written until the user presses the
                        // write button named in the message.
                        await RadMessageBox.ShowAsync("Please check if all values are correct and hit the 'write website to tag' button", "received data to write");
                        break;

                    case "text":
                        MainPagePivot.SelectedIndex = 2;
                        // Picker entry 6 is the text form. Content and language code come straight
                        // from the query with no length or format check.
                        DataTypePicker.SelectedIndex = 6;
                        TextRecTextTextBox.Text = NavigationContext.QueryString["content"];
                        TextRecLangTextBox.Text = NavigationContext.QueryString["languagecode"];

                        await RadMessageBox.ShowAsync("Please check if all values are correct and hit the 'write text to tag' button", "received data to write");
                        break;

                    case "mail":
                        MainPagePivot.SelectedIndex = 2;
                        // The mail case needs three keys. If mailbody is missing, for example, the
                        // address and subject are already filled when the exception jumps to the
                        // catch.
                        DataTypePicker.SelectedIndex = 2;
                        mailRecAdressTextBox.Text = NavigationContext.QueryString["mailaddress"];
                        mailRecSubjectTextBox.Text = NavigationContext.QueryString["mailsubject"];
                        mailRecBodyTextBox.Text = NavigationContext.QueryString["mailbody"];

                        await RadMessageBox.ShowAsync("Please check if all values are correct and hit the 'write mail to tag' button", "received data to write");
                        break;

                    case "settings":
                        MainPagePivot.SelectedIndex = 2;
                        DataTypePicker.SelectedIndex = 3;
                        // Settings page names map to SettingsPicker indexes 1 to 6, and index 0 is
                        // never chosen here. A name that matches no case, such as "wifi" in lower
                        // case, leaves the picker where it was, yet the confirm dialog still
                        // appears.
                        switch (NavigationContext.QueryString["page"])
                        {
                            case "flight mode":
                                SettingsPicker.SelectedIndex = 1;
                                break;

                            case "cellular":
                                SettingsPicker.SelectedIndex = 2;
                                break;

                            case "WiFi":
                                SettingsPicker.SelectedIndex = 3;
                                break;

                            case "Bluetooth":
                                SettingsPicker.SelectedIndex = 4;
                                break;

                            case "location":
                                SettingsPicker.SelectedIndex = 5;
                                break;

                            case "lock screen":
                                SettingsPicker.SelectedIndex = 6;
                                break;


                        }
                        await RadMessageBox.ShowAsync("Please check if all values are correct and hit the 'write settings page to tag' button", "received data to write");
                        break;

                    case "sysapp":
                        MainPagePivot.SelectedIndex = 2;
                        DataTypePicker.SelectedIndex = 5;
                        // Each system app name maps to the next ListPickerSysApps index, from 1 to
                        // 34, in the order listed. The picker's items must keep the same order, or
                        // a name will select the wrong app. Matching is exact, including case,
                        // spaces and punctuation.
                        switch (NavigationContext.QueryString["name"])
                        {
                            case "Alarm":
                                ListPickerSysApps.SelectedIndex = 1;
                                break;

                            case "background tasks":
                                ListPickerSysApps.SelectedIndex = 2;
                                break;

                            case "brightness settings":
                                ListPickerSysApps.SelectedIndex = 3;
                                break;

                            case "Bing Vision":
                                ListPickerSysApps.SelectedIndex = 4;
                                break;

                            case "Calculator":
                                ListPickerSysApps.SelectedIndex = 5;
                                break;

                            case "Calendar":
                                ListPickerSysApps.SelectedIndex = 6;
                                break;

                            case "call history":
                                ListPickerSysApps.SelectedIndex = 7;
                                break;

                            case "Camera":
                                ListPickerSysApps.SelectedIndex = 8;
                                break;

                            case "Data Sense":
                                ListPickerSysApps.SelectedIndex = 9;
                                break;

                            case "date + time settings":
                                ListPickerSysApps.SelectedIndex = 10;
                                break;

                            case "ease of access":
                                ListPickerSysApps.SelectedIndex = 11;
                                break;

                            case "find my phone":
                                ListPickerSysApps.SelectedIndex = 12;
                                break;

                            case "Games":
                                ListPickerSysApps.SelectedIndex = 13;
                                break;

                            case "Help+Tips":
                                ListPickerSysApps.SelectedIndex = 14;
                                break;

                            case "Internet Explorer":
                                ListPickerSysApps.SelectedIndex = 15;
                                break;

                            case "internet sharing":
                                ListPickerSysApps.SelectedIndex = 16;
                                break;

                            case "keyboard settings":
                                ListPickerSysApps.SelectedIndex = 17;
                                break;

                            case "kid's corner settings":
                                ListPickerSysApps.SelectedIndex = 18;
                                break;

                            case "language + region settings":
                                ListPickerSysApps.SelectedIndex = 19;
                                break;

                            case "Maps":
                                ListPickerSysApps.SelectedIndex = 20;
                                break;

                            case "Messaging":
                                ListPickerSysApps.SelectedIndex = 21;
                                break;

                            case "Music+Videos":
                                ListPickerSysApps.SelectedIndex = 22;
                                break;

                            case "Office":
                                ListPickerSysApps.SelectedIndex = 23;
                                break;

                            case "OneNote":
                                ListPickerSysApps.SelectedIndex = 24;
                                break;

                            case "People":
                                ListPickerSysApps.SelectedIndex = 25;
                                break;

                            case "Phone":
                                ListPickerSysApps.SelectedIndex = 26;
                                break;

                            case "phone information":
                                ListPickerSysApps.SelectedIndex = 27;
                                break;

                            case "Photos":
                                ListPickerSysApps.SelectedIndex = 28;
                                break;

                            case "Rooms":
                                ListPickerSysApps.SelectedIndex = 29;
                                break;

                            case "SIM Applications":
                                ListPickerSysApps.SelectedIndex = 30;
                                break;

                            case "Start":
                                ListPickerSysApps.SelectedIndex = 31;
                                break;

                            case "Store":
                                ListPickerSysApps.SelectedIndex = 32;
                                break;

                            case "theme settings":
                                ListPickerSysApps.SelectedIndex = 33;
                                break;

                            case "Wallet":
                                ListPickerSysApps.SelectedIndex = 34;
                                break;


                        }

                        // As with settings, an unmatched app name still reaches this dialog with
                        // the picker unchanged.
                        await RadMessageBox.ShowAsync("Please check if all values are correct and hit the 'write system app to tag' button", "received data to write");

                        break;

                    case "launchapp":
                        MainPagePivot.SelectedIndex = 2;
                        // Picker entry 4 is the launch-app form. The app name from the query is
                        // placed in the title box before the store search is started, so the
                        // search can draw on that name.
                        DataTypePicker.SelectedIndex = 4;
                        launchAppTitleTextBox.Text = NavigationContext.QueryString["appname"];
                        // The search starts before the dialog below is awaited. The message
                        // therefore tells the user to wait for results and then tap one, or to
                        // edit the name if the results are wrong.
                        FindAppinStore();

                        await RadMessageBox.ShowAsync("We are searching the Store for your app. Tap on the result you want to write on your tag after search has finished or adjust the name if the results do not show the app you are searching for.", "received data to write");

                        break;


                }
            }
            catch
            {
                // Every failure in the switch lands here, whether a missing query key or an error
                // from the controls, and shows the same generic message.
                RadMessageBox.ShowAsync("something went wrong. Please try again. \n\nIf the error persist, please contact us via the about page.", "Sorry :(");

            }
        }

        #endregion

        #region Toast

        /// <summary>
        /// Called by the proximity device when a tag or device leaves. BeginInvoke moves the toast
        /// onto the UI thread. The arguments true and 1 differ from the false and 2 used on
        /// arrival, and their meaning is defined by ShowToast.
        /// </summary>
        private void ProximityDeviceDeparted(Windows.Networking.Proximity.ProximityDevice sender)
        {
            this.Dispatcher.BeginInvoke(() => ShowToast("NFC tag or device removed.", true, 1));
        }

        private void ProximityDeviceArrived(Windows.Networking.Proximity.ProximityDevice sender)
        {
            // The arrival toast depends on the current pivot page. Index 1 reports reading, 2
            // reports writing and 3 reports saving a profile. On any other page, for example index
            // 0, no toast is shown.
            this.Dispatcher.BeginInvoke(() =>
            {
                if (MainPagePivot.SelectedIndex == 1)
                {
                    ShowToast(@"NFC tag or device detected - trying to read...", false, 2);
                }
                if (MainPagePivot.SelectedIndex == 2)
                {
                    ShowToast(@"NFC tag or device detected - trying to write...", false, 2);
                }
                if (MainPagePivot.SelectedIndex == 3)
                {
                    ShowToast(@"NFC tag or device detected - trying to save your profile...", false, 2);
                }
            });
        }

        #endregion

        #region SetUIContents

        /// <summary>
        /// Switching setter for a plain URI record. It fills the result text and makes the URI grid
        /// the only one of the nine visible, so a previous read's result disappears.
        /// </summary>
        private void SetUriResultTBContent(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (SPUriResultTB != null)
                {
                    UriResultTB.Text = newContent;
                }
                // One grid is made Visible and the other eight are set to Collapsed. Any new
                // result grid added to the page must also be collapsed here and in every other
                // switching setter.
                UriResultGrid.Visibility = System.Windows.Visibility.Visible;
                SPResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                NotSupportedGrid.Visibility = System.Windows.Visibility.Collapsed;
                EmptyRecordGrid.Visibility = System.Windows.Visibility.Collapsed;
                MailresultGrid.Visibility = System.Windows.Visibility.Collapsed;
                TextResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                WPSettingsResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                LaunchAppResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                NokiaAccessoriesResultGrid.Visibility = System.Windows.Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Switching setter for a smart poster. The title, language and title-count setters below
        /// only fill text, so this one is what makes their grid visible.
        /// </summary>
        private void SetSPUriResultTBContent(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (SPUriResultTB != null)
                {
                    SPUriResultTB.Text = newContent;
                }
                UriResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                SPResultGrid.Visibility = System.Windows.Visibility.Visible;
                NotSupportedGrid.Visibility = System.Windows.Visibility.Collapsed;
                EmptyRecordGrid.Visibility = System.Windows.Visibility.Collapsed;
                MailresultGrid.Visibility = System.Windows.Visibility.Collapsed;
                TextResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                WPSettingsResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                LaunchAppResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                NokiaAccessoriesResultGrid.Visibility = System.Windows.Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Text-only setter. It changes no grid, so its text shows only when SPResultGrid is
        /// already visible.
        /// </summary>
        private void SetSPTitleResultTBContent(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (SPNameResultTB != null)
                {
                    SPNameResultTB.Text = newContent;
                }
            });
        }

        /// <summary>
        /// Text-only setter for the smart poster language code. If SPLanguageResutlTB is null, the
        /// call does nothing.
        /// </summary>
        private void SetSPLanguageResultTBContent(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (SPLanguageResutlTB != null)
                {
                    SPLanguageResutlTB.Text = newContent;
                }
            });
        }

        /// <summary>
        /// Takes the count as text, so the caller formats the number. For example, 2 titles must be
        /// passed as "2".
        /// </summary>
        private void SetSPTitleCount(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (SPTitleCountResult != null)
                {
                    SPTitleCountResult.Text = newContent;
                }
            });
        }

        /// <summary>
        /// Switching setter for a mail record. It fills the address and shows MailresultGrid alone,
        /// while the subject and body setters only add text.
        /// </summary>
        private void SetMailToAddressResultTBContent(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (MailToAddressResultTB != null)
                {
                    MailToAddressResultTB.Text = newContent;
                }
                UriResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                SPResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                NotSupportedGrid.Visibility = System.Windows.Visibility.Collapsed;
                EmptyRecordGrid.Visibility = System.Windows.Visibility.Collapsed;
                MailresultGrid.Visibility = System.Windows.Visibility.Visible;
                TextResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                WPSettingsResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                LaunchAppResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                NokiaAccessoriesResultGrid.Visibility = System.Windows.Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Text-only setter for the mail subject. It does not change grid visibility.
        /// </summary>
        private void SetMailToSubjectResultTBTBContent(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (MailToSubjectResultTB != null)
                {
                    MailToSubjectResultTB.Text = newContent;
                }
            });
        }

        /// <summary>
        /// Text-only setter for the mail body. It does not change grid visibility.
        /// </summary>
        private void SetMailToBodyResutlTBContent(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (MailToBodyResutlTB != null)
                {
                    MailToBodyResutlTB.Text = newContent;
                }
            });
        }

        /// <summary>
        /// Switching setter for a text record. The language setter that follows only fills its box.
        /// </summary>
        private void SetTextResultTBContent(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (TextResultTB != null)
                {
                    TextResultTB.Text = newContent;
                }
                UriResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                SPResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                NotSupportedGrid.Visibility = System.Windows.Visibility.Collapsed;
                EmptyRecordGrid.Visibility = System.Windows.Visibility.Collapsed;
                MailresultGrid.Visibility = System.Windows.Visibility.Collapsed;
                TextResultGrid.Visibility = System.Windows.Visibility.Visible;
                WPSettingsResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                LaunchAppResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                NokiaAccessoriesResultGrid.Visibility = System.Windows.Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Text-only setter for the text record's language code.
        /// </summary>
        private void SetTextLanguageResultTBContent(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (TextLanguageResultTB != null)
                {
                    TextLanguageResultTB.Text = newContent;
                }
            });
        }

        /// <summary>
        /// Switching setter for a settings-page record. It fills the page text and shows
        /// WPSettingsResultGrid alone.
        /// </summary>
        private void SetSettingsResultTBContent(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (SettingsResultTB != null)
                {
                    SettingsResultTB.Text = newContent;
                }
                UriResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                SPResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                NotSupportedGrid.Visibility = System.Windows.Visibility.Collapsed;
                EmptyRecordGrid.Visibility = System.Windows.Visibility.Collapsed;
                MailresultGrid.Visibility = System.Windows.Visibility.Collapsed;
                TextResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                WPSettingsResultGrid.Visibility = System.Windows.Visibility.Visible;
                LaunchAppResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                NokiaAccessoriesResultGrid.Visibility = System.Windows.Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Switching setter for a launch-app record. It also sets up the store lookup controls,
        /// based on whatever ReadAppNameText holds when this queued work runs.
        /// </summary>
        private void SetAppResultTBContent(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (AppResultTB != null)
                {
                    AppResultTB.Text = newContent;
                }
                UriResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                SPResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                NotSupportedGrid.Visibility = System.Windows.Visibility.Collapsed;
                EmptyRecordGrid.Visibility = System.Windows.Visibility.Collapsed;
                MailresultGrid.Visibility = System.Windows.Visibility.Collapsed;
                TextResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                WPSettingsResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                LaunchAppResultGrid.Visibility = System.Windows.Visibility.Visible;
                NokiaAccessoriesResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                // If the app name is already known, for example "Calculator", the lookup button is
                // disabled and the image and open-in-store button are hidden. If the name is
                // empty, the lookup button is enabled and the image is shown. The open-in-store
                // button's visibility is left unchanged in that case.
                if (ReadAppNameText.Text != String.Empty)
                {
                    getAppNameFromStoreBT.IsEnabled = false;
                    ReadImage.Visibility = System.Windows.Visibility.Collapsed;
                    openReadAppinStoreBT.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (ReadAppNameText.Text == String.Empty)
                {
                    getAppNameFromStoreBT.IsEnabled = true;
                    ReadImage.Visibility = System.Windows.Visibility.Visible;
                }
            });
        }

        /// <summary>
        /// Text-only setter for the app platform. It does not change grid visibility.
        /// </summary>
        private void SetAppPlatformResultTBContent(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (AppPlatformTB != null)
                {
                    AppPlatformTB.Text = newContent;
                }
            });
        }

        /// <summary>
        /// Writes the app name that SetAppResultTBContent checks. Whether the lookup controls see
        /// this name depends on whether this queued update runs before that check.
        /// </summary>
        private void SetReadAppNameTextTB(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (ReadAppNameText != null)
                {
                    ReadAppNameText.Text = newContent;
                }
            });
        }

        /// <summary>
        /// The string must be an absolute URI. A relative or badly formed one throws inside the
        /// dispatcher callback on the UI thread, not in the code that called this setter.
        /// BitmapImage then loads the picture from that address.
        /// </summary>
        private void SetReadImageSource(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (ReadImage != null)
                {
                    ReadImage.Source = new BitmapImage(new Uri(newContent, UriKind.Absolute));
                }
            });
        }

        /// <summary>
        /// Switching setter for an accessory record. It fills the name and shows the accessory grid
        /// alone, while the serial setter only adds text.
        /// </summary>
        private void SetNokiaAccessoryNameTB(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (accessoryName != null)
                {
                    accessoryName.Text = newContent;
                }
                UriResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                SPResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                NotSupportedGrid.Visibility = System.Windows.Visibility.Collapsed;
                EmptyRecordGrid.Visibility = System.Windows.Visibility.Collapsed;
                MailresultGrid.Visibility = System.Windows.Visibility.Collapsed;
                TextResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                WPSettingsResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                LaunchAppResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                NokiaAccessoriesResultGrid.Visibility = System.Windows.Visibility.Visible;
            });
        }

        /// <summary>
        /// Text-only setter for the accessory serial number.
        /// </summary>
        private void SetNokiaAccessorySerialTB(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (accessorySerial != null)
                {
                    accessorySerial.Text = newContent;
                }
            });
        }

        /// <summary>
        /// Shown when a read finds an empty record. Unlike the other switching setters, the grid
        /// change is inside the null check, so a missing EmptyRecordMSG leaves every grid as it
        /// was.
        /// </summary>
        private void SetEmptyRecordMSG(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (EmptyRecordMSG != null)
                {
                    EmptyRecordMSG.Text = newContent;
                    EmptyRecordGrid.Visibility = System.Windows.Visibility.Visible;
                    SPResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                    UriResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                    NotSupportedGrid.Visibility = System.Windows.Visibility.Collapsed;
                    MailresultGrid.Visibility = System.Windows.Visibility.Collapsed;
                    TextResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                    WPSettingsResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                    LaunchAppResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                    NokiaAccessoriesResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// Shown for record kinds that have no result view. As with the empty-record setter, the
        /// grids change only when NotSupportedMSG exists.
        /// </summary>
        private void SetNotSupportedMSG(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (NotSupportedMSG != null)
                {
                    NotSupportedMSG.Text = newContent;
                    NotSupportedGrid.Visibility = System.Windows.Visibility.Visible;
                    EmptyRecordGrid.Visibility = System.Windows.Visibility.Collapsed;
                    SPResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                    UriResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                    MailresultGrid.Visibility = System.Windows.Visibility.Collapsed;
                    TextResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                    WPSettingsResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                    LaunchAppResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                    NokiaAccessoriesResultGrid.Visibility = System.Windows.Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// Analysis setters fill text only and touch no result grid. The caller passes text that is
        /// already formatted, such as a size turned into a string.
        /// </summary>
        private void SetanalyseResultSize(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (analyseResultSize != null)
                {
                    analyseResultSize.Text = newContent;
                }
            });
        }

        /// <summary>
        /// Text-only setter for the analysed type, with the value passed in as already-formatted
        /// text.
        /// </summary>
        private void SetanalyseResultType(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (analyseResultType != null)
                {
                    analyseResultType.Text = newContent;
                }
            });
        }

        /// <summary>
        /// Fills analyseResultLeftSize with the caller's text. Like the other two analysis setters,
        /// it changes no visibility.
        /// </summary>
        private void SetanalyseResultLeftSize(string newContent)
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (analyseResultLeftSize != null)
                {
                    analyseResultLeftSize.Text = newContent;
                }
            });
        }

        #endregion

    }
}
