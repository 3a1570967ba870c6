/*
 * Holds the app's fixed NFC lookup data in static fields: image path templates for tiles, default
 * detail image paths, a table giving each message type its display text, image number and help
 * flag, and two tables from display names to identifier strings for system apps and settings
 * pages. All of them are built once by static initializers when the class is first used. The two
 * GetNameForMessageType overloads read only the message type table. The integer form checks its
 * value against the enum and passes it on to the enum form, which returns the entry's text or
 * null.
 */
using System.Collections.Generic;
using NfcInteractor.Resources;

namespace NfcInteractor.Nfc
{
    public static class NfcDefinitions
    {
        /// <summary>
        /// Each tile path is a composite format string with one {0:D3} slot, which pads an integer
        /// to at least three digits. Formatting 5 yields /Assets/Tiles/NfcTile-005.png and 31
        /// yields NfcTile-031.png, while 1234 keeps all four digits. Formatting with no argument
        /// throws a FormatException.
        /// </summary>
        public static readonly string NfcTileIconUri = "/Assets/Tiles/NfcTile-{0:D3}.png";
        /// <summary>
        /// Each Black path differs from its plain partner only in the file name prefix, so one
        /// number selects matching files in both sets.
        /// </summary>
        public static readonly string NfcTileIconBlackUri = "/Assets/Tiles/NfcTileBlack-{0:D3}.png";
        /// <summary>
        /// The small tile paths use the same {0:D3} slot, so 7 gives NfcTileSmall-007.png and
        /// NfcTileSmallBlack-007.png.
        /// </summary>
        public static readonly string NfcTileIconSmallUri = "/Assets/Tiles/NfcTileSmall-{0:D3}.png";
        public static readonly string NfcTileIconSmallBlackUri = "/Assets/Tiles/NfcTileSmallBlack-{0:D3}.png";
        /// <summary>
        /// These two paths have no format slot and are used as they are, one plain and one Black.
        /// </summary>
        public static readonly string DefaultDetailImageUri = "/Assets/Images/nfcSymbolDetail.png";
        public static readonly string DefaultDetailImageBlackUri = "/Assets/Images/nfcSymbolDetailBlack.png";
        
        /// <summary>
        /// Maps each listed message type to what a selection list needs: localized text read from
        /// AppResources when the class initializes, an ImageId and a help flag, which every entry
        /// here sets to true. The ImageIds run from 0 to 31 with gaps and in no order, and none
        /// repeats. A type absent from this table has no name, and GetNameForMessageType returns
        /// null for it. The field is readonly, but the dictionary's contents can still be changed
        /// at run time.
        /// </summary>
        public static readonly Dictionary<NfcMessageTypes, SelectionPage.ImageTextItem> NfcMessageTypeTexts = new Dictionary<NfcMessageTypes, SelectionPage.ImageTextItem>
        {
            { NfcMessageTypes.MsgBusinessCard, new SelectionPage.ImageTextItem {ItemText = AppResources.MsgBusinessCard, ImageId = 5, HelpVisible=true} },
            { NfcMessageTypes.MsgUri, new SelectionPage.ImageTextItem {ItemText = AppResources.MsgUri, ImageId = 1, HelpVisible=true} },
            { NfcMessageTypes.MsgGeo, new SelectionPage.ImageTextItem {ItemText = AppResources.MsgGeo, ImageId = 7, HelpVisible=true } },
            { NfcMessageTypes.MsgWindowsSettings, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgWindowsSettings, ImageId = 31, HelpVisible=true } },
            { NfcMessageTypes.MsgLaunchSystemApp, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgLaunchSystemApp, ImageId = 20, HelpVisible=true } },
            { NfcMessageTypes.MsgWpSettings, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgWpSettings, ImageId = 18, HelpVisible=true } },
            { NfcMessageTypes.MsgLaunchApp, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgLaunchApp, ImageId = 14, HelpVisible=true } },
            { NfcMessageTypes.MsgSmartPoster, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgSmartPoster, ImageId = 0, HelpVisible=true } },
            { NfcMessageTypes.MsgTel, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgTel, ImageId = 4, HelpVisible=true } },
            { NfcMessageTypes.MsgMailto, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgMailto, ImageId = 19, HelpVisible=true } },
            { NfcMessageTypes.MsgSms, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgSms, ImageId = 3, HelpVisible=true } },
            { NfcMessageTypes.MsgSocialNetwork, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgSocialNetwork, ImageId = 6, HelpVisible=true } },
            { NfcMessageTypes.MsgBluetoothWizard, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgBluetoothWizard, ImageId = 30, HelpVisible=true } },
            { NfcMessageTypes.MsgBtSecureSimplePairing, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgBtSecureSimplePairing, ImageId = 26, HelpVisible=true } },
            { NfcMessageTypes.MsgHandoverSelect, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgHandoverSelect, ImageId = 27, HelpVisible=true } },
            { NfcMessageTypes.MsgHandoverAlternativeCarrier, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgHandoverAlternativeCarrier, ImageId = 29, HelpVisible=true } },
            { NfcMessageTypes.MsgHandoverError, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgHandoverError, ImageId = 28, HelpVisible=true } },
            { NfcMessageTypes.MsgAndroidAppRecord, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgAndroidAppRecord, ImageId = 15, HelpVisible=true } },
            { NfcMessageTypes.MsgText, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgText, ImageId = 2, HelpVisible=true } },
            { NfcMessageTypes.MsgCustom, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgCustom, ImageId = 10, HelpVisible=true } },
            { NfcMessageTypes.MsgNdefImporter, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgNdefImporter, ImageId = 21, HelpVisible=true } },
            { NfcMessageTypes.MsgEmpty, new SelectionPage.ImageTextItem { ItemText = AppResources.MsgEmpty, ImageId = 24, HelpVisible=true } },
        };
         
