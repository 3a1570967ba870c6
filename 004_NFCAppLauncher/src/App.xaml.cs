using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace NFCAppLauncher
{
    /// <summary>
    /// Provides easy access to the root frame of the Phone Application.
    /// </summary>
    /// <returns>The root frame of the Phone Application.</returns>
    public partial class App : Application
    {
        /// <summary>
        /// The root frame of the Windows Phone application.
        /// </summary>
        public static PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// The start of the links this app's tags carry (its protocol association); the tag's
        /// action follows as a query, e.g. AssociationUri + "actiontype=CallNumber&amp;number=...".
        /// </summary>
        public static string AssociationUri = "nfclaunchit:action?";

        /// <summary>
        /// The action waiting to be written to the next tag that TapNFC sees.
        /// </summary>
        public static ActionItem EnQueuedData;

        /// <summary>
        /// The built-in pages for buying NFC tags, used when the server has sent none.
        /// </summary>
        public static string AmazonBuyLink = "http://www.amazon.com/s?k=nfc+tags";
        public static string eBayBuyLink = "http://www.ebay.com/sch/i.html?_nkw=nfc+tags";

        /// <summary>
        /// Shows the voice search; kept in the phone's settings.
        /// </summary>
        public static bool accessibilityEnabled
        {
            get { return Stored(LocalStorageKeys.accessibilityEnabled, false); }
            set
            {
                IsolatedStorageSettings.ApplicationSettings[LocalStorageKeys.accessibilityEnabled] = value;
                IsolatedStorageSettings.ApplicationSettings.Save();
            }
        }

        /// <summary>
        /// When the app list was last synced from the server, DateTime.MinValue before the first sync.
        /// </summary>
        public static DateTime LastUpdateCheck { get { return Stored(LocalStorageKeys.lastUpdateCheck, DateTime.MinValue); } }

        /// <summary>
        /// The buy links the server sent, empty when it sent none.
        /// </summary>
        public static string serverBuyLink { get { return Stored(LocalStorageKeys.serverBuyLink, ""); } }
        public static string serverAmazonBuyLink { get { return Stored(LocalStorageKeys.serverAmazonLink, ""); } }
        public static string serverEBayBuyLink { get { return Stored(LocalStorageKeys.serverEbayLink, ""); } }

        private static T Stored<T>(string key, T fallback)
        {
            T value;
            return IsolatedStorageSettings.ApplicationSettings.TryGetValue(key, out value) ? value : fallback;
        }
        
        public App()
        {
            InitializeComponent();

            // Create the frame; it becomes RootVisual once the first page is shown.
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // The mapper must be in place before the first navigation, so a launch URI of a tag's
            // association link is rewritten to PerformLaunchAction before the frame resolves it.
            RootFrame.UriMapper = new AssociationUriMapper();
        }

        // Set the root visual once the first page is shown
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
    }
}
