// Stand-in for the NDEF library used by the phone apps: URI records that open a settings page of Windows Phone or of Windows.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NdefLibrary.Ndef
{
    /// <summary>
    /// Windows Phone settings page as a URI record: "ms-settings-&lt;page&gt;:", where the page is
    /// the lower-case name of the value (a rule chosen here; the first nine are the phone's own pages).
    /// </summary>
    public class NdefWpSettingsRecord : NdefUriRecord
    {
        // The composer stores and casts the numbers, so the canonical names keep their order (0 to 17).
        // Airplanemode, Wireless, Accounts and Profile are the names other apps use for the same
        // pages (Profile is the lock screen page in NFCToolkit's picker); each alias follows its
        // canonical name, so that ToString gives the canonical name.
        public enum NfcSettingsApp
        {
            AirplaneMode,
            Airplanemode = AirplaneMode,
            Bluetooth,
            Cellular,
            EmailAndAccounts,
            Accounts = EmailAndAccounts,
            Location,
            Lock,
            Profile = Lock,
            Power,
            ScreenRotation,
            Wifi,
            Wireless = Wifi,
            Battery,
            Camera,
            Wallet,
            NetworkProfileUpdate,
            NfcTransactions,
            Notifications,
            Proximity,
            UiccToolkit,
            Workplace
        }

        private static readonly Dictionary<NfcSettingsApp, string> Pages = new Dictionary<NfcSettingsApp, string>
        {
            { NfcSettingsApp.AirplaneMode, "airplanemode" },
            { NfcSettingsApp.Bluetooth, "bluetooth" },
            { NfcSettingsApp.Cellular, "cellular" },
            { NfcSettingsApp.EmailAndAccounts, "emailandaccounts" },
            { NfcSettingsApp.Location, "location" },
            { NfcSettingsApp.Lock, "lock" },
            { NfcSettingsApp.Power, "power" },
            { NfcSettingsApp.ScreenRotation, "screenrotation" },
            { NfcSettingsApp.Wifi, "wifi" },
            { NfcSettingsApp.Battery, "battery" },
            { NfcSettingsApp.Camera, "camera" },
            { NfcSettingsApp.Wallet, "wallet" },
            { NfcSettingsApp.NetworkProfileUpdate, "networkprofileupdate" },
            { NfcSettingsApp.NfcTransactions, "nfctransactions" },
            { NfcSettingsApp.Notifications, "notifications" },
            { NfcSettingsApp.Proximity, "proximity" },
            { NfcSettingsApp.UiccToolkit, "uicctoolkit" },
            { NfcSettingsApp.Workplace, "workplace" }
        };

        public NdefWpSettingsRecord()
        {
            SettingsApp = NfcSettingsApp.AirplaneMode;
        }

        public NdefWpSettingsRecord(NdefRecord other) : base(other)
        {
            if (!IsSettingsUri(Uri)) throw new NdefException("The record does not hold a Windows Phone settings URI.");
        }

        [IgnoreDataMember]
        public NfcSettingsApp SettingsApp
        {
            get
            {
                NfcSettingsApp app;
                return TryParse(Uri, out app) ? app : NfcSettingsApp.AirplaneMode;
            }
            set
            {
                string page;
                if (!Pages.TryGetValue(value, out page)) throw new NdefException("Unknown Windows Phone settings page.");
                Uri = "ms-settings-" + page + ":";
            }
        }

        internal static bool IsSettingsUri(string uri)
        {
            NfcSettingsApp app;
            return TryParse(uri, out app);
        }

        private static bool TryParse(string uri, out NfcSettingsApp app)
        {
            foreach (var page in Pages)
            {
                if (string.Equals(uri, "ms-settings-" + page.Value + ":", StringComparison.OrdinalIgnoreCase))
                {
                    app = page.Key;
                    return true;
                }
            }
            app = NfcSettingsApp.AirplaneMode;
            return false;
        }
    }

    /// <summary>Windows settings page as a URI record: "ms-settings:&lt;page&gt;" with the page names of Windows.</summary>
    public class NdefWindowsSettingsRecord : NdefUriRecord
    {
        public enum NfcSettingsApp
        {
            SettingsHome,
            SystemDisplay,
            SystemNotifications,
            SystemPhone,
            SystemMessaging,
            SystemBatterySaver,
            SystemBatterySaverSettings,
            SystemBatteryUse,
            SystemPower,
            SystemEncryption,
            SystemOfflineMaps,
            SystemAbout,
            DevicesCamera,
            DevicesBluetooth,
            DevicesMouseTouchpad,
            DevicesNfc,
            NetworkWifi,
            NetworkAirplaneMode,
            NetworkDataUsage,
            NetworkCellularSim,
            NetworkMobileHotspot,
            NetworkProxy,
            Personalization,
            PersonalizationBackground,
            PersonalizationColors,
            PersonalizationSounds,
            PersonalizationLockScreen,
            AccountsEmail,
            AccountsWorkAccess,
            AccountsSync,
            TimeLanguageDateTime,
            TimeLanguageRegion,
            EaseOfAccessNarrator,
            EaseOfAccessMagnifier,
            EaseOfAccessHighContrast,
            EaseOfAccessClosedCaptions,
            EaseOfAccessKeyboard,
            EaseOfAccessMouse,
            EaseOfAccessOther,
            PrivacyLocation,
            PrivacyCamera,
            PrivacyMicrophone,
            PrivacyMotion,
            PrivacySpeechInkingTyping,
            PrivacyAccountInfo,
            PrivacyContacts,
            PrivacyCalendar,
            PrivacyCallHistory,
            PrivacyEmail,
            PrivacyMessaging,
            PrivacyRadios,
            PrivacyBackgroundApps,
            PrivacyOtherDevices,
            PrivacyFeedback,
            UpdateSecurityDevelopers
        }

        private static readonly Dictionary<NfcSettingsApp, string> Pages = new Dictionary<NfcSettingsApp, string>
        {
            { NfcSettingsApp.SettingsHome, "" },
            { NfcSettingsApp.SystemDisplay, "screenrotation" },
            { NfcSettingsApp.SystemNotifications, "notifications" },
            { NfcSettingsApp.SystemPhone, "phone" },
            { NfcSettingsApp.SystemMessaging, "messaging" },
            { NfcSettingsApp.SystemBatterySaver, "batterysaver" },
            { NfcSettingsApp.SystemBatterySaverSettings, "batterysaver-settings" },
            { NfcSettingsApp.SystemBatteryUse, "batterysaver-usagedetails" },
            { NfcSettingsApp.SystemPower, "powersleep" },
            { NfcSettingsApp.SystemEncryption, "deviceencryption" },
            { NfcSettingsApp.SystemOfflineMaps, "maps" },
            { NfcSettingsApp.SystemAbout, "about" },
            { NfcSettingsApp.DevicesCamera, "camera" },
            { NfcSettingsApp.DevicesBluetooth, "bluetooth" },
            { NfcSettingsApp.DevicesMouseTouchpad, "mousetouchpad" },
            { NfcSettingsApp.DevicesNfc, "proximity" },
            { NfcSettingsApp.NetworkWifi, "network-wifi" },
            { NfcSettingsApp.NetworkAirplaneMode, "network-airplanemode" },
            { NfcSettingsApp.NetworkDataUsage, "datausage" },
            { NfcSettingsApp.NetworkCellularSim, "network-cellular" },
            { NfcSettingsApp.NetworkMobileHotspot, "network-mobilehotspot" },
            { NfcSettingsApp.NetworkProxy, "network-proxy" },
            { NfcSettingsApp.Personalization, "personalization" },
            { NfcSettingsApp.PersonalizationBackground, "personalization-background" },
            { NfcSettingsApp.PersonalizationColors, "personalization-colors" },
            { NfcSettingsApp.PersonalizationSounds, "sounds" },
            { NfcSettingsApp.PersonalizationLockScreen, "lockscreen" },
            { NfcSettingsApp.AccountsEmail, "emailandaccounts" },
            { NfcSettingsApp.AccountsWorkAccess, "workplace" },
            { NfcSettingsApp.AccountsSync, "sync" },
            { NfcSettingsApp.TimeLanguageDateTime, "dateandtime" },
            { NfcSettingsApp.TimeLanguageRegion, "regionlanguage" },
            { NfcSettingsApp.EaseOfAccessNarrator, "easeofaccess-narrator" },
            { NfcSettingsApp.EaseOfAccessMagnifier, "easeofaccess-magnifier" },
            { NfcSettingsApp.EaseOfAccessHighContrast, "easeofaccess-highcontrast" },
            { NfcSettingsApp.EaseOfAccessClosedCaptions, "easeofaccess-closedcaptioning" },
            { NfcSettingsApp.EaseOfAccessKeyboard, "easeofaccess-keyboard" },
            { NfcSettingsApp.EaseOfAccessMouse, "easeofaccess-mouse" },
            { NfcSettingsApp.EaseOfAccessOther, "easeofaccess-otheroptions" },
            { NfcSettingsApp.PrivacyLocation, "privacy-location" },
            { NfcSettingsApp.PrivacyCamera, "privacy-webcam" },
            { NfcSettingsApp.PrivacyMicrophone, "privacy-microphone" },
            { NfcSettingsApp.PrivacyMotion, "privacy-motion" },
            { NfcSettingsApp.PrivacySpeechInkingTyping, "privacy-speechtyping" },
            { NfcSettingsApp.PrivacyAccountInfo, "privacy-accountinfo" },
            { NfcSettingsApp.PrivacyContacts, "privacy-contacts" },
            { NfcSettingsApp.PrivacyCalendar, "privacy-calendar" },
            { NfcSettingsApp.PrivacyCallHistory, "privacy-callhistory" },
            { NfcSettingsApp.PrivacyEmail, "privacy-email" },
            { NfcSettingsApp.PrivacyMessaging, "privacy-messaging" },
            { NfcSettingsApp.PrivacyRadios, "privacy-radios" },
            { NfcSettingsApp.PrivacyBackgroundApps, "privacy-backgroundapps" },
            { NfcSettingsApp.PrivacyOtherDevices, "privacy-customdevices" },
            { NfcSettingsApp.PrivacyFeedback, "privacy-feedback" },
            { NfcSettingsApp.UpdateSecurityDevelopers, "developers" }
        };

        public NdefWindowsSettingsRecord()
        {
            SettingsApp = NfcSettingsApp.SettingsHome;
        }

        public NdefWindowsSettingsRecord(NdefRecord other) : base(other)
        {
            if (!IsSettingsUri(Uri)) throw new NdefException("The record does not hold a Windows settings URI.");
        }

        [IgnoreDataMember]
        public NfcSettingsApp SettingsApp
        {
            get
            {
                NfcSettingsApp app;
                return TryParse(Uri, out app) ? app : NfcSettingsApp.SettingsHome;
            }
            set
            {
                string page;
                if (!Pages.TryGetValue(value, out page)) throw new NdefException("Unknown Windows settings page.");
                Uri = "ms-settings:" + page;
            }
        }

        internal static bool IsSettingsUri(string uri)
        {
            NfcSettingsApp app;
            return TryParse(uri, out app);
        }

        private static bool TryParse(string uri, out NfcSettingsApp app)
        {
            foreach (var page in Pages)
            {
                if (string.Equals(uri, "ms-settings:" + page.Value, StringComparison.OrdinalIgnoreCase))
                {
                    app = page.Key;
                    return true;
                }
            }
            app = NfcSettingsApp.SettingsHome;
            return false;
        }
    }
}