#region Registered GUID Keys
        /// <summary>
        /// Maps a display name to the identifier string for a system app. Names are the keys, so
        /// each must be unique: the collection initializer calls Add, and a repeated key would
        /// throw ArgumentException during class initialization, leaving every member of the class
        /// unusable. Lookups use the default case-sensitive comparer, so a name must match exactly,
        /// including any note in parentheses. Unlike the other tables, this field is not readonly,
        /// so it can be replaced as well as edited.
        /// </summary>
        public static Dictionary<string, string> NfcSystemApps = new Dictionary<string, string>
        {
            { "Alarms", "5B04B775-356B-4AA0-AAF8-6491FFEA560A" },
            { "Authenticator", "E7994DBC-2336-4950-91BA-CA22D653759B" },
            { "Battery Saver (WP 8.1)", "C551F76F-3368-42BB-92DF-7BFBB9265636" },
            { "Bing Vision (WP 8.1)", "5B04B775-356B-4AA0-AAF8-6491FFEA5685" },
            { "Bing Translator", "2CB7CDA1-17D8-DF11-A844-00237DE2DB9E" },
            { "Calculator", "5B04B775-356B-4AA0-AAF8-6491FFEA5603" },
            { "Calendar (WP 8.0)", "5B04B775-356B-4AA0-AAF8-6491FFEA5612" },
            { "Calendar (WP 8.1)", "36F9FA1C-FDAD-4CF0-99EC-C03771ED741A" },
            { "Camera", "5B04B775-356B-4AA0-AAF8-6491FFEA5631" },
            { "Cortana / Search (WP 8.1)", "5B04B775-356B-4AA0-AAF8-6491FFEA568C" },
            { "Data Sense", "5B04B775-356B-4AA0-AAF8-6491FFEA5646" },
            { "Files (WP 8.1)", "762E837F-461D-4847-8399-3526F54FC25E" },
            { "Finance", "1E0440F1-7ABF-4B9A-863D-177970EEFB5E" },
            { "FM Radio", "F725010E-455D-4C09-AC48-BCDEF0D4B626" },
            { "Food & Drink", "CC512389-0456-430F-876B-704B17317DE2" },
            { "Games (WP 8.1)", "50A6AEF0-4F35-434B-9308-CB3251303AE4" },
            { "Health & Fitness", "CBB8C3BD-99E8-4176-AD8C-95EC6A3641C2" },
            { "Help+Tips (WP 8.1)", "E4D52F7A-46EA-44B9-97C4-90EF910E046D" },
            { "HERE Drive+", "31BBC68C-503E-4561-8D85-A294D54DF06F" },
            { "HERE Maps", "EFA4B4A7-7499-46CE-AA95-3E4AB3B39313" },
            { "Internet Explorer", "5B04B775-356B-4AA0-AAF8-6491FFEA5660" },
            { "Maps (WP 8.0)", "5B04B775-356B-4AA0-AAF8-6491FFEA5661" },
            { "Maps (WP 8.1)", "5B04B775-356B-4AA0-AAF8-6491FFEA5686" },
            { "MixRadio", "F5874252-1F04-4C3F-A335-4FA3B7B85329" },
            { "Messaging", "5B04B775-356B-4AA0-AAF8-6491FFEA5610" },
            { "Music", "5B04B775-356B-4AA0-AAF8-6491FFEA5630" },
            { "News", "9C3E8CAD-6702-4842-8F61-B8B33CC9CAF1" },
            { "Nokia Camera", "BFD2D954-12DA-415C-AD99-69A20F101E04" },
            { "Nokia Camera Beta", "80B4B4A2-F7AA-49F0-B8AB-7B7390CE1014" },
            { "Office", "5B04B775-356B-4AA0-AAF8-6491FFEA561E" },
            { "Office Lens", "5681F21C-F257-4D62-83F5-5341788A5077" },
            { "OneDrive", "AD543082-80EC-45BB-AA02-FFE7F4182BA8" },
            { "OneNote", "5B04B775-356B-4AA0-AAF8-6491FFEA561B" },
            { "People", "5B04B775-356B-4AA0-AAF8-6491FFEA5615" },
            { "Phone", "5B04B775-356B-4AA0-AAF8-6491FFEA5611" },
            { "Photos", "5B04B775-356B-4AA0-AAF8-6491FFEA5632" },
            { "Project my Screen", "96CFA04C-1675-4395-9708-0AC4A559BF90" },
            { "Remote Desktop", "299B09AB-207E-441C-9E8E-C8D66C20B76B" },
            { "Rooms", "5B04B775-356B-4AA0-AAF8-6491FFEA562D" },
            { "SIM Applications", "5B04B775-356B-4AA0-AAF8-6491FFEA562C" },
            { "Sport", "0F4C8C7E-7114-4E1E-A84C-50664DB13B17" },
            { "Start (Home Screen)", "5B04B775-356B-4AA0-AAF8-6491FFEA5602" },
            { "Storage Sense (WP 8.1)", "5B04B775-356B-4AA0-AAF8-6491FFEA564D" },
            { "Store", "5B04B775-356B-4AA0-AAF8-6491FFEA5633" },
            { "Tasks (WP 8.1)", "5B04B775-356B-4AA0-AAF8-6491FFEA5907" },
            { "Travel", "19CD0687-980B-4838-8880-5F68ABA1671E" },
            { "Video (WP 8.1)", "6AFFE59E-0467-4701-851F-7AC026E21665" },
            { "Wallet", "5B04B775-356B-4AA0-AAF8-6491FFEA5683" },
            { "Weather", "63C2A117-8604-44E7-8CEF-DF10BE3A57C8" },
            { "Xbox 360 Smartglass", "B057FBE2-CEB1-470F-A7FE-09C862CA6DD9" },
            { "Xbox One Smartglass", "A1A67817-26E6-482A-B673-E3E906D27A4E" },
            { "YouTube", "DCBB1AC6-A89A-DF11-A490-00237DE2DB9E" }
        };

        /// <summary>
        /// Same name-to-identifier form as NfcSystemApps, but for settings pages. Some names, Phone
        /// among them, also appear in NfcSystemApps with a different identifier, so which table is
        /// read decides the result.
        /// </summary>
        public static Dictionary<string, string> NfcSettingApps = new Dictionary<string, string>
        {
            { "Settings", "5B04B775-356B-4AA0-AAF8-6491FFEA5601" },
            { "About", "5B04B775-356B-4AA0-AAF8-6491FFEA5605" },
            { "Accessibility", "5B04B775-356B-4AA0-AAF8-6491FFEA5801" },
            { "Add Account", "5B04B775-356B-4AA0-AAF8-6491FFEA5614" },
            { "Background Tasks", "25BB0297-A723-479c-BDC8-9274FC6C6470" },
            { "Backup", "5B04B775-356B-4AA0-AAF8-6491FFEA5648" },
            { "Backup App List+Settings", "5B04B775-356B-4AA0-AAF8-6491FFEA5647" },
            { "BatterySaver", "AFE91DD5-26FB-4ba6-A5A4-4BCEDE8FB3E6" },
            { "Brightness", "5B04B775-356B-4AA0-AAF8-6491FFEA560B" },
            { "Company Apps", "5B04B775-356B-4AA0-AAF8-6491FFEA562A" },
            { "Date+Time", "5B04B775-356B-4AA0-AAF8-6491FFEA5606" },
            { "Feedback", "5B04B775-356B-4AA0-AAF8-6491FFEA5670" },
            { "Find my Phone", "5B04B775-356B-4AA0-AAF8-6491FFEA5625" },
            { "Internet Explorer", "5B04B775-356B-4AA0-AAF8-6491FFEA5663" },
            { "Internet Sharing", "5B04B775-356B-4AA0-AAF8-6491FFEA5629" },
            { "Keyboard", "5B04B775-356B-4AA0-AAF8-6491FFEA5608" },
            { "Kid's Corner", "5B04B775-356B-4AA0-AAF8-6491FFEA5802" },
            { "Kid's Corner Customization", "5B04B775-356B-4AA0-AAF8-6491FFEA5803" },
            { "Language+Region", "5B04B775-356B-4AA0-AAF8-6491FFEA560C" },
            { "Microsoft Account", "08180483-59DD-419b-B938-B7082424D69A" },
            { "Office", "5B04B775-356B-4AA0-AAF8-6491FFEA5622" },
            { "Phone", "5B04B775-356B-4AA0-AAF8-6491FFEA561C" },
            { "Proximity Sharing", "B0894DFD-4671-4BB9-BC17-A8B39947FFB6" },
            { "Ringtones+Sounds", "5B04B775-356B-4AA0-AAF8-6491FFEA560D" },
            { "Search", "5B04B775-356B-4AA0-AAF8-6491FFEA5664" },
            { "Speech", "5B04B775-356B-4AA0-AAF8-6491FFEA5624" },
            { "Themes", "5B04B775-356B-4AA0-AAF8-6491FFEA560E" },
            { "Updates", "5B04B775-356B-4AA0-AAF8-6491FFEA5640" },
            { "VPN", "5B04B775-356B-4AA0-AAF8-6491FFEA5908" }
        };
#endregion

        /// <summary>
        /// Accepts a raw integer, such as a stored type number. Enum.IsDefined admits only values
        /// declared in NfcMessageTypes, so an undeclared number returns null instead of being cast
        /// and looked up.
        /// </summary>
        public static string GetNameForMessageType(int msgType)
        {
            if (System.Enum.IsDefined(typeof(NfcMessageTypes), msgType))
                return GetNameForMessageType((NfcMessageTypes) msgType);
            else
                return null;
        }

        /// <summary>
        /// Returns the ItemText of the type's table entry, or null when the type has no entry.
        /// </summary>
        public static string GetNameForMessageType(NfcMessageTypes msgType)
        {
            SelectionPage.ImageTextItem item;
            // The bool result is ignored: on a miss, TryGetValue sets item to null, which the
            // check below turns into a null result, so a missing type never throws
            // KeyNotFoundException.
            NfcMessageTypeTexts.TryGetValue(msgType, out item);

            if (item != null)
                return item.ItemText;
            else
                return null;
        }
    }
}
