/*
 * Turns a selected text value back into the enum value that an NDEF record class uses, by matching
 * it against AppResources strings. Every converter checks that the string is known first. If it
 * isn't, the converter throws ArgumentOutOfRangeException carrying
 * AppResources.ExceptionNdefRecordMapStringToEnum, so a caller gets either a real enum member or
 * an exception, never a default. The NearSpeak and Geo tables are rebuilt on each call. The two
 * settings tables are public static fields that are filled once, when the type is initialized. The
 * Bluetooth converter instead searches the names held by NdefBtSecureSimplePairingTools, looking
 * them up from value back to key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NdefExtensions;
using NfcInteractor.Annotations;
using NfcInteractor.Resources;
using NdefLibrary.Ndef;

namespace NfcInteractor.Composer
{
    /// <summary>
    /// All members are static and there is no instance state. The two public dictionaries are built
    /// when the type is initialized, so a repeated key among their resource strings makes
    /// Dictionary.Add throw at that point, which surfaces as a TypeInitializationException rather
    /// than at the code that reads the table. WindowsSettingsRecordTypes has no converter method
    /// here. Its entries are grouped by blank lines into system, devices, network, personalization,
    /// accounts, time and language, ease of access, privacy and update groups, but the dictionary
    /// itself keeps no such grouping or order.
    /// </summary>
    public class NfcRecordDefaultsConversion
    {
        /// <summary>
        /// Maps display strings to NearSpeak record enum types.
        /// </summary>
        public static NdefNearSpeakRecord.NfcNearSpeakType ConvertNearSpeakSelectedValueToType(string selectedValue)
        {
            // The table is built anew on every call, so its keys are the AppResources strings as
            // they read at that moment. If two of these six resource strings were equal, the
            // collection initializer's Add would throw ArgumentException here, before any lookup
            // happens.
            var nearspeakRecordTypes = new Dictionary<string, NdefNearSpeakRecord.NfcNearSpeakType>
            {
                { AppResources.RecordNearSpeakCloud, NdefNearSpeakRecord.NfcNearSpeakType.Cloud },
                { AppResources.RecordNearSpeakOffline, NdefNearSpeakRecord.NfcNearSpeakType.Offline },
                { AppResources.RecordNearSpeakOfflineMulti, NdefNearSpeakRecord.NfcNearSpeakType.OfflineMulti },
                { AppResources.RecordNearSpeakCloudOfflinePrefCloud, NdefNearSpeakRecord.NfcNearSpeakType.CloudOfflinePreferCloud },
                { AppResources.RecordNearSpeakCloudOfflinePrefOffline, NdefNearSpeakRecord.NfcNearSpeakType.CloudOfflinePreferOffline },
                { AppResources.RecordNearSpeakBusinessCard, NdefNearSpeakRecord.NfcNearSpeakType.BusinessCard }
            };
            // Null is rejected up front because Dictionary.ContainsKey throws
            // ArgumentNullException for a null key. With this check, null ends in the same
            // ArgumentOutOfRangeException as an unknown string. Matching uses the default string
            // comparer, so it is exact and case-sensitive: a value that differs only in case or by
            // a trailing space counts as unknown.
            if (selectedValue == null || !nearspeakRecordTypes.ContainsKey(selectedValue))
                throw new ArgumentOutOfRangeException(selectedValue, AppResources.ExceptionNdefRecordMapStringToEnum);

            // This line is reached only when the key was found above, so the indexer cannot throw
            // KeyNotFoundException. The check and the read are two separate hash lookups.
            return nearspeakRecordTypes[selectedValue];
        }


        /// <summary>
        /// Follows the same check-then-read pattern as the NearSpeak converter, over eleven geo
        /// record types.
        /// </summary>
        public static NdefGeoRecord.NfcGeoType ConvertGeoSelectedValueToType(string selectedValue)
        {
            // Like the NearSpeak table, this is rebuilt on every call, so each conversion costs
            // eleven inserts before its single lookup. The order of the entries plays no part in
            // matching.
            var geoRecordTypes = new Dictionary<string, NdefGeoRecord.NfcGeoType>
            {
                { AppResources.RecordGeoUri, NdefGeoRecord.NfcGeoType.GeoUri },
                { AppResources.RecordGeoBingMaps, NdefGeoRecord.NfcGeoType.BingMaps },
                { AppResources.RecordGeoWebRedirect, NdefGeoRecord.NfcGeoType.GeoWebRedirect },
                { AppResources.RecordGeoMsDriveTo, NdefGeoRecord.NfcGeoType.MsDriveTo },
                { AppResources.RecordGeoMsWalkTo, NdefGeoRecord.NfcGeoType.MsWalkTo },
                { AppResources.RecordGeoHereDirections, NdefGeoRecord.NfcGeoType.HereDirections },
                { AppResources.RecordGeoHereDriveGuidance, NdefGeoRecord.NfcGeoType.HereDriveGuidance },
                { AppResources.RecordGeoHereWalkGuidance, NdefGeoRecord.NfcGeoType.HereWalkGuidance },
                { AppResources.RecordGeoHerePublicTransit, NdefGeoRecord.NfcGeoType.HerePublicTransit },
                { AppResources.RecordGeoHereExploreShowMap, NdefGeoRecord.NfcGeoType.HereExploreShowMap },
                { AppResources.RecordGeoHereExploreShowPlace, NdefGeoRecord.NfcGeoType.HereExploreShowPlace }
            };

            // There is no null guard here, so a null selectedValue makes ContainsKey throw
            // ArgumentNullException instead of the ArgumentOutOfRangeException raised for an
            // unknown string.
            if (!geoRecordTypes.ContainsKey(selectedValue))
                throw new ArgumentOutOfRangeException(selectedValue, AppResources.ExceptionNdefRecordMapStringToEnum);

            // For example, the string held in AppResources.RecordGeoBingMaps returns
            // NfcGeoType.BingMaps.
            return geoRecordTypes[selectedValue];
        }

        /// <summary>
        /// This converter reads the shared static WpSettingsRecordTypes field instead of building a
        /// local table. Because that field is public and not readonly, anything other code adds to,
        /// removes from or reassigns there changes what this method accepts.
        /// </summary>
        public static NdefWpSettingsRecord.NfcSettingsApp ConvertWpSettingsSelectedValueToType(string selectedValue)
        {
            // As in the Geo converter, null reaches ContainsKey unchecked and raises
            // ArgumentNullException.
            if (!WpSettingsRecordTypes.ContainsKey(selectedValue))
                throw new ArgumentOutOfRangeException(selectedValue, AppResources.ExceptionNdefRecordMapStringToEnum);

            // For example, the AppResources.RecordWpSettingsWifi string returns
            // NfcSettingsApp.Wifi. The keys are the resource strings as they read when the type
            // was initialized, so a later change in the resource text does not update them.
            return WpSettingsRecordTypes[selectedValue];
        }

        /// <summary>
        /// A dictionary mapping resource strings to Windows Phone settings enumeration values.
        /// </summary>
        [NotNull]
        public static Dictionary<string, NdefWpSettingsRecord.NfcSettingsApp> WpSettingsRecordTypes = new Dictionary<string, NdefWpSettingsRecord.NfcSettingsApp>
            {
                { AppResources.RecordWpSettingsAirplaneMode, NdefWpSettingsRecord.NfcSettingsApp.AirplaneMode },
                { AppResources.RecordWpSettingsBluetooth, NdefWpSettingsRecord.NfcSettingsApp.Bluetooth },
                { AppResources.RecordWpSettingsCellular, NdefWpSettingsRecord.NfcSettingsApp.Cellular },
                { AppResources.RecordWpSettingsEmailAndAccounts, NdefWpSettingsRecord.NfcSettingsApp.EmailAndAccounts },
                { AppResources.RecordWpSettingsLocation, NdefWpSettingsRecord.NfcSettingsApp.Location },
                { AppResources.RecordWpSettingsLock, NdefWpSettingsRecord.NfcSettingsApp.Lock },
                { AppResources.RecordWpSettingsPower, NdefWpSettingsRecord.NfcSettingsApp.Power },
                { AppResources.RecordWpSettingsScreenRotation, NdefWpSettingsRecord.NfcSettingsApp.ScreenRotation },
                { AppResources.RecordWpSettingsWifi, NdefWpSettingsRecord.NfcSettingsApp.Wifi },
                { AppResources.RecordWpSettingsBattery, NdefWpSettingsRecord.NfcSettingsApp.Battery },
                { AppResources.RecordWpSettingsCamera, NdefWpSettingsRecord.NfcSettingsApp.Camera },
                { AppResources.RecordWpSettingsWallet, NdefWpSettingsRecord.NfcSettingsApp.Wallet },
                { AppResources.RecordWpSettingsNetworkProfileUpdate, NdefWpSettingsRecord.NfcSettingsApp.NetworkProfileUpdate },
                { AppResources.RecordWpSettingsNfcTransactions, NdefWpSettingsRecord.NfcSettingsApp.NfcTransactions },
                { AppResources.RecordWpSettingsNotifications, NdefWpSettingsRecord.NfcSettingsApp.Notifications },
                { AppResources.RecordWpSettingsProximity, NdefWpSettingsRecord.NfcSettingsApp.Proximity },
                { AppResources.RecordWpSettingsUiccToolkit, NdefWpSettingsRecord.NfcSettingsApp.UiccToolkit },
                { AppResources.RecordWpSettingsWorkplace, NdefWpSettingsRecord.NfcSettingsApp.Workplace }
            };

    /// <summary>
    /// A dictionary mapping resource strings to Windows settings enumeration values.
    /// </summary>
    [NotNull]
    public static Dictionary<string, NdefWindowsSettingsRecord.NfcSettingsApp> WindowsSettingsRecordTypes = new Dictionary<string, NdefWindowsSettingsRecord.NfcSettingsApp>
            {
                { AppResources.RecordWindowsSettingsSettingsHome, NdefWindowsSettingsRecord.NfcSettingsApp.SettingsHome },

                { AppResources.RecordWindowsSettingsSystemDisplay, NdefWindowsSettingsRecord.NfcSettingsApp.SystemDisplay },
                { AppResources.RecordWindowsSettingsSystemNotifications, NdefWindowsSettingsRecord.NfcSettingsApp.SystemNotifications },
                { AppResources.RecordWindowsSettingsSystemPhone, NdefWindowsSettingsRecord.NfcSettingsApp.SystemPhone },
                { AppResources.RecordWindowsSettingsSystemMessaging, NdefWindowsSettingsRecord.NfcSettingsApp.SystemMessaging },
                { AppResources.RecordWindowsSettingsSystemBatterySaver, NdefWindowsSettingsRecord.NfcSettingsApp.SystemBatterySaver },
                { AppResources.RecordWindowsSettingsSystemBatterySaverSettings, NdefWindowsSettingsRecord.NfcSettingsApp.SystemBatterySaverSettings },
                { AppResources.RecordWindowsSettingsSystemBatteryUse, NdefWindowsSettingsRecord.NfcSettingsApp.SystemBatteryUse },
                { AppResources.RecordWindowsSettingsSystemPower, NdefWindowsSettingsRecord.NfcSettingsApp.SystemPower },
                { AppResources.RecordWindowsSettingsSystemEncryption, NdefWindowsSettingsRecord.NfcSettingsApp.SystemEncryption },
                { AppResources.RecordWindowsSettingsSystemOfflineMaps, NdefWindowsSettingsRecord.NfcSettingsApp.SystemOfflineMaps },
                { AppResources.RecordWindowsSettingsSystemAbout, NdefWindowsSettingsRecord.NfcSettingsApp.SystemAbout },

                { AppResources.RecordWindowsSettingsDevicesCamera, NdefWindowsSettingsRecord.NfcSettingsApp.DevicesCamera },
                { AppResources.RecordWindowsSettingsDevicesBluetooth, NdefWindowsSettingsRecord.NfcSettingsApp.DevicesBluetooth },
                { AppResources.RecordWindowsSettingsDevicesMouseTouchpad, NdefWindowsSettingsRecord.NfcSettingsApp.DevicesMouseTouchpad },
                { AppResources.RecordWindowsSettingsDevicesNfc, NdefWindowsSettingsRecord.NfcSettingsApp.DevicesNfc },

                { AppResources.RecordWindowsSettingsNetworkWifi, NdefWindowsSettingsRecord.NfcSettingsApp.NetworkWifi },
                { AppResources.RecordWindowsSettingsNetworkAirplaneMode, NdefWindowsSettingsRecord.NfcSettingsApp.NetworkAirplaneMode },
                { AppResources.RecordWindowsSettingsNetworkDataUsage, NdefWindowsSettingsRecord.NfcSettingsApp.NetworkDataUsage },
                { AppResources.RecordWindowsSettingsNetworkCellularSim, NdefWindowsSettingsRecord.NfcSettingsApp.NetworkCellularSim },
                { AppResources.RecordWindowsSettingsNetworkMobileHotspot, NdefWindowsSettingsRecord.NfcSettingsApp.NetworkMobileHotspot },
                { AppResources.RecordWindowsSettingsNetworkProxy, NdefWindowsSettingsRecord.NfcSettingsApp.NetworkProxy },

                { AppResources.RecordWindowsSettingsPersonalization, NdefWindowsSettingsRecord.NfcSettingsApp.Personalization },
                { AppResources.RecordWindowsSettingsPersonalizationBackground, NdefWindowsSettingsRecord.NfcSettingsApp.PersonalizationBackground },
                { AppResources.RecordWindowsSettingsPersonalizationColors, NdefWindowsSettingsRecord.NfcSettingsApp.PersonalizationColors },
                { AppResources.RecordWindowsSettingsPersonalizationSounds, NdefWindowsSettingsRecord.NfcSettingsApp.PersonalizationSounds },
                { AppResources.RecordWindowsSettingsPersonalizationLockScreen, NdefWindowsSettingsRecord.NfcSettingsApp.PersonalizationLockScreen },
            
                { AppResources.RecordWindowsSettingsAccountsEmail, NdefWindowsSettingsRecord.NfcSettingsApp.AccountsEmail },
                { AppResources.RecordWindowsSettingsAccountsWorkAccess, NdefWindowsSettingsRecord.NfcSettingsApp.AccountsWorkAccess },
                { AppResources.RecordWindowsSettingsAccountsSync, NdefWindowsSettingsRecord.NfcSettingsApp.AccountsSync },

                { AppResources.RecordWindowsSettingsTimeLanguageDateTime, NdefWindowsSettingsRecord.NfcSettingsApp.TimeLanguageDateTime },
                { AppResources.RecordWindowsSettingsTimeLanguageRegion, NdefWindowsSettingsRecord.NfcSettingsApp.TimeLanguageRegion },

                { AppResources.RecordWindowsSettingsEaseOfAccessNarrator, NdefWindowsSettingsRecord.NfcSettingsApp.EaseOfAccessNarrator },
                { AppResources.RecordWindowsSettingsEaseOfAccessMagnifier, NdefWindowsSettingsRecord.NfcSettingsApp.EaseOfAccessMagnifier },
                { AppResources.RecordWindowsSettingsEaseOfAccessHighContrast, NdefWindowsSettingsRecord.NfcSettingsApp.EaseOfAccessHighContrast },
                { AppResources.RecordWindowsSettingsEaseOfAccessClosedCaptions, NdefWindowsSettingsRecord.NfcSettingsApp.EaseOfAccessClosedCaptions },
                { AppResources.RecordWindowsSettingsEaseOfAccessKeyboard, NdefWindowsSettingsRecord.NfcSettingsApp.EaseOfAccessKeyboard },
                { AppResources.RecordWindowsSettingsEaseOfAccessMouse, NdefWindowsSettingsRecord.NfcSettingsApp.EaseOfAccessMouse },
                { AppResources.RecordWindowsSettingsEaseOfAccessOther, NdefWindowsSettingsRecord.NfcSettingsApp.EaseOfAccessOther },

                { AppResources.RecordWindowsSettingsPrivacyLocation, NdefWindowsSettingsRecord.NfcSettingsApp.PrivacyLocation },
                { AppResources.RecordWindowsSettingsPrivacyCamera, NdefWindowsSettingsRecord.NfcSettingsApp.PrivacyCamera },
                { AppResources.RecordWindowsSettingsPrivacyMicrophone, NdefWindowsSettingsRecord.NfcSettingsApp.PrivacyMicrophone },
                { AppResources.RecordWindowsSettingsPrivacyMotion, NdefWindowsSettingsRecord.NfcSettingsApp.PrivacyMotion },
                { AppResources.RecordWindowsSettingsPrivacySpeechInkingTyping, NdefWindowsSettingsRecord.NfcSettingsApp.PrivacySpeechInkingTyping },
                { AppResources.RecordWindowsSettingsPrivacyAccountInfo, NdefWindowsSettingsRecord.NfcSettingsApp.PrivacyAccountInfo },
                { AppResources.RecordWindowsSettingsPrivacyContacts, NdefWindowsSettingsRecord.NfcSettingsApp.PrivacyContacts },
                { AppResources.RecordWindowsSettingsPrivacyCalendar, NdefWindowsSettingsRecord.NfcSettingsApp.PrivacyCalendar },
                { AppResources.RecordWindowsSettingsPrivacyCallHistory, NdefWindowsSettingsRecord.NfcSettingsApp.PrivacyCallHistory },
                { AppResources.RecordWindowsSettingsPrivacyEmail, NdefWindowsSettingsRecord.NfcSettingsApp.PrivacyEmail },
                { AppResources.RecordWindowsSettingsPrivacyMessaging, NdefWindowsSettingsRecord.NfcSettingsApp.PrivacyMessaging },
                { AppResources.RecordWindowsSettingsPrivacyRadios, NdefWindowsSettingsRecord.NfcSettingsApp.PrivacyRadios },
                { AppResources.RecordWindowsSettingsPrivacyBackgroundApps, NdefWindowsSettingsRecord.NfcSettingsApp.PrivacyBackgroundApps },
                { AppResources.RecordWindowsSettingsPrivacyOtherDevices, NdefWindowsSettingsRecord.NfcSettingsApp.PrivacyOtherDevices },
                { AppResources.RecordWindowsSettingsPrivacyFeedback, NdefWindowsSettingsRecord.NfcSettingsApp.PrivacyFeedback },

                { AppResources.RecordWindowsSettingsUpdateSecurityDevelopers, NdefWindowsSettingsRecord.NfcSettingsApp.UpdateSecurityDevelopers },

            };

        /// <summary>
        /// Class of Device Major Types
        /// e.g. Audio/Video (tablet, wearable, phone, modem, etc.), wireless (printer, scanner, camera, smartphone)
        /// </summary>
        /// <seealso cref="ConvertBtMajorDeviceClassSelectedValueToType"/>
        /// <seealso cref="NdefBtSecureSimplePairingRecord"/>
        public static NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes ConvertBtMajorDeviceClassSelectedValueToType(string selectedValue)
        {
            // The lookup runs in reverse. MajorDeviceClassNames is keyed by MajorDeviceClassTypes
            // with the names as its values, so membership is tested with ContainsValue, which
            // scans every entry instead of doing a hash lookup. A null selectedValue does not
            // throw here; it passes only if some entry's name is null.
            if (!NdefBtSecureSimplePairingTools.MajorDeviceClassNames.ContainsValue(selectedValue))
                throw new ArgumentOutOfRangeException(selectedValue, AppResources.ExceptionNdefRecordMapStringToEnum);

            // FirstOrDefault scans the entries again and takes the first pair whose name equals
            // selectedValue, compared ordinally and case-sensitively. If several device classes
            // share one name, whichever enumerates first wins. The default pair, whose Key would
            // be the enum's zero value, cannot come back, because the ContainsValue check above
            // already proved that a match exists.
            return NdefBtSecureSimplePairingTools.MajorDeviceClassNames.FirstOrDefault(x => x.Value == selectedValue).Key;
        }
    }
}
