using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Diagnostics;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Newtonsoft.Json;
using NFCToolkit.Resources;
using Telerik.Windows.Controls.Reminders.Trial;

namespace NFCToolkit
{
    /// <summary>
    /// The application: its root frame with the deep-link mapper, and the state the pages share,
    /// loaded from the settings the pages save.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The root frame of the Windows Phone application.
        /// </summary>
        public static PhoneApplicationFrame RootFrame { get; private set; }

        // Settings page and extras ("open directly") flags, kept under the same names in the settings.
        public static bool isLocationAllowed;
        public static bool IdleDetectionIsChecked;
        public static bool MusicAppSwitchIsChecked;
        public static bool NavigationAppSwitchIsChecked;
        public static bool isShoppingListOpenDirectlyCheckBoxChecked;
        public static bool isTodoListOpenDirectlyCheckBoxChecked;
        public static bool isCalenderCheckOpenDirectlyCheckBoxChecked;
        public static bool isopenMixPlaySharePageDirectlyCheckBoxChecked;
        public static bool isopenCarDashboardPageDirectlyCheckBoxChecked;

        // The custom profile, kept under the same names in the settings.
        public static bool customProfileSaved;
        public static bool custProfileRadioShuffle;
        public static string custProfileName;
        public static string custProfileSettingsName;
        public static string custProfileSettingsName1;
        public static string custProfileSettingsName2;
        public static string custProfileSettingsName3;
        public static string custProfileSettingsName4;
        public static string custProfileSettingsName5;
        public static string custProfileSettingsNameExtra;
        public static string custProfileSettingsNameStation;
        public static string custProfileExtraName;
        public static string custProfileLaunchAppName;
        public static string custProfileLaunchAppUriScheme;

        // The stored lists, as JSON.
        public static string AppsAddedByOtherDevsJSONString;
        public static List<AppsWithCustomUriScheme> ListOfAppsAddedByOtherDevs;
        public static string SavedAdressesListString;

        // What a tag or link handed over, and the run's own state.
        public static string ShoppingListFromTag;
        public static string TodoListFromTag;
        public static string CalenderLauncherFromTag;
        public static bool CalenderCheckIsLaunchedFromTag;
        public static bool AppWasAlreadyAddedForNavigation;
        public static bool isActionDialogShown;
        public static bool isSilentmodeActive;
        public static bool wasTombstoned;
        public static string ModeString = "normalMode";
        public static string ModeStringFromNFC;
        public static string Geocoordstring;

        public static string BackgroundImageString = "/Images/background.png";
        public static string VersionNumber = new AssemblyName(Assembly.GetExecutingAssembly().FullName).Version.ToString();

        /// <summary>Countries (two letters, upper case) where MixRadio is offered.</summary>
        public static string[] supportedMixRadioCountriesArray = { "AT", "AU", "BE", "BR", "CA", "CH", "DE", "DK", "ES", "FI", "FR", "GB", "IE", "IN", "IT", "MX", "NL", "NO", "NZ", "PL", "PT", "RU", "SE", "US" };

        /// <summary>The trial runs for 10 days from the first start.</summary>
        public static RadTrialApplicationReminder trialReminder;

        /// <summary>The phone's culture name, e.g. "de-DE".</summary>
        public static string GetCurrentCulture()
        {
            return CultureInfo.CurrentCulture.Name;
        }

        /// <summary>
        /// Constructor for the Windows Phone application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions.
            UnhandledException += Application_UnhandledException;
            InitializeComponent();
            InitializePhoneApplication();
            InitializeLanguage();

            trialReminder = new RadTrialApplicationReminder { AllowedTrialPeriod = TimeSpan.FromDays(10) };
        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            LoadSettings();
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            wasTombstoned = !e.IsApplicationInstancePreserved;
            if (wasTombstoned)
                LoadSettings();
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            SaveLists();
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            SaveLists();
        }

        /// <summary>Reads each saved flag and string into its field; a key never saved keeps the default.</summary>
        private static void LoadSettings()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            foreach (FieldInfo field in typeof(App).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (settings.Contains(field.Name) && field.FieldType.IsInstanceOfType(settings[field.Name]))
                    field.SetValue(null, settings[field.Name]);
            }
            if (AppsAddedByOtherDevsJSONString != null)
                ListOfAppsAddedByOtherDevs = JsonConvert.DeserializeObject<List<AppsWithCustomUriScheme>>(AppsAddedByOtherDevsJSONString);
            PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionIsChecked ? IdleDetectionMode.Enabled : IdleDetectionMode.Disabled;
            if (isLocationAllowed)
                StartLocation();
        }

        /// <summary>Keeps Geocoordstring at the phone's position, for the location profile and the map page, while the user allows it.</summary>
        private static void StartLocation()
        {
            GeoCoordinateWatcher watcher = new GeoCoordinateWatcher();
            watcher.PositionChanged += (s, e) => Geocoordstring = e.Position.Location.ToString();
            watcher.Start();
        }

        /// <summary>The list of apps other developers added lives only in this field until it is saved here.</summary>
        private static void SaveLists()
        {
            if (AppsAddedByOtherDevsJSONString != null)
                IsolatedStorageSettings.ApplicationSettings["AppsAddedByOtherDevsJSONString"] = AppsAddedByOtherDevsJSONString;
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        // Initialize the app's font and flow direction as defined in its localized resource strings.
        private void InitializeLanguage()
        {
            RootFrame.Language = XmlLanguage.GetLanguage(AppResources.ResourceLanguage);
            RootFrame.FlowDirection = (FlowDirection)Enum.Parse(typeof(FlowDirection), AppResources.ResourceFlowDirection);
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // nfctoolkit: deep links go to the main page with their values in the query string.
            RootFrame.UriMapper = new UriSchemeMapper();

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
