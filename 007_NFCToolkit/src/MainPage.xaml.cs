/*
 * Acts as the app's main page for reading and writing NFC tags. The constructor fills the pickers
 * with fixed entries and attaches arrival and departure handlers when a proximity device exists.
 * MainPage_Loaded subscribes once for "WriteableTag" and "NDEF" messages, which both go to
 * MessageReceivedHandler, and then runs LaunchpredefinedFunctions. OnNavigatedTo applies the trial
 * limits and continues a launch sequence that is tracked in static flags. It also acts on the
 * query-string keys "ms_nfp_launchargs", "addmyapp" and "writetag", and copies App's open-directly
 * settings into the check boxes. OnNavigatedFrom removes the "writetag" and "addmyapp" keys from
 * the query string again.
 */
using Microsoft.Phone.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Windows.Networking.Proximity;
using NdefLibrary.Ndef;
using Windows.Storage.Streams;
using System.Collections.Generic;
using Windows.Phone.Speech.Recognition;
using Windows.ApplicationModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Reminders.Trial;
using System.Device.Location;
using System.Linq;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Json;
using System.Net.Sockets;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.IO.Compression;
using Microsoft.Phone.Shell;
using ZXing;
using Windows.Phone.PersonalInformation;
using Newtonsoft.Json;

namespace NFCToolkit
{
    public partial class MainPage : PhoneApplicationPage
    {
        //variables for proximity
        private ProximityDevice _device;

        /// <summary>
        /// Each id comes from SubscribeForMessage. A nonzero value tells MainPage_Loaded that the
        /// subscription is already in place, so it does not subscribe a second time.
        /// </summary>
        private long _subscriptionIdNdef;
        private long _publishingMessageId;
        private long _subsrcriptionIdWritableTag;

        public int TagWriteAbleSize;

        /// <summary>
        /// Static, so these selections are shared by every MainPage instance and outlive a single
        /// page object within the process.
        /// </summary>
        static string settingsPage;
        static string sysAppNameSelected;
        static string LaunchSysAppId;

        static string ProfileNameSelected;
        ObservableCollection<ListPickerItems> profilesList;
        ObservableCollection<NavigationAddress> NavigationAddressList;

        /// <summary>
        /// string.Format fills {0} with the latitude, {1} with the longitude and {2} with the
        /// title. For example, 52.5, 13.4 and "Home" give "latlon=52.5,13.4&amp;title=Home".
        /// </summary>
        private const string HereDriveGuidanceUri = "guidance-drive://v2.0/navigate/destination/?latlon={0},{1}&title={2}";
        /// <summary>
        /// Takes the same three arguments in the same order as HereDriveGuidanceUri, filling the
        /// destination's latitude, longitude and name.
        /// </summary>
        private const string AnyNavigationAppDriveToUri = "ms-drive-to:?destination.latitude={0}&destination.longitude={1}&destination.name={2}";

        ObservableCollection<MarketplacSearchResults> results = new ObservableCollection<MarketplacSearchResults>();
        private ProgressIndicator dlprogress;

        /// <summary>
        /// These flags are static, so they survive the page being created again while a launch
        /// sequence moves from step to step. OnNavigatedTo reads sequencealreadyStarted,
        /// sequenceFinished, launchExtraIsNext and launchAppIsNext.
        /// </summary>
        static bool sequencealreadyStarted = false;
        static bool secondOnSequence = false;
        static bool thirdOnSequence = false;
        static bool fourthOnSequence = false;
        static bool sequenceFinished = false;
        static bool launchExtraIsNext = false;
        static bool launchAppIsNext = false;

