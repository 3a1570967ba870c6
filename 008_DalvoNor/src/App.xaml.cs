/*
 * Application object for a Windows Phone app that keeps NFC tag payloads as serialized NDEF
 * messages. It builds the root navigation frame and starts or ends an analytics session on each
 * lifecycle event. It holds the app's shared state in public fields that pages reach through
 * App.Current. LoadSettings reads the history list, ring index, payload dictionaries, alarm
 * strings and flags from isolated storage on launch and on activation, and SaveSettings writes
 * them back on deactivation and on closing. SetDefautValues runs after each load and seeds four
 * favourite messages only while the persisted first-run flag is false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using NdefLibrary.Ndef;
using DalvoNor.ViewModels;
using DalvoNor.FavouriteHistoryClasses;
using DalvoNor.Resources;
using FlurryWP8SDK;
using System.Collections.ObjectModel;
using Microsoft.Phone.Maps;
using Microsoft.Phone.Maps.Controls;
using System.Device.Location;


namespace DalvoNor
{
    public partial class App : Application
    {
        public const string BingKey = "YOUR_BING_MAPS_KEY";
        /// <summary>
        /// Upper bound on history rows written by SaveSettings; items past it overwrite earlier
        /// rows in ring order instead of growing the array.
        /// </summary>
        const int maxItems = 15;
        public bool HelperAreItemsAdded = false;
        public Windows.Storage.Streams.IBuffer m_GeneralBuffer;
        public string AlarmString;
        public byte[] GeneralByteArray;
        public bool AllowGps;
        public bool AskForFlightMode;
        /// <summary>
        /// After LoadSettings this is the same instance as m_Dictionary, keyed by tag ID, so
        /// payloads added here are what SaveSettings filters and persists.
        /// </summary>
        public Dictionary<string, byte[]> m_HistoryDictionary;
        /// <summary>
        /// string[] keys use reference equality, so a lookup with a newly built array holding the
        /// same strings does not find an entry.
        /// </summary>
        private Dictionary<string[], byte[]> m_FavoritesDictionaryHelper = new Dictionary<string[], byte[]>();
        /// <summary>
        /// Same instance as the helper after LoadSettings, but SetDefautValues replaces it with a
        /// fresh dictionary on the first run.
        /// </summary>
        public Dictionary<string[], byte[]> m_FavoritesDictionary;
        public string[] m_Alarm;
        public bool IsMediaPlayerLaunch = true;
        public ObservableCollection<FavoriteHistoryClass> m_AllFavoriteHistory = new ObservableCollection<FavoriteHistoryClass>();
        private static MainViewModel viewModel = null;
        private Dictionary<string, byte[]> m_Dictionary = new Dictionary<string, byte[]>();
        /// <summary>
        /// Persisted first-run flag; once true, SetDefautValues leaves the favourites as loaded.
        /// </summary>
        private bool IsSetDefautValues = false;
        public bool IsSetAlarmClock = false;
        /// <summary>
        /// Slot where the first wrap of the next save starts overwriting history rows; persisted so
        /// the ring position survives restarts.
        /// </summary>
        int CurrentIndex;
        public byte[] BTArray;
        public string TagSize;
        public bool MenuBool = true;

        /// <summary>
        /// Created lazily on first access and then shared; Application_Activated loads its data
        /// when IsDataLoaded is false.
        /// </summary>
        public static MainViewModel ViewModel
        {
            get
            {
                if (viewModel == null)
                    viewModel = new MainViewModel();

                return viewModel;
            }
        }

        public static App Current
        {
            get
            {
                // Yields null if the running application is not an App.
                return Application.Current as App;
            }
        }

        public static PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            UnhandledException += Application_UnhandledException;

            InitializeComponent();
            // Must run before InitializeLanguage, which sets properties on RootFrame, and
            // RootFrame is null until this call creates it.
            InitializePhoneApplication();
            InitializeLanguage();

            // Frame counter and disabled idle detection apply only while a debugger is attached.
            if (Debugger.IsAttached)
            {
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }


        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            Api.StartSession("YOUR_FLURRY_API_KEY");
            // Settings must load before SetDefautValues, because the loaded first-run flag decides
            // whether seeding happens.
            LoadSettings();
            SetDefautValues();
        }


        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            Api.StartSession("YOUR_FLURRY_API_KEY");

            // Activation repeats the launch work and also loads view model data when it is not
            // loaded yet.
            LoadSettings();
            if (!ViewModel.IsDataLoaded)
                ViewModel.LoadData();
            SetDefautValues();
        }


        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            Api.EndSession();
            // Deactivation saves as well as closing, because a deactivated app can be terminated
            // without a Closing event.
            SaveSettings();
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            Api.EndSession();
            SaveSettings();
        }

        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        #region Phone application initialization

        private bool phoneApplicationInitialized = false;

        private void InitializePhoneApplication()
        {
            // Guards against building a second frame and attaching duplicate handlers.
            if (phoneApplicationInitialized){
                return;
            }

            // Substrings at 1, 3 and 5 are parsed as base-16 bytes for red, green and blue, with
            // alpha fixed at 255.
            string c = "#044272";
            RootFrame = new TransitionFrame()
            {
                Background = new SolidColorBrush(Color.FromArgb(255,
                 Convert.ToByte(c.Substring(1, 2), 16),
                 Convert.ToByte(c.Substring(3, 2), 16),
                 Convert.ToByte(c.Substring(5, 2), 16)))
            };

            // RootVisual is assigned only once the first navigation completes; the handler then
            // removes itself.
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.UriMapper = new CustomUriMapper();
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;
            RootFrame.Navigated += CheckForResetNavigation;
            phoneApplicationInitialized = true;
        }

        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            if (RootVisual != RootFrame){
                RootVisual = RootFrame;
            }

            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        private void CheckForResetNavigation(object sender, NavigationEventArgs e)
        {
            // A reset navigation arms a one-shot handler that clears the back stack on the
            // navigation that follows it.
            if (e.NavigationMode == NavigationMode.Reset){
                RootFrame.Navigated += ClearBackStackAfterReset;
            }
        }

        private void ClearBackStackAfterReset(object sender, NavigationEventArgs e)
        {
            // Unsubscribed before the mode check, so the handler runs once even when it returns
            // early.
            RootFrame.Navigated -= ClearBackStackAfterReset;

            // Only a New or Refresh navigation after the reset empties the back stack, by removing
            // entries until none is left.
            if (e.NavigationMode != NavigationMode.New && e.NavigationMode != NavigationMode.Refresh) {
                return;
            }

            while (RootFrame.RemoveBackEntry() != null);
        }

        #endregion

        private void InitializeLanguage()
        {
            try
            {
                RootFrame.Language = XmlLanguage.GetLanguage(AppResources.ResourceLanguage);
                // A ResourceFlowDirection value that Enum.Parse cannot read as a FlowDirection
                // throws here and is rethrown below.
                FlowDirection flow = (FlowDirection)Enum.Parse(typeof(FlowDirection), AppResources.ResourceFlowDirection);
                RootFrame.FlowDirection = flow;
            }
            catch
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                throw;
            }
        }

        private void LoadSettings()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

            string[][] holder;
            // Each saved row holds act, description, category, icon path, tag size and tag ID at
            // indexes 0 to 5; the constructor takes them in the order 0, 3, 2, 1, 4, 5. A missing
            // key leaves the current list untouched.
            if (settings.TryGetValue("SaveLoadHistoryList", out holder))
            {
                m_AllFavoriteHistory.Clear();
                for (int i = 0; i < holder.Length; i++)
                {
                    FavoriteHistoryClass favorite = new FavoriteHistoryClass(holder[i][0], holder[i][3],
                        holder[i][2], holder[i][1], holder[i][4], holder[i][5]);
                    m_AllFavoriteHistory.Add(favorite);
                }
            }

            int savedCurrentIndex;
            if (settings.TryGetValue("SaveLoadCurrentIndex", out savedCurrentIndex))
            {
                CurrentIndex = savedCurrentIndex;
            }

            Dictionary<string, byte[]> holder1 = new Dictionary<string, byte[]>();
            if (settings.TryGetValue("SaveLoadDictionary", out holder1))
            {
                m_Dictionary = holder1;
            }
            // Both names now refer to one dictionary, so changes made through m_HistoryDictionary
            // are seen by SaveSettings through m_Dictionary.
            m_HistoryDictionary = m_Dictionary;

            string[] holder3;
            if (settings.TryGetValue("SaveLoadAlarm", out holder3)) {

                // A saved array shorter than four, or a saved null, throws inside the try; the
                // exception is swallowed and the remaining slots stay null.
                m_Alarm = new string[4];

                try
                {
                    m_Alarm[0] = holder3[0];
                    m_Alarm[1] = holder3[1];
                    m_Alarm[2] = holder3[2];
                    m_Alarm[3] = holder3[3];
                }
                catch (Exception)
                {
                }
            }

            Dictionary<string[], byte[]> holder2 = new Dictionary<string[], byte[]>();
            if (settings.TryGetValue("SaveLoadDictionaryFav", out holder2)){
                m_FavoritesDictionaryHelper = holder2;
            }
            // Aliased like the history dictionary, so later changes through m_FavoritesDictionary
            // reach the instance that SaveSettings writes.
            m_FavoritesDictionary = m_FavoritesDictionaryHelper;

            bool holder4;
            if (settings.TryGetValue("SaveLoadIsDefautValue", out holder4)){
                IsSetDefautValues = holder4;
            }

            if (settings.TryGetValue("SaveLoadIsDefautIsSetAlarm", out holder4)) {
                IsSetAlarmClock = holder4;
            }

            if (settings.TryGetValue("SaveLoadAllowGps", out holder4))
            {
                AllowGps = holder4;
            }
        }

        private void SaveSettings()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

            int setNumberOfItem = 0;
            int counter = 0;
            bool firstHistoryWrap = true;
            // Example: 9 history items give a 9-row array, and 40 items give 15 rows.
            if (m_AllFavoriteHistory.Count < maxItems)
            {
                setNumberOfItem = m_AllFavoriteHistory.Count;
 
            }
            else
            {
                setNumberOfItem = maxItems;
            }

            string[][] holderNumber = new string[setNumberOfItem][];

            m_Dictionary = m_HistoryDictionary;
            // Only payloads whose key equals a listed item's tag ID go into this dictionary, so
            // entries for items no longer in the history are dropped on save.
            Dictionary<string, byte[]> holderDict1 = new Dictionary<string, byte[]>();
            // Every item is visited, including those past the cap, which overwrite rows already
            // filled in this save.
            foreach (var item in ((App)Application.Current).m_AllFavoriteHistory)
            {
                holderNumber[counter] = new string[6];
                holderNumber[counter][0] = item._act;
                holderNumber[counter][1] = item.m_Description;
                holderNumber[counter][2] = item.m_Category;
                holderNumber[counter][3] = item.m_IconPath;
                holderNumber[counter][4] = item.m_TagSize; 
                holderNumber[counter][5] = item.m_TagID; 

                foreach (KeyValuePair<string, byte[]> pair in m_Dictionary)
                {
                    if (pair.Key == holderNumber[counter][5])
                    {
                        holderDict1.Add(pair.Key, pair.Value);
                        break;
                    }
                }
                counter++;
                // Ring-buffer wrap. The first wrap of each save continues from the CurrentIndex
                // loaded with the list, and later wraps restart at 0. Example: 17 items with
                // CurrentIndex 3 fill slots 0 to 14, then items 16 and 17 overwrite slots 3 and 4,
                // and CurrentIndex becomes 5.
                if(counter == setNumberOfItem){

                    if (firstHistoryWrap == true)
                    {
                        counter = CurrentIndex;
                        firstHistoryWrap = false;
                    }
                    else
                    {
                        counter = 0;
                    }
                }
            }

            // CurrentIndex only moves when this save wrapped.
            if (firstHistoryWrap == false)
            {
                // At loop exit counter is the slot after the last row written, which becomes the
                // start point for the next save's first wrap.
                CurrentIndex = counter;
            }
            
            settings["SaveLoadHistoryList"] = holderNumber;
            settings["SaveLoadCurrentIndex"] = CurrentIndex;
            settings["SaveLoadDictionary"] = holderDict1;
            // Favourites are saved whole, with no cap or filtering.
            settings["SaveLoadDictionaryFav"] = m_FavoritesDictionary;
            settings["SaveLoadIsDefautValue"] = IsSetDefautValues;
            settings["SaveLoadIsDefautIsSetAlarm"] = IsSetAlarmClock;
            settings["SaveLoadAllowGps"] = AllowGps;
            settings["SaveLoadAlarm"] = m_Alarm;
        }

        /// <summary>
        /// Seeds the favourites once; the flag persists through SaveSettings so later loads skip
        /// this block.
        /// </summary>
        private void SetDefautValues()
        {
            if (!IsSetDefautValues)
            {


                // Replaces whatever LoadSettings assigned. Each key holds five strings (title,
                // icon path, category, colour, short label), and each value is the message's byte
                // array.
                m_FavoritesDictionary = new Dictionary<string[], byte[]>();

                //Like on Facebook
                NdefSocialRecord fbNdefNdefSocialRecord = new NdefSocialRecord();
                fbNdefNdefSocialRecord.SocialType = NdefSocialRecord.NfcSocialType.Facebook;
                fbNdefNdefSocialRecord.SocialUserName = "100000000000000";
                NdefMessage MsgFb = new NdefMessage {fbNdefNdefSocialRecord};
                
                m_FavoritesDictionary.Add(new string[] { "Like on Facebook NOKIA US", 
                    "/Assets/Image/icon.facebook.png", "facebook", "#8ec63f", "Nokia US" }, MsgFb.ToByteArray());

                //Wifi Settings
                NdefWpSettingsRecord wifiNdefWpSettingsRecord = new NdefWpSettingsRecord();
                wifiNdefWpSettingsRecord.SettingsApp = NdefWpSettingsRecord.NfcSettingsApp.Wifi;
                MsgFb = new NdefMessage { wifiNdefWpSettingsRecord };

                m_FavoritesDictionary.Add(new string[] { "Wifi Settings", 
                    "/Assets/Image/icon.wifi.png", "settings", "#ffce01", "WiFi" }, MsgFb.ToByteArray());


                //Alarm
                NdefLibrary.Ndef.NdefLaunchAppRecord NdefLaunchAppRecordAlarm = new NdefLibrary.Ndef.NdefLaunchAppRecord();
                NdefLaunchAppRecordAlarm.AddPlatformAppId("WindowsPhone", "{5B04B775-356B-4AA0-AAF8-6491FFEA560A}");
                NdefLaunchAppRecordAlarm.Arguments = "Alarms";
                MsgFb = new NdefMessage { NdefLaunchAppRecordAlarm };

                m_FavoritesDictionary.Add(new string[] { "Alarms", 
                    "/Assets/Image/icon.sysapps.png", "systemapps", "#00aef0", "Alarms" }, MsgFb.ToByteArray());

                // Enables GPS on the first run only; later loads keep the persisted AllowGps.
                AllowGps = true;

                //Visit www.nokia.com
                NdefSpRecord NdefLaunchAppRecord = new NdefSpRecord()
                {
                    Uri = "http://nokia.com",
                    NfcAction = NdefLibrary.Ndef.NdefSpActRecord.NfcActionType.DoAction
                };
                // The title record carries the same URL as display text, tagged with an English
                // language code.
                NdefLaunchAppRecord.AddTitle(new NdefTextRecord()
                {
                    Text = "http://nokia.com",
                    LanguageCode = "en"
                });
                MsgFb = new NdefMessage { NdefLaunchAppRecord };
                m_FavoritesDictionary.Add(new string[] { "visit www.nokia.com", 
                    "/Assets/Image/icon.web.png", "openwebpage", "#458ccc", "visit nokia.com" }, MsgFb.ToByteArray());

                // Set after all four entries are added, so if building any record throws, the next
                // launch or activation tries the seeding again.
                IsSetDefautValues = true;
            }
        }
    }
}
