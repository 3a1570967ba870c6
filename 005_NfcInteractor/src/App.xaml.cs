using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.ApplicationInsights.Telemetry.WindowsStore;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using NfcInteractor.FileHandling;
using NfcInteractor.Nfc;

namespace NfcInteractor
{
    public partial class App : Application
    {
        private const string ApplicationInsightsId = "nfcinteractor";

        private readonly LicenseInformation _licenseInformation = new LicenseInformation();

        /// <summary>
        /// The root frame of the Windows Phone application.
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// The app's NFC logic, shared by all pages.
        /// </summary>
        public NfcAppLogic AppLogic { get; private set; }

        /// <summary>
        /// Asks the store's licence each time, so a purchase counts at once.
        /// </summary>
        public bool IsTrial
        {
            get { return _licenseInformation.IsTrial(); }
        }

        public App()
        {
            UnhandledException += Application_UnhandledException;
            InitializeComponent();
            InitializePhoneApplication();
            AppLogic = new NfcAppLogic();
        }

        // Code to execute when the application is launching (eg, from Start)
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            ClientAnalyticsSession.Default.Start(ApplicationInsightsId);
        }

        // Code to execute when the application is activated (brought to foreground)
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            if (!e.IsApplicationInstancePreserved)
            {
                ClientAnalyticsSession.Default.Start(ApplicationInsightsId);
                AppLogic.ScheduleStateRestore(NfcAppLogic.AppSettings.SettingRememberComposer);
            }
            else
            {
                // The page stays loaded, so NFC, shut down on deactivation, starts again here.
                AppLogic.InitializeNfc();
            }
        }

        // Code to execute when the application is deactivated (sent to background)
        private async void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            AppLogic.Shutdown();
            await LiveTileCreator.UpdateMainLiveTile();
        }

        // Code to execute when the application is closing (eg, user hit Back)
        private async void Application_Closing(object sender, ClosingEventArgs e)
        {
            AppLogic.Shutdown();
            await LiveTileCreator.UpdateMainLiveTile();
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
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
            if (phoneApplicationInitialized)
                return;

            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // File and protocol launches are mapped to the main page.
            RootFrame.UriMapper = new AssociationUriMapper();
            phoneApplicationInitialized = true;
        }

        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