        // Constructor
        public MainPage()
        {
            InitializeComponent();

            // GetDefault returns null when no proximity device is available, and that case leads
            // to the toast below instead of the event handlers.
            _device = ProximityDevice.GetDefault();

            if (_device != null)
            {
                _device.DeviceArrived += ProximityDeviceArrived;
                _device.DeviceDeparted += ProximityDeviceDeparted;
            }
            else
            {
                // Queued on the dispatcher, so the toast runs after the constructor has returned
                // rather than while the page is still being built.
                Dispatcher.BeginInvoke(() => ShowToast("NFC is off. Please go to settings and activate it.", true, 4));
            }
            
            //Write PickerItems
            List<ListPickerItems> writeItem = new List<ListPickerItems>();
            // Each list starts with a "please choose..." prompt, so the real choices begin at
            // index 1. The order of the entries below fixes their indexes.
            writeItem.Add(new ListPickerItems() { DataTypeName = "please choose..." });
            writeItem.Add(new ListPickerItems() { DataTypeName = "share website" });
            writeItem.Add(new ListPickerItems() { DataTypeName = "send mail" });
            writeItem.Add(new ListPickerItems() { DataTypeName = "launch settings page" });
            writeItem.Add(new ListPickerItems() { DataTypeName = "launch app" });
            writeItem.Add(new ListPickerItems() { DataTypeName = "launch system app" });
            writeItem.Add(new ListPickerItems() { DataTypeName = "save text" });
            writeItem.Add(new ListPickerItems() { DataTypeName = "Nokia accessories" });
            writeItem.Add(new ListPickerItems() { DataTypeName = "delete all data on tag" });
            DataTypePicker.ItemsSource = writeItem;

            //Settings picker items
            List<ListPickerItems> settingItem = new List<ListPickerItems>();
            // Offers the settings pages a tag can open, following the same prompt-first layout.
            settingItem.Add(new ListPickerItems() { SettingsName = "please choose..." });
            settingItem.Add(new ListPickerItems() { SettingsName = "flight mode" });
            settingItem.Add(new ListPickerItems() { SettingsName = "cellular" });
            settingItem.Add(new ListPickerItems() { SettingsName = "WiFi" });
            settingItem.Add(new ListPickerItems() { SettingsName = "Bluetooth" });
            settingItem.Add(new ListPickerItems() { SettingsName = "location" });
            settingItem.Add(new ListPickerItems() { SettingsName = "lock screen" });

            SettingsPicker.ItemsSource = settingItem;

            // Lists the built-in apps a tag can launch. Their order sets the index that each name
            // takes in ListPickerSysApps.
            List<ListPickerItems> SysAppsList = new List<ListPickerItems>();
            SysAppsList.Add(new ListPickerItems() { SysAppName = "please choose..." });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Alarm" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "background tasks" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "brightness settings" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Bing Vision" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Calculator" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Calendar" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "call history" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Camera" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Data Sense" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "date + time settings" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "ease of access" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "find my phone" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Games" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Help+Tips" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Internet Explorer" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "internet sharing" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "keyboard settings" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "kid's corner settings" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "language + region settings" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Maps" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Messaging" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Music+Videos" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Office" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "OneNote" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "People" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Phone" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "phone information" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Photos" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Rooms" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "SIM Applications" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Start (Home Screen)" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Store" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "theme settings" });
            SysAppsList.Add(new ListPickerItems() { SysAppName = "Wallet" });

            ListPickerSysApps.ItemsSource = SysAppsList;

            // OnNavigatedTo also calls this, so the profile list is refreshed on every navigation
            // to the page as well as when it is built.
            InitializeProfilesList();
            // Keeps the first two characters of the culture name as the language code, so "en-US"
            // becomes "en". This needs a culture name that is at least two characters long.
            SPTitleLangTextBox.Text = CultureInfo.CurrentCulture.ToString().Substring(0, 2);
            TextRecLangTextBox.Text = CultureInfo.CurrentCulture.ToString().Substring(0, 2);

            List<ListPickerItems> extraItems = new List<ListPickerItems>();
            extraItems.Add(new ListPickerItems() { extrasName = "please choose ..." });
            extraItems.Add(new ListPickerItems() { extrasName = "analyse tag" });
            extraItems.Add(new ListPickerItems() { extrasName = "shopping list" });
            extraItems.Add(new ListPickerItems() { extrasName = "to do list" });
            extraItems.Add(new ListPickerItems() { extrasName = "appointment dashboard" });
            // The last two characters of the culture name are taken as the country, for example
            // "de-DE" gives "DE". The Mix item is only added for supported countries; without it
            // extrasListPicker_SelectionChanged counts "car dashboard" and "suggest new feature" one
            // place on.
            if (App.supportedMixRadioCountriesArray.Contains(App.GetCurrentCulture().Substring(App.GetCurrentCulture().Length - 2).ToString()))
            {
                extraItems.Add(new ListPickerItems() { extrasName = "Mix Play & Share" });                
            }
            extraItems.Add(new ListPickerItems() { extrasName = "car dashboard" });
            extraItems.Add(new ListPickerItems() { extrasName = "suggest new feature" });

            extrasListPicker.ItemsSource = extraItems;
        }     

        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // When either subscription already exists, the method returns at once. A repeated
            // Loaded event therefore also skips LaunchpredefinedFunctions and the custom-profile
            // preselection below.
            if (_subscriptionIdNdef != 0)
            {
                return;
            }

            if (_subsrcriptionIdWritableTag != 0)
            {
                return;
            }

            if (_device != null)
            {
                // Both message types share one handler, so MessageReceivedHandler receives
                // writable-tag notices as well as NDEF messages.
                _subsrcriptionIdWritableTag = _device.SubscribeForMessage("WriteableTag", MessageReceivedHandler);
                _subscriptionIdNdef = _device.SubscribeForMessage("NDEF", MessageReceivedHandler);
            }
            else
            {
                // Shows the same "NFC is off" toast as the constructor, here when Loaded finds no
                // proximity device to subscribe with.
                Dispatcher.BeginInvoke(() => ShowToast("NFC is off. Please go to settings and activate it.", true, 4));
            } 
                        
            LaunchpredefinedFunctions();
            
            if (App.customProfileSaved)
            {
                addNewProfileButton.Content = "change custom profile";
                // Index 7 of predefinedProfilesListPicker is selected whenever App reports a saved
                // custom profile, and the button text changes to match.
                predefinedProfilesListPicker.SelectedIndex = 7;
            }                     
        }

        protected async override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Runs before the trial and query-string checks, so the proximity setup happens on
            // every navigation, including one that ends with the app terminating.
            AcquireProximityDevice(e); //NDEFops
            SetBackGroundImage();
            InitializeProfilesList();            

            // The trial branch handles only the sequence and the Mix launch argument. The
            // "addmyapp" and "writetag" keys are acted on only in the full-version branch further
            // down.
            if (App.trialReminder.IsTrialMode()) //2*2 if's for sequential launching
            {
                if (App.trialReminder.IsTrialExpired)
                {
                    // The message is awaited first, and then the four pivot items are disabled, so
                    // the page stays visible but cannot be used.
                    await RadMessageBox.ShowAsync("You were already able to test the app for 10 days now. If you want to continue to use NFC Toolkit, please buy the app in the Windows Phone Store.", "Trial period is over.", MessageBoxButtons.OK);
                    profilesPivotItem.IsEnabled = false;
                    extrasPivotItem.IsEnabled = false;
                    readNFCPivotItem.IsEnabled = false;
                    writeNCFPivotItem.IsEnabled = false;
                } 
                else if (!App.trialReminder.IsTrialExpired)
                {
                    // A sequence that is already under way is moved on by calling
                    // LaunchpredefinedFunctions again on each return to the page.
                    if (sequencealreadyStarted)
                        LaunchpredefinedFunctions();
                    if (sequenceFinished)
                    {
                        // When the sequence is finished, the app terminates unless
                        // launchExtraIsNext and launchAppIsNext are both true. Either flag being
                        // false is enough to end it.
                        if (!launchExtraIsNext)
                            Application.Current.Terminate();

                        if (!launchAppIsNext)
                            Application.Current.Terminate();
                    }
                    // ms_nfp_launchargs is the query key Windows Phone sets when a tag launches
                    // the app. Any argument that contains the substring "mixradio" opens Mix.
                    if (NavigationContext.QueryString.ContainsKey("ms_nfp_launchargs"))
                    {
                        if (NavigationContext.QueryString["ms_nfp_launchargs"].Contains("mixradio"))
                        {
                            openMixInNokiaMusik();
                        }
                    }
                }
            }
            else
            {
                // Follows the same sequence and termination rules as the trial branch above.
                if (sequencealreadyStarted)
                    LaunchpredefinedFunctions();
                if (sequenceFinished)
                {
                    if (!launchExtraIsNext)
                        Application.Current.Terminate();

                    if (!launchAppIsNext)
                        Application.Current.Terminate();
                }

                if (NavigationContext.QueryString.ContainsKey("ms_nfp_launchargs"))
                {
                    if (NavigationContext.QueryString["ms_nfp_launchargs"].Contains("mixradio"))
                    {
                        openMixInNokiaMusik();
                    }
                }    

                // This path reads the "appname" and "urischeme" keys with the indexer, so both
                // must be in the query string. The wasTombstoned check stops it from running after
                // the app resumes from tombstoning.
                if (NavigationContext.QueryString.ContainsKey("addmyapp") && App.wasTombstoned != true)
                {
                    if (App.AppsAddedByOtherDevsJSONString != null)
                    {
                        App.ListOfAppsAddedByOtherDevs = new List<AppsWithCustomUriScheme>();
                        App.ListOfAppsAddedByOtherDevs = JsonConvert.DeserializeObject<List<AppsWithCustomUriScheme>>(App.AppsAddedByOtherDevsJSONString);

                        // The duplicate test looks for the app name as a substring of the whole
                        // stored JSON text, not in the deserialized list.
                        // AppWasAlreadyAddedForNavigation stops the prompt from appearing again
                        // once it has been answered.
                        if (!App.AppsAddedByOtherDevsJSONString.Contains(NavigationContext.QueryString["appname"]) && !App.AppWasAlreadyAddedForNavigation)
                        {
                            var callSender = await RadMessageBox.ShowAsync(string.Format("Do you want to add \n\n \"{0}\" \n\nto the list of launchable apps in your custom profile?", NavigationContext.QueryString["appname"]), MessageBoxButtons.OKCancel);

                            // A null ClickedButton means the box closed without any button being
                            // pressed, and then nothing is added.
                            if (callSender.ClickedButton == null)
                                return;
                            // Button index 0 is OK, which adds the app, and index 1 is Cancel,
                            // which leaves the list unchanged.
                            if (callSender.ButtonIndex == 0)
                            {
                                App.ListOfAppsAddedByOtherDevs.Add(new AppsWithCustomUriScheme { AppName = NavigationContext.QueryString["appname"], UriScheme = NavigationContext.QueryString["urischeme"] });
                                // The list is serialized back into the JSON string, because that
                                // string is what the duplicate check and later deserialization
                                // read.
                                App.AppsAddedByOtherDevsJSONString = JsonConvert.SerializeObject(App.ListOfAppsAddedByOtherDevs);
                                App.AppWasAlreadyAddedForNavigation = true;
                            }
                            if (callSender.ButtonIndex == 1)
                            {
                                return;
                            }
                        }
                        else if (App.AppsAddedByOtherDevsJSONString.Contains(NavigationContext.QueryString["appname"]) && !App.AppWasAlreadyAddedForNavigation)
                        {
                            // Only informs the user. The flag is still set afterwards, so the same
                            // navigation does not show this message again.
                            await RadMessageBox.ShowAsync(string.Format("\"{0}\" is already in your list of launchable apps", NavigationContext.QueryString["appname"]), "Whoops!", MessageBoxButtons.OK);

                            App.AppWasAlreadyAddedForNavigation = true;
                        }
                    }
                    else if (App.AppsAddedByOtherDevsJSONString == null)
                    {
                        var callSender = await RadMessageBox.ShowAsync(string.Format("Do you want to add \n\n \"{0}\" \n\nto the list of launchable apps in your custom profile?", NavigationContext.QueryString["appname"]), MessageBoxButtons.OKCancel);

                        if (callSender.ClickedButton == null)
                            return;
                        if (callSender.ButtonIndex == 0)
                        {
                            App.ListOfAppsAddedByOtherDevs = new List<AppsWithCustomUriScheme>();
                            App.ListOfAppsAddedByOtherDevs.Add(new AppsWithCustomUriScheme { AppName = NavigationContext.QueryString["appname"], UriScheme = NavigationContext.QueryString["urischeme"] });
                            App.AppsAddedByOtherDevsJSONString = JsonConvert.SerializeObject(App.ListOfAppsAddedByOtherDevs);
                            App.AppWasAlreadyAddedForNavigation = true;
                        }
                        if (callSender.ButtonIndex == 1)
                        {
                            return;
                        }
                    }
                }

                // Like "addmyapp", this runs only when the app was not resumed from tombstoning.
                // WriteTagFromUriScheme handles the tag-writing request.
                if (NavigationContext.QueryString.ContainsKey("writetag") && App.wasTombstoned != true)
                {
                    WriteTagFromUriScheme();
                }
            }

            // Each check box is set to the matching App flag, so the page shows the current
            // open-directly settings after every navigation.
            if (App.isShoppingListOpenDirectlyCheckBoxChecked)
                openShoppingListDirectlyCheckBox.IsChecked = true;
            else if (App.isShoppingListOpenDirectlyCheckBoxChecked == false)
                openShoppingListDirectlyCheckBox.IsChecked = false;

            if (App.isTodoListOpenDirectlyCheckBoxChecked)
                opentodoListDirectlyCheckBox.IsChecked = true;
            else if (App.isTodoListOpenDirectlyCheckBoxChecked == false)
                opentodoListDirectlyCheckBox.IsChecked = false;

            if (App.isCalenderCheckOpenDirectlyCheckBoxChecked)
                openCalenderCheckPageDirectlyCheckBox.IsChecked = true;
            else if (App.isCalenderCheckOpenDirectlyCheckBoxChecked == false)
                openCalenderCheckPageDirectlyCheckBox.IsChecked = false;

            if (App.isopenMixPlaySharePageDirectlyCheckBoxChecked)
                openMixPlaySharePageDirectlyCheckBox.IsChecked = true;
            else if (App.isopenMixPlaySharePageDirectlyCheckBoxChecked == false)
                openMixPlaySharePageDirectlyCheckBox.IsChecked = false;

            if (App.isopenCarDashboardPageDirectlyCheckBoxChecked)
                openCarDashboardPageDirectlyCheckBox.IsChecked = true;
            else if (App.isopenCarDashboardPageDirectlyCheckBoxChecked == false)
                openCarDashboardPageDirectlyCheckBox.IsChecked = false;
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Removing these keys means a later read of this query string no longer finds the
            // write or add-app request.
            if (NavigationContext.QueryString.ContainsKey("writetag"))
            {
                NavigationContext.QueryString.Remove("writetag");
            }

            if (NavigationContext.QueryString.ContainsKey("addmyapp"))
            {
                NavigationContext.QueryString.Remove("addmyapp");
            }
            
            base.OnNavigatedFrom(e);
        }        
    }
}
