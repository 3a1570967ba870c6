/*
 * Supplies the starting values and editor choices for each field of an NFC record being composed,
 * keyed by the NfcRecordContents value and sometimes by the NfcMessageTypes value. A caller first
 * uses NfcRecordItemType to pick the editor class for a field, then the matching default method to
 * fill it: title and contents for every field, a multiline flag for string items, an option list
 * with pre-selection for select items, button text for button items, a start date for date items
 * and a check state for check boxes. The methods share no state; the only outside reads are the
 * app manifest, the clock and static option tables in NfcDefinitions, NdefExtensions and the
 * settings-type table.
 */
using NfcInteractor.Nfc;
using NfcInteractor.Resources;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace NfcInteractor.Composer
{
    /// <summary>
    /// Static and field-free, so each call builds new values or collections, and the same inputs
    /// give the same outputs apart from the manifest read, the current time and the contents of the
    /// shared static option tables.
    /// </summary>
    public static class NfcRecordDefaults
    {
        #region Conversion 'function' - from record content to default title and contents
        /// <summary>Converts the given record content type to an initial value for record title and contents.</summary>
        /// <param name="messageType">Type of the NFC message.</param>
        /// <param name="recordContent">Type of the required content for the record contents.</param>
        /// <param name="defaultTitle">The default record title (empty string if not used).</param>
        /// <param name="defaultContents">The default record contents (empty string if not used).</param>
        public static void NfcRecordItemContentDefault(NfcMessageTypes messageType,
                                                       NfcRecordContents recordContent,
                                                       out string defaultTitle,
                                                       out string defaultContents)
        {
            // Both out values start empty so that the default branch and every case that sets only
            // a title still hand back an empty contents string, and C# requires both outs to be
            // assigned on every path.
            defaultTitle = string.Empty;
            defaultContents = string.Empty;
            // The default label comes first, but C# matches case labels regardless of their
            // position, so an unlisted content value still reaches default only after no case
            // matches.
            switch (recordContent)
            {
                // Any content value without its own case, including values added to the enum
                // later, comes back with an empty title and empty contents.
                default:
                    // Not supported! (maybe will be in the future?)
                    break;

                /* RecordUri */
                case NfcRecordContents.RecordUri:
                    defaultTitle = "URI";
                    // No trailing slash here, unlike the URL field of a contact further down, so
                    // the two defaults are not interchangeable strings.
                    defaultContents = "http://nfcapp.example";
                    break;

                /* RecordText */
                case NfcRecordContents.RecordText:
                    // Only this case reads messageType: a pure text message labels the field
                    // "Text", and every other message type uses "Title text", because there the
                    // text acts as a caption for the main content.
                    defaultTitle = messageType == NfcMessageTypes.MsgText ? "Text" : "Title text";
                    // Picks a call-to-action caption that matches the message kind; for example
                    // MsgTel gives title "Title text" and contents "Call number", while MsgText
                    // falls to the default branch and gives "Text" with the program name.
                    switch (messageType)
                    {
                        case NfcMessageTypes.MsgSms:
                            defaultContents = "Send SMS";
                            break;
                        case NfcMessageTypes.MsgTel:
                            defaultContents = "Call number";
                            break;
                        case NfcMessageTypes.MsgSocialNetwork:
                            defaultContents = "Follow me";
                            break;
                        case NfcMessageTypes.MsgGeo:
                            defaultContents = "View location";
                            break;
                        case NfcMessageTypes.MsgStore:
                            defaultContents = "Download app";
                            break;
                        // Covers MsgText and every other message type not listed above, including
                        // URI and custom records.
                        default:
                            defaultContents = "NFC interactor";
                            break;
                    }
                    break;

                /* RecordTextLanguage */
                case NfcRecordContents.RecordTextLanguage:
                    defaultTitle = "Language";
                    // A two-letter language code stored as plain text; the text field itself gets
                    // no validation here.
                    defaultContents = "en";
                    break;

                /* RecordSmsBody */
                case NfcRecordContents.RecordSmsBody:
                    defaultTitle = "SMS Body";
                    defaultContents = "Hello";
                    break;

                /* RecordSpAction */
                case NfcRecordContents.RecordSpAction:
                    // Only a title is set because this field is a selection list (see
                    // NfcRecordItemType); its choices and pre-selected index come from
                    // NfcRecordItemSelectDefault, so contents stays empty.
                    defaultTitle = "Action";
                    break;

                /* RecordImageFilename */
                case NfcRecordContents.RecordImageFilename:
                    // Title only; contents stays empty until a file is picked elsewhere.
                    defaultTitle = "Image";
                    break;

                /* RecordSpType */
                case NfcRecordContents.RecordSpType:
                    defaultTitle = "Type of linked content";
                    // A MIME type string entered as free text, not a choice from a list.
                    defaultContents = "text/html";
                    break;

                /* RecordSpSize */
                case NfcRecordContents.RecordSpSize:
                    defaultTitle = "Size of linked content";
                    // Numeric fields are kept as strings here, so "0" is text that some other part
                    // of the program must convert.
                    defaultContents = "0";
                    break;

                /* RecordTypeNameFormat */
                case NfcRecordContents.RecordTypeNameFormat:
                    defaultTitle = "Type Name Format";
                    // Title only: this field is a selection list whose fifth entry is pre-selected
                    // by NfcRecordItemSelectDefault.
                    break;

                /* RecordTypeName */
                case NfcRecordContents.RecordTypeName:
                    defaultTitle = "Type Name";
                    // A sample external type name in domain:type form, paired with the fifth
                    // type-name-format entry that NfcRecordItemSelectDefault pre-selects.
                    defaultContents = "nfcapp.example:custom";
                    break;

                /* RecordId */
                case NfcRecordContents.RecordId:
                    defaultTitle = "Id";
                    break;

                /* RecordRawPayload */
                case NfcRecordContents.RecordRawPayload:
                    defaultTitle = "Raw Payload";
                    // The raw payload defaults to plain text, which fits the first input-method
                    // choice ("Text") being pre-selected by NfcRecordItemSelectDefault since it
                    // leaves defaultSelectedItem at 0.
                    defaultContents = "NfcInteractor";
                    break;

                /* RecordRawPayloadInputMethod */
                case NfcRecordContents.RecordRawPayloadInputMethod:
                    defaultTitle = "Input method for payload";
                    // A selection list between text and hex entry; see NfcRecordItemSelectDefault
                    // for its two options.
                    break;

                /* RecordSocialNetworkType */
                case NfcRecordContents.RecordSocialNetworkType:
                    defaultTitle = "Social Network";
                    // Selection list; the network names come from NfcRecordItemSelectDefault with
                    // the first one pre-selected.
                    break;

                /* RecordSocialNetworkName */
                case NfcRecordContents.RecordSocialNetworkName:
                    defaultTitle = "User name / ID";
                    defaultContents = "sampleuser";
                    break;

                /* RecordPhoneNumberImport */
                case NfcRecordContents.RecordPhoneNumberImport:
                    // This and the next two cases share one label because all three are buttons
                    // that open the address book; NfcRecordItemButtonDefault hides their text box,
                    // so only this title is shown.
                    defaultTitle = "Import from Contacts";
                    break;

                /* RecordEmailAddressImport */
                case NfcRecordContents.RecordEmailAddressImport:
                    defaultTitle = "Import from Contacts";
                    break;

                /* RecordContactImport */
                case NfcRecordContents.RecordContactImport:
                    defaultTitle = "Import from Contacts";
                    break;

                /* RecordAdditionalName */
                case NfcRecordContents.RecordAdditionalName:
                    // From here through the vCard version case, most contact fields have a title
                    // and no starting contents; the user fills them in.
                    defaultTitle = "Additional Name";
                    break;

                /* RecordAlternateMobileTelephone */
                case NfcRecordContents.RecordAlternateMobileTelephone:
                    defaultTitle = "Alternate Mobile Phone";
                    break;

                /* RecordAlternateWorkTelephone */
                case NfcRecordContents.RecordAlternateWorkTelephone:
                    defaultTitle = "Alternate Work Telephone";
                    break;

                /* RecordAnniversary */
                case NfcRecordContents.RecordAnniversary:
                    // Anniversary and Birthdate are date pickers per NfcRecordItemType, so only
                    // the label comes from here and the starting value is the current time from
                    // NfcRecordItemDateDefault.
                    defaultTitle = "Anniversary";
                    break;

                /* RecordBirthdate */
                case NfcRecordContents.RecordBirthdate:
                    defaultTitle = "Birthdate";
                    break;

                /* RecordChildren */
                case NfcRecordContents.RecordChildren:
                    defaultTitle = "Children";
                    break;

                /* RecordCompanyName */
                case NfcRecordContents.RecordCompanyName:
                    defaultTitle = "Company Name";
                    break;

                /* RecordCompanyTelephone */
                case NfcRecordContents.RecordCompanyTelephone:
                    defaultTitle = "Company Telephone";
                    break;

                /* RecordDisplayName */
                case NfcRecordContents.RecordDisplayName:
                    defaultTitle = "Display Name";
                    break;

                /* RecordEmail */
                case NfcRecordContents.RecordEmail:
                    defaultTitle = "Email";
                    // The same sample address is reused for the mail-to address further down, so
                    // changing one does not change the other.
                    defaultContents = "joe.bloggs@nfcapp.example";
                    break;

                /* RecordFamilyName */
                case NfcRecordContents.RecordFamilyName:
                    defaultTitle = "Family Name";
                    defaultContents = "Bloggs";
                    break;

                /* RecordGivenName */
                case NfcRecordContents.RecordGivenName:
                    defaultTitle = "Given Name";
                    defaultContents = "Joe";
                    break;

                /* RecordHomeFax */
                case NfcRecordContents.RecordHomeFax:
                    defaultTitle = "Home Fax";
                    break;

                /* RecordHonorificPrefix */
                case NfcRecordContents.RecordHonorificPrefix:
                    defaultTitle = "Honorific Prefix";
                    break;

                /* RecordHonorificSuffix */
                case NfcRecordContents.RecordHonorificSuffix:
                    defaultTitle = "Honorific Suffix";
                    break;

                /* RecordJobTitle */
                case NfcRecordContents.RecordJobTitle:
                    defaultTitle = "Job Title";
                    break;

                /* RecordManager */
                case NfcRecordContents.RecordManager:
                    defaultTitle = "Manager";
                    break;

                /* RecordMobileTelephone */
                case NfcRecordContents.RecordMobileTelephone:
                    defaultTitle = "Mobile Telephone";
                    break;

                /* RecordNickname */
                case NfcRecordContents.RecordNickname:
                    defaultTitle = "Nickname";
                    break;

                /* RecordNotes */
                case NfcRecordContents.RecordNotes:
                    defaultTitle = "Notes";
                    break;

                /* RecordOfficeLocation */
                case NfcRecordContents.RecordOfficeLocation:
                    defaultTitle = "Office Location";
                    break;

                /* RecordOtherEmail */
                case NfcRecordContents.RecordOtherEmail:
                    defaultTitle = "Other Email";
                    break;

                /* RecordSignificantOther */
                case NfcRecordContents.RecordSignificantOther:
                    defaultTitle = "Significant Other";
                    break;

                /* RecordTelephone */
                case NfcRecordContents.RecordTelephone:
                    defaultTitle = "Telephone";
                    // Stored as text including the leading plus sign, so any digits-only check
                    // elsewhere would have to allow it.
                    defaultContents = "+1234";
                    break;

                /* RecordUrl */
                case NfcRecordContents.RecordUrl:
                    defaultTitle = "Url";
                    // Keeps a trailing slash, unlike the URI record default near the top.
                    defaultContents = "http://nfcapp.example/";
                    break;

                /* RecordWorkEmail */
                case NfcRecordContents.RecordWorkEmail:
                    defaultTitle = "Work Email";
                    break;

                /* RecordWorkFax */
                case NfcRecordContents.RecordWorkFax:
                    defaultTitle = "Work Fax";
                    break;

                /* RecordWorkTelephone */
                case NfcRecordContents.RecordWorkTelephone:
                    defaultTitle = "Work Telephone";
                    break;

                /* RecordAddress */
                case NfcRecordContents.RecordAddress:
                    // Address titles come in three sets of six (home, work, other), each a parent
                    // title plus street, locality, postal code, region and country; keep the three
                    // sets in step when adding a part.
                    defaultTitle = "Address";
                    break;
                /* RecordAddressStreetAddress */
                case NfcRecordContents.RecordAddressStreetAddress:
                    defaultTitle = "Address / Street";
                    break;

                /* RecordAddressLocality */
                case NfcRecordContents.RecordAddressLocality:
                    defaultTitle = "Address Locality";
                    break;

                /* RecordAddressPostalCode */
                case NfcRecordContents.RecordAddressPostalCode:
                    defaultTitle = "Address Postal Code";
                    break;

                /* RecordAddressRegion */
                case NfcRecordContents.RecordAddressRegion:
                    defaultTitle = "Address Region";
                    break;

                /* RecordAddressCountry */
                case NfcRecordContents.RecordAddressCountry:
                    defaultTitle = "Address Country";
                    break;

                /* RecordWorkAddress */
                case NfcRecordContents.RecordWorkAddress:
                    defaultTitle = "Work Address";
                    break;
                /* RecordWorkAddressStreetAddress */
                case NfcRecordContents.RecordWorkAddressStreetAddress:
                    defaultTitle = "Work Address / Street";
                    break;

                /* RecordWorkAddressLocality */
                case NfcRecordContents.RecordWorkAddressLocality:
                    defaultTitle = "Work Address Locality";
                    break;

                /* RecordWorkAddressPostalCode */
                case NfcRecordContents.RecordWorkAddressPostalCode:
                    defaultTitle = "Work Address Postal Code";
                    break;

                /* RecordWorkAddressRegion */
                case NfcRecordContents.RecordWorkAddressRegion:
                    defaultTitle = "Work Address Region";
                    break;

                /* RecordWorkAddressCountry */
                case NfcRecordContents.RecordWorkAddressCountry:
                    defaultTitle = "Work Address Country";
                    break;

                /* RecordOtherAddress */
                case NfcRecordContents.RecordOtherAddress:
                    defaultTitle = "Other Address";
                    break;
                /* RecordOtherAddressStreetAddress */
                case NfcRecordContents.RecordOtherAddressStreetAddress:
                    defaultTitle = "Other Address / Street";
                    break;

                /* RecordOtherAddressLocality */
                case NfcRecordContents.RecordOtherAddressLocality:
                    defaultTitle = "Other Address Locality";
                    break;

                /* RecordOtherAddressPostalCode */
                case NfcRecordContents.RecordOtherAddressPostalCode:
                    defaultTitle = "Other Address Postal Code";
                    break;

                /* RecordOtherAddressRegion */
                case NfcRecordContents.RecordOtherAddressRegion:
                    defaultTitle = "Other Address Region";
                    break;

                /* RecordOtherAddressCountry */
                case NfcRecordContents.RecordOtherAddressCountry:
                    defaultTitle = "Other Address Country";
                    break;

                /* RecordYomiCompanyName */
                case NfcRecordContents.RecordYomiCompanyName:
                    defaultTitle = "Yomi Company Name";
                    break;

                /* RecordYomiFamilyName */
                case NfcRecordContents.RecordYomiFamilyName:
                    defaultTitle = "Yomi Family Name";
                    break;

                /* RecordYomiGivenName */
                case NfcRecordContents.RecordYomiGivenName:
                    defaultTitle = "Yomi Given Name";
                    break;

                /* RecordVcardVersion */
                case NfcRecordContents.RecordVcardVersion:
                    // Selection list of two version strings; the first, "2.1", is pre-selected.
                    defaultTitle = "vCard version";
                    break;

                /* RecordGeoType */
                case NfcRecordContents.RecordGeoType:
                    // Selection list of eleven map and direction styles from AppResources;
                    // NfcRecordItemSelectDefault pre-selects the second entry.
                    defaultTitle = "Geo Tag Type";
                    break;

                /* RecordGeoLatitude */
                case NfcRecordContents.RecordGeoLatitude:
                    defaultTitle = "Latitude (dec deg., WGS-84)";
                    // Latitude and longitude defaults are decimal-degree strings with a dot as the
                    // decimal mark; converting them to numbers happens outside this method.
                    defaultContents = "60.17";
                    break;

                /* RecordGeoLongitude */
                case NfcRecordContents.RecordGeoLongitude:
                    defaultTitle = "Longitude (dec deg., WGS-84)";
                    defaultContents = "24.829";
                    break;

                /* RecordGeoMap */
                case NfcRecordContents.RecordGeoMap:
                    // A button without a text box (see NfcRecordItemButtonDefault), so the title
                    // is its only label.
                    defaultTitle = "Search from map";
                    break;

                /* RecordGeoPlaceTitle */
                case NfcRecordContents.RecordGeoPlaceTitle:
                    defaultTitle = "Place title (HERE Maps only)";
                    break;

                /* RecordGeoAppId */
                case NfcRecordContents.RecordGeoAppId:
                    defaultTitle = "App ID (HERE Maps only)";
                    defaultContents = "YOUR_HERE_APP_ID";
                    break;

                /* RecordStoreNokia */
                case NfcRecordContents.RecordStoreNokia:
                    // The store-ID fields below mostly have titles only; the two that have
                    // contents give sample numeric IDs as text.
                    defaultTitle = "Nokia Store generic ID";
                    break;

                /* RecordStoreSymbian */
                case NfcRecordContents.RecordStoreSymbian:
                    defaultTitle = "Symbian ID in Nokia Store";
                    defaultContents = "184295";
                    break;

                /* RecordStoreMeeGoHarmattan */
                case NfcRecordContents.RecordStoreMeeGoHarmattan:
                    defaultTitle = "MeeGo ID in Nokia Store";
                    defaultContents = "214283";
                    break;

                /* RecordStoreSeries40 */
                case NfcRecordContents.RecordStoreSeries40:
                    defaultTitle = "Series 40 ID in Nokia Store";
                    break;

                /* RecordStoreWindowsPhone */
                case NfcRecordContents.RecordStoreWindowsPhone:
                    defaultTitle = "Windows Phone Marketplace ID";
                    break;

                /* RecordStoreAndroid */
                case NfcRecordContents.RecordStoreAndroid:
                    defaultTitle = "Android Marketplace ID";
                    break;

                /* RecordStoreiOs */
                case NfcRecordContents.RecordStoreiOs:
                    defaultTitle = "iOS App Store ID";
                    break;

                /* RecordStoreBlackberry */
                case NfcRecordContents.RecordStoreBlackberry:
                    defaultTitle = "BlackBerry App World ID";
                    break;

                /* RecordStoreCustomName */
                case NfcRecordContents.RecordStoreCustomName:
                    defaultTitle = "Registered app name";
                    defaultContents = "ni";
                    break;

                /* RecordLaunchAppArguments */
                case NfcRecordContents.RecordLaunchAppArguments:
                    defaultTitle = "Arguments";
                    // A single space rather than an empty string, so this field does not start out
                    // blank.
                    defaultContents = " ";
                    break;

                /* RecordLaunchAppWindows*/
                case NfcRecordContents.RecordLaunchAppWindows:
                    defaultTitle = "Windows 8 proximity app ID";
                    // Assigning an empty string here matches the value already set at the top; the
                    // explicit line only restates it for this case.
                    defaultContents = "";
                    break;

                /* RecordLaunchAppWindowsPhone*/
                case NfcRecordContents.RecordLaunchAppWindowsPhone:
                    defaultTitle = "Windows Phone Product ID";
                    // Reads the app manifest on every request for this field, so the default is
                    // this app's own product ID without braces, or empty if the manifest has no
                    // such attribute.
                    defaultContents = GetProductId();
                    break;

                /* RecordLaunchAppPlatform*/
                case NfcRecordContents.RecordLaunchAppPlatform:
                    defaultTitle = "Custom platform name";
                    defaultContents = "";
                    break;

                /* RecordLaunchAppId*/
                case NfcRecordContents.RecordLaunchAppId:
                    defaultTitle = "Custom platform app ID";
                    defaultContents = "";
                    break;

                /* RecordLaunchAppSearchButton */
                case NfcRecordContents.RecordLaunchAppSearchButton:
                    // A search button that keeps its text box, so the contents below is the
                    // initial search text rather than a label.
                    defaultTitle = "Search for WP8 app in the store";
                    defaultContents = "NFC interactor";
                    break;

                /* RecordLaunchSystemApp */
                case NfcRecordContents.RecordLaunchSystemApp:
                    defaultTitle = "System Application";
                    // Selection list built from NfcDefinitions.NfcSystemApps; an empty string here
                    // leaves the text contents blank.
                    defaultContents = "";
                    break;

                /* RecordAndroidPackageName */
                case NfcRecordContents.RecordAndroidPackageName:
                    defaultTitle = "Package name";
                    defaultContents = "com.twitter.android";
                    break;

                /* RecordWpSettingsApp */
                case NfcRecordContents.RecordWpSettingsApp:
                    defaultTitle = "Settings app";
                    // Both settings-app cases share one title, but they are filled from different
                    // option sources in NfcRecordItemSelectDefault.
                    break;

                /* RecordWindowsSettingsApp */
                case NfcRecordContents.RecordWindowsSettingsApp:
                    defaultTitle = "Settings app";
                    break;

                /* RecordMailtoAddress */
                case NfcRecordContents.RecordMailtoAddress:
                    defaultTitle = "Email address";
                    defaultContents = "joe.bloggs@nfcapp.example";
                    break;

                /* RecordMailtoSubject */
                case NfcRecordContents.RecordMailtoSubject:
                    defaultTitle = "Subject";
                    defaultContents = "Contact";
                    break;

                /* RecordMailtoBody */
                case NfcRecordContents.RecordMailtoBody:
                    defaultTitle = "Body";
                    defaultContents = "Hello world!";
                    break;

                /* RecordNdefImporterHex */
                case NfcRecordContents.RecordNdefImporterHex:
                    defaultTitle = "Raw NDEF message (hex string)";
                    // A message as space-separated two-digit hex pairs; this field is an import
                    // button that keeps its text box visible, so this text starts in the box.
                    defaultContents = "D1 01 0F 55 03 6E 66 63 61 70 70 2E 65 78 61 6D 70 6C 65";
                    break;

                /* RecordSpotifySearchType */
                case NfcRecordContents.RecordSpotifySearchType:
                    defaultTitle = "Search type";
                    // Selection list of three search kinds; the second is pre-selected.
                    break;

                /* RecordSpotifySearchText */
                case NfcRecordContents.RecordSpotifySearchText:
                    defaultTitle = "Search term";
                    break;

                /* RecordSpotifyId */
                case NfcRecordContents.RecordSpotifyId:
                    defaultTitle = "Spotify ID";
                    break;

                /* RecordEmptyEraseFreeSpace */
                case NfcRecordContents.RecordEmptyEraseFreeSpace:
                    // The embedded newline characters make this check-box label span three lines;
                    // the box itself starts unchecked per NfcRecordItemCheckboxDefault.
                    defaultTitle = "Erase free tag space\nOverwrites the writable tag space\nwith random data";
                    break;

                /* RecordBtWizardDeviceClass */
                case NfcRecordContents.RecordBtWizardDeviceClass:
                    // Selection list whose entries come from the wizard device-class name table,
                    // first entry pre-selected.
                    defaultTitle = "Device class";
                    break;

                /* RecordBtWizardCreateHandoverSelect */
                case NfcRecordContents.RecordBtWizardCreateHandoverSelect:
                    // A check box that NfcRecordItemCheckboxDefault starts unchecked.
                    defaultTitle = "Create Handover Select record";
                    break;

                /* RecordBtSelectPairedDevice */
                case NfcRecordContents.RecordBtSelectPairedDevice:
                    defaultTitle = "Choose already paired device";
                    break;

                /* RecordBtDeviceAddress */
                case NfcRecordContents.RecordBtDeviceAddress:
                    defaultTitle = "Device address";
                    // A sample device address written as six colon-separated hex pairs.
                    defaultContents = "94:20:53:2D:EF:45";
                    break;

                /* RecordBtCompleteLocalName */
                case NfcRecordContents.RecordBtCompleteLocalName:
                    defaultTitle = "Complete local name";
                    defaultContents = "Device name";
                    break;

                /* RecordBtServiceClasses */
                case NfcRecordContents.RecordBtServiceClasses:
                    defaultTitle = "Service class(es)";
                    // Multi-select list; NfcRecordItemSelectDefault pre-selects only the Headset
                    // entry.
                    break;

                /* RecordBtMajorServiceClass */
                case NfcRecordContents.RecordBtMajorServiceClass:
                    // Multi-select list; only the Audio entry starts selected.
                    defaultTitle = "Major service class(es)";
                    break;

                /* RecordBtMajorDeviceClass */
                case NfcRecordContents.RecordBtMajorDeviceClass:
                    // Single-select list over every MajorDeviceClassTypes value, fifth value
                    // pre-selected.
                    defaultTitle = "Major device class";
                    break;

                /* RecordBtMinorDeviceClass1 */
                case NfcRecordContents.RecordBtMinorDeviceClass1:
                    // The two minor-class lists depend on the major class chosen in another select
                    // item, which the caller passes to NfcRecordItemSelectDefault as
                    // additionalOptions.
                    defaultTitle = "Minor device class";
                    break;

                /* RecordBtMinorDeviceClass2 */
                case NfcRecordContents.RecordBtMinorDeviceClass2:
                    defaultTitle = "Minor device class (secondary)";
                    break;

                /* RecordBtSimplePairingHashC */
                case NfcRecordContents.RecordBtSimplePairingHashC:
                    // Hash and randomizer are typed as hex text with no starting value.
                    defaultTitle = "Simple Pairing Hash C (hex)";
                    break;

                /* RecordBtSimplePairingRandomizerR */
                case NfcRecordContents.RecordBtSimplePairingRandomizerR:
                    defaultTitle = "Simple Pairing Randomizer R (hex)";
                    break;

                /* RecordHandoverSelectMajorVersion */
                case NfcRecordContents.RecordHandoverSelectMajorVersion:
                    defaultTitle = "Major version";
                    // Major and minor version are separate text fields, so the version is split
                    // into two numbers rather than one string like "1.3".
                    defaultContents = "1";
                    break;

                /* RecordHandoverSelectMinorVersion */
                case NfcRecordContents.RecordHandoverSelectMinorVersion:
                    defaultTitle = "Minor version";
                    defaultContents = "3";
                    break;

                /* RecordHandoverErrorReason */
                case NfcRecordContents.RecordHandoverErrorReason:
                    defaultTitle = "Error reason";
                    // Selection list from the handover error-reason name table with the first
                    // entry pre-selected.
                    break;

                /* RecordHandoverErrorData */
                case NfcRecordContents.RecordHandoverErrorData:
                    defaultTitle = "Error data";
                    defaultContents = "0";
                    break;

                /* RecordHandoverAlternativeCarrierPowerState */
                case NfcRecordContents.RecordHandoverAlternativeCarrierPowerState:
                    defaultTitle = "Carrier Power State";
                    // Selection list from the power-state name table; NfcRecordItemSelectDefault
                    // pre-selects the second entry.
                    break;

                /* RecordHandoverAlternativeCarrierDataReference */
                case NfcRecordContents.RecordHandoverAlternativeCarrierDataReference:
                    defaultTitle = "Carrier Data Reference (record ID)";
                    // Both data-reference defaults are "0" as text; they stand for a record ID, as
                    // their titles say.
                    defaultContents = "0";
                    break;

                /* RecordHandoverAlternativeCarrierAuxiliaryDataReference */
                case NfcRecordContents.RecordHandoverAlternativeCarrierAuxiliaryDataReference:
                    defaultTitle = "Auxiliary Data Reference (record ID)";
                    defaultContents = "0";
                    break;
            }
        }

        /// <summary>
        /// Returns this app's ProductID from WMAppManifest.xml with one leading "{" and one
        /// trailing "}" removed, or an empty string when no App element or no ProductID attribute
        /// is found.
        /// </summary>
        private static string GetProductId()
        {
            // Descendants("App") matches elements named App with no namespace anywhere in the
            // file; SingleOrDefault yields null when there is none and throws
            // InvalidOperationException when there are several, and a missing or unreadable file
            // makes XElement.Load throw, which nothing here catches.
            var appElement = XElement.Load("WMAppManifest.xml")
                                   .Descendants("App")
                                   .Select(manifest => manifest)
                                   .SingleOrDefault();
            if (appElement != null)
            {
                var productIdAttribute = appElement.Attribute("ProductID");
                if (productIdAttribute != null)
                {
                    var result = productIdAttribute.Value;
                    // Each brace is stripped on its own: "{ABC}" becomes "ABC", "{ABC" becomes
                    // "ABC" and "ABC}" becomes "ABC", while inner braces stay.
                    if (result.StartsWith("{")) result = result.Substring(1);
                    if (result.EndsWith("}")) result = result.Substring(0, result.Length - 1);
                    return result;
                }
            }
            // Reached when the App element or its ProductID attribute is absent, so the field then
            // starts empty instead of failing.
            return string.Empty;
        }
        #endregion

        #region Conversion 'function' - from record content to default string field options
        /// <summary>
        /// Tells a string item whether its text box should accept several lines; the result depends
        /// only on recordContent.
        /// </summary>
        public static void NfcRecordItemStringDefault(NfcMessageTypes messageType, NfcRecordContents recordContent, out bool multiline)
        {
            // Single-line is the default for every content not listed below.
            multiline = false;

            switch (recordContent)
            {
                default:
                    break;

                // Message text, SMS body, raw payload and mail body are the free-form fields that
                // get a multi-line box.
                case NfcRecordContents.RecordText:
                case NfcRecordContents.RecordSmsBody:
                case NfcRecordContents.RecordRawPayload:
                case NfcRecordContents.RecordMailtoBody:
                    multiline = true;
                    break;
            }
        }
        #endregion

        #region Conversion 'function' - from record content to default pop-up options
        /// <summary>
        /// Builds the choices for a select item plus its starting selection, which can be one index
        /// (defaultSelectedItem) or, when multiSelectEnabled is true, a set of the same model
        /// instances that are in the returned list. The index counts positions in the order items
        /// are added, so reordering any Add call moves the default. additionalOptions is read only
        /// for the two minor-device-class cases. Contents without a case get an empty list, index 0
        /// and no multi-select.
        /// </summary>
        public static ObservableCollection<NfcRecordItemSelectModel> NfcRecordItemSelectDefault(NfcMessageTypes messageType, NfcRecordContents recordContent, object additionalOptions, out int defaultSelectedItem, out bool multiSelectEnabled, out ObservableCollection<NfcRecordItemSelectModel> defaultSelectedOptions)
        {
            defaultSelectedItem = 0;
            multiSelectEnabled = false;
            // A new collection on each call, so callers may bind or change it without affecting
            // another item.
            var options = new ObservableCollection<NfcRecordItemSelectModel>();
            // Starts empty and only the multi-select cases add to it; each entry is an object
            // already in options, so selection checks that compare by reference find it.
            defaultSelectedOptions = new ObservableCollection<NfcRecordItemSelectModel>();

            switch (recordContent)
            {
                case NfcRecordContents.RecordRawPayloadInputMethod:
                    // Index 0 means text entry and index 1 hex entry; with no defaultSelectedItem
                    // change, text is pre-selected.
                    options.Add(new NfcRecordItemSelectModel() { Description = "Text" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "Hex (e.g., 4E 66 63 ...)" });
                    break;

                case NfcRecordContents.RecordSpAction:
                    options.Add(new NfcRecordItemSelectModel() { Description = "Do the action" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "Save for later" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "Open for editing" });
                    break;

                case NfcRecordContents.RecordGeoType:
                    // Eleven localized entries; their order fixes what each index means to code
                    // that reads the selection.
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordGeoUri });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordGeoBingMaps });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordGeoWebRedirect });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordGeoMsDriveTo });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordGeoMsWalkTo });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordGeoHereDirections });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordGeoHereDriveGuidance });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordGeoHereWalkGuidance });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordGeoHerePublicTransit });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordGeoHereExploreShowMap });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordGeoHereExploreShowPlace });
                    // Index 1 is the second entry added above, so inserting an entry before it
                    // shifts the default.
                    defaultSelectedItem = 1; // Bing Maps
                    break;

                case NfcRecordContents.RecordSocialNetworkType:
                    // Nine fixed display names; no DataValue is set, so a reader of the selection
                    // has only Description or the position to go on.
                    options.Add(new NfcRecordItemSelectModel() { Description = "Twitter" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "LinkedIn" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "Facebook" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "Xing" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "ВКонтакте" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "Foursquare (Web)" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "Foursquare (App)" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "Skype" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "Google+" });
                    break;


                case NfcRecordContents.RecordTypeNameFormat:
                    // Seven entries in a fixed order that makes the position usable as a
                    // type-name-format number.
                    options.Add(new NfcRecordItemSelectModel() { Description = "Empty" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "NfcRtd" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "Mime" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "Uri" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "ExternalRtd" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "Unknown" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "Unchanged" });
                    // Index 4 is the fifth entry, "ExternalRtd", which matches the sample
                    // domain:type name given as the Type Name default.
                    defaultSelectedItem = 4; // external type record
                    break;

                case NfcRecordContents.RecordWpSettingsApp:
                    // Eighteen fixed localized entries that carry only a Description, followed by
                    // any extra ones below.
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsAirplaneMode });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsBattery });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsBluetooth });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsCamera });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsCellular });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsEmailAndAccounts });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsLocation });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsLock });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsNotifications });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsPower });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsProximity });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsScreenRotation });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsWallet });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsWifi });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsWorkplace });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsNetworkProfileUpdate });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsNfcTransactions });
                    options.Add(new NfcRecordItemSelectModel() { Description = AppResources.RecordWpSettingsUiccToolkit });
                    // Extra settings apps are appended after the eighteen fixed ones, and only
                    // when the shared table is not null; they too carry only their key as
                    // Description.
                    if (NfcDefinitions.NfcSettingApps != null)
                        foreach (var entry in NfcDefinitions.NfcSettingApps)
                            options.Add(new NfcRecordItemSelectModel() { Description = entry.Key });

                    // Restates the initial 0, so the first fixed entry (airplane mode) is
                    // pre-selected.
                    defaultSelectedItem = 0;
                    break;

                case NfcRecordContents.RecordWindowsSettingsApp:
                    // Here the table key becomes the shown Description and the value becomes
                    // DataValue, which is the reverse of the Bluetooth name tables below.
                    foreach (var entry in NfcRecordDefaultsConversion.WindowsSettingsRecordTypes)
                        options.Add(new NfcRecordItemSelectModel() { Description = entry.Key, DataValue = entry.Value });
                    defaultSelectedItem = 0;
                    break;


                case NfcRecordContents.RecordLaunchSystemApp:
                    // When NfcDefinitions.NfcSystemApps is null the list stays empty, yet the item
                    // is still a select item per NfcRecordItemType.
                    if (NfcDefinitions.NfcSystemApps != null)
                        foreach (var entry in NfcDefinitions.NfcSystemApps)
                            options.Add(new NfcRecordItemSelectModel() { Description = entry.Key });
                    break;

                case NfcRecordContents.RecordSpotifySearchType:
                    // Three search kinds, where index 0 is artist, 1 album and 2 track.
                    options.Add(new NfcRecordItemSelectModel() { Description = "Artist (no support in WP Spotify)" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "Album" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "Track" });
                    defaultSelectedItem = 1; // album
                    break;

                case NfcRecordContents.RecordVcardVersion:
                    // Version numbers are strings, so the chosen Description is the version text
                    // itself.
                    options.Add(new NfcRecordItemSelectModel() { Description = "2.1" });
                    options.Add(new NfcRecordItemSelectModel() { Description = "3.0" });
                    defaultSelectedItem = 0;
                    break;

                case NfcRecordContents.RecordBtWizardDeviceClass:
                    // The Bluetooth tables map value to name, so Value is shown and Key is kept as
                    // DataValue for later use.
                    foreach (var entry in NdefExtensions.NdefBtSecureSimplePairingTools.BluetoothWizardDeviceClassNames)
                        options.Add(new NfcRecordItemSelectModel() { Description = entry.Value, DataValue = entry.Key });
                    defaultSelectedItem = 0;
                    break;

                case NfcRecordContents.RecordBtMajorServiceClass:
                    // Adds every major service class and pre-selects only the Audio entry; it ends
                    // as a multi-select list, so defaultSelectedItem stays 0 and is not the
                    // selection that counts.
                    foreach (var appItem in NdefExtensions.NdefBtSecureSimplePairingTools.MajorServiceClassNames)
                    {
                        var curItem = new NfcRecordItemSelectModel() { Description = appItem.Value, DataValue = appItem.Key };
                        options.Add(curItem);
                        if (appItem.Key == NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorServiceClassTypes.Audio)
                            defaultSelectedOptions.Add(curItem);
                    }
                    // Set after the loop, but callers read the out values only after the method
                    // returns, so the order makes no difference to them.
                    multiSelectEnabled = true;
                    break;

                case NfcRecordContents.RecordBtMajorDeviceClass:
                    // Enum.GetValues returns the enum values sorted by their unsigned binary
                    // value, so list order follows the numeric class codes rather than the name
                    // table order.
                    foreach (NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes curClass in Enum.GetValues(typeof(NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes)).Cast<NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes>())
                        options.Add(new NfcRecordItemSelectModel() { Description = NdefExtensions.NdefBtSecureSimplePairingTools.MajorDeviceClassNames[curClass], DataValue = curClass });
                    // Index 4 is the fifth MajorDeviceClassTypes value in numeric order; adding or
                    // renumbering enum values moves it.
                    defaultSelectedItem = 4;
                    break;

                case NfcRecordContents.RecordBtMinorDeviceClass1:
                case NfcRecordContents.RecordBtMinorDeviceClass2:
                    // The major-class select item is passed in as an untyped object; if it is
                    // absent or of another type, the cast yields null and the method returns an
                    // empty list rather than null.
                    var additionalComboBox = additionalOptions as NfcRecordItemSelect;
                    if (additionalComboBox != null)
                    {
                        var chosenMajorClass = additionalComboBox.SelectedValue().DataValue;
                        // Only a DataValue that names a defined MajorDeviceClassTypes member moves
                        // on; anything else also ends with an empty list.
                        if (Enum.IsDefined(typeof(NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes), chosenMajorClass))
                        {
                            const int PRIMARY = 1, SECONDARY = 2;
                            NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes majorClass = (NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes)chosenMajorClass;
                            // Minor class 1 asks for the primary minor field and class 2 for the
                            // secondary one, shown here as 1 and 2.
                            int primarySecondary = recordContent == NfcRecordContents.RecordBtMinorDeviceClass1 ? PRIMARY : SECONDARY;
                            // A major class has a count of minor-class fields; if it has one and
                            // the secondary list (2) is asked for, 1 >= 2 fails and the method
                            // returns null, so callers must handle a null list separately from an
                            // empty one.
                            if (NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtClassOfDevice.NumDeviceClassesForMajorClass(majorClass) >= primarySecondary)
                            {
                                // Some major classes encode the minor field as flags, in which
                                // case several minor values can be chosen together and the list
                                // becomes multi-select.
                                multiSelectEnabled = NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtClassOfDevice.UsesFlagsForMinorClass(majorClass, primarySecondary);
                                // Keeps minor-class entries whose major field equals the chosen
                                // major class and whose PrimarySecondary matches the requested
                                // field, in the order the library table lists them.
                                var minorValues = NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtClassOfDevice.MinorDeviceClasses.Where(curMinor => ((NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes)curMinor.MajorFieldByte == majorClass) && (curMinor.PrimarySecondary == primarySecondary));
                                int optionsCounter = 0;
                                foreach (var curItem in minorValues)
                                {
                                    // Shows the name looked up by the entry's MinorList value and
                                    // keeps the whole library entry as DataValue, so the reader of
                                    // the selection gets both major and minor information.
                                    var newItem = new NfcRecordItemSelectModel() { Description = NdefExtensions.NdefBtSecureSimplePairingTools.MinorDeviceClassNames[curItem.MinorList], DataValue = curItem };
                                    options.Add(newItem);
                                    // In multi-select mode only the first matching entry starts
                                    // selected; in single-select mode the index below is used
                                    // instead.
                                    if (multiSelectEnabled && (optionsCounter == 0))
                                        defaultSelectedOptions.Add(newItem);
                                    optionsCounter++;
                                }
                                // For the audio/video major class the second minor entry is the
                                // default; every other major class keeps index 0.
                                if (majorClass == NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes.AudioVideo)
                                {
                                    defaultSelectedItem = 1;
                                }
                            }
                            else
                                return null; // No minor class available for primary/secondary
                        }
                    }
                    break;

                case NfcRecordContents.RecordBtServiceClasses:
                    // Lists every service class in name table order, pre-selects Headset and
                    // allows several to be chosen at once.
                    foreach (var appItem in NdefExtensions.NdefBtSecureSimplePairingTools.ServiceClassNames)
                    {
                        var curItem = new NfcRecordItemSelectModel() { Description = appItem.Value, DataValue = appItem.Key };
                        options.Add(curItem);
                        if (appItem.Key == NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtServiceClasses.ServiceClassTypes.Headset)
                            defaultSelectedOptions.Add(curItem);
                    }
                    multiSelectEnabled = true;
                    break;

                case NfcRecordContents.RecordHandoverErrorReason:
                    // Error reasons keep the library key as DataValue and show the table's name;
                    // the first entry is the default.
                    foreach (var nameItem in NdefExtensions.NdefHandoverTools.ErrorReasonNames)
                        options.Add(new NfcRecordItemSelectModel() { Description = nameItem.Value, DataValue = nameItem.Key });
                    defaultSelectedItem = 0;
                    break;

                case NfcRecordContents.RecordHandoverAlternativeCarrierPowerState:
                    foreach (var nameItem in NdefExtensions.NdefHandoverTools.CarrierPowerStateNames)
                        options.Add(new NfcRecordItemSelectModel() { Description = nameItem.Value, DataValue = nameItem.Key });
                    // Index 1 is the second entry in the power-state table's order, so this
                    // default depends on how that table is enumerated.
                    defaultSelectedItem = 1; // Carrier active
                    break;
            }
            return options;
        }
        #endregion

        #region Conversion 'function' - from record content to default check box list options
        /// <summary>
        /// Both arguments are ignored: every call returns a new, empty collection.
        /// </summary>
        public static ObservableCollection<CheckboxListModel> NfcRecordItemCheckboxListDefault(NfcMessageTypes mssageType, NfcRecordContents recordContent)
        {
            var options = new ObservableCollection<CheckboxListModel>();

            return options;
        }
        #endregion

        #region Conversion 'function' - non-default button text
        /// <summary>
        /// Gives the caption of a button item and whether its text box is shown next to it;
        /// contents not listed get an empty caption with the box visible.
        /// </summary>
        public static void NfcRecordItemButtonDefault(NfcMessageTypes messageType, NfcRecordContents recordContent, out string defaultButtonText, out bool boxTextVisible)
        {
            defaultButtonText = string.Empty;
            boxTextVisible = true;

            switch (recordContent)
            {
                default:
                    break;

                // The three contact import buttons open the address book and hide the text box,
                // since the value comes from the chosen contact.
                case NfcRecordContents.RecordPhoneNumberImport:
                case NfcRecordContents.RecordEmailAddressImport:
                case NfcRecordContents.RecordContactImport:
                    defaultButtonText = "Open address book";
                    boxTextVisible = false;
                    break;

                // Search buttons keep the box visible because the box holds the search term the
                // button acts on.
                case NfcRecordContents.RecordLaunchAppSearchButton:
                case NfcRecordContents.RecordSpotifySearchText:
                    defaultButtonText = "Search";
                    break;

                // The map button hides the box; the location is taken from the map view rather
                // than typed here.
                case NfcRecordContents.RecordGeoMap:
                    defaultButtonText = "Open map view";
                    boxTextVisible = false;
                    break;

                // The import button keeps the box so the hex text set in
                // NfcRecordItemContentDefault can be edited before importing.
                case NfcRecordContents.RecordNdefImporterHex:
                    defaultButtonText = "Import";
                    break;

                // Picking a paired device hides the box, since the device comes from the picker.
                case NfcRecordContents.RecordBtSelectPairedDevice:
                    defaultButtonText = "Choose";
                    boxTextVisible = false;
                    break;
            }
        }
        #endregion

        #region Conversion 'function' - from recort content to default value for date cpicker
        /// <summary>
        /// Always returns the current local date and time at the moment of the call, whatever the
        /// message type or record content.
        /// </summary>
        public static DateTime NfcRecordItemDateDefault(NfcMessageTypes messageType, NfcRecordContents recordContent)
        {
            return System.DateTime.Now;
        }
        #endregion

        #region Conversion 'function' - from record content to default value for check box
        /// <summary>
        /// Check boxes start checked unless listed here; erasing free space and creating a handover
        /// select record start unchecked.
        /// </summary>
        public static bool NfcRecordItemCheckboxDefault(NfcMessageTypes messageType, NfcRecordContents recordContent)
        {
            switch (recordContent)
            {
                case NfcRecordContents.RecordEmptyEraseFreeSpace:
                case NfcRecordContents.RecordBtWizardCreateHandoverSelect:
                    return false;
            }
            return true;
        }
        #endregion

        #region Conversion 'function' - from record content to NfcComposerItem
        /// <summary>
        /// Picks the editor class for a record field. Each case list here has to agree with the
        /// default methods: all eighteen select contents have their own option case in
        /// NfcRecordItemSelectDefault, all eight button contents have captions in
        /// NfcRecordItemButtonDefault, and both check-box contents start unchecked in
        /// NfcRecordItemCheckboxDefault, so a new content value needs entries in both places.
        /// </summary>
        public static Type NfcRecordItemType(NfcRecordContents recordContent)
        {
            switch (recordContent)
            {
                /* Select list NfcRecordItemSelect */
                case NfcRecordContents.RecordSpAction:
                case NfcRecordContents.RecordTypeNameFormat:
                case NfcRecordContents.RecordRawPayloadInputMethod:
                case NfcRecordContents.RecordSocialNetworkType:
                case NfcRecordContents.RecordVcardVersion:
                case NfcRecordContents.RecordGeoType:
                case NfcRecordContents.RecordLaunchSystemApp:
                case NfcRecordContents.RecordWpSettingsApp:
                case NfcRecordContents.RecordWindowsSettingsApp:
                case NfcRecordContents.RecordSpotifySearchType:
                case NfcRecordContents.RecordBtWizardDeviceClass:
                case NfcRecordContents.RecordBtServiceClasses:
                case NfcRecordContents.RecordBtMajorServiceClass:
                case NfcRecordContents.RecordBtMajorDeviceClass:
                case NfcRecordContents.RecordBtMinorDeviceClass1:
                case NfcRecordContents.RecordBtMinorDeviceClass2:
                case NfcRecordContents.RecordHandoverErrorReason:
                case NfcRecordContents.RecordHandoverAlternativeCarrierPowerState:
                    // Select items read their choices, default index and multi-select setting from
                    // NfcRecordItemSelectDefault.
                    return typeof(NfcRecordItemSelect);

                /* Button with box text */
                case NfcRecordContents.RecordPhoneNumberImport:
                case NfcRecordContents.RecordEmailAddressImport:
                case NfcRecordContents.RecordContactImport:
                case NfcRecordContents.RecordGeoMap:
                case NfcRecordContents.RecordLaunchAppSearchButton:
                case NfcRecordContents.RecordNdefImporterHex:
                case NfcRecordContents.RecordSpotifySearchText:
                case NfcRecordContents.RecordBtSelectPairedDevice:
                    // Button items take their caption and box visibility from
                    // NfcRecordItemButtonDefault.
                    return typeof(NfcRecordItemButton);

                /* Date picker */
                case NfcRecordContents.RecordAnniversary:
                case NfcRecordContents.RecordBirthdate:
                    // Date items start at the value from NfcRecordItemDateDefault.
                    return typeof(NfcRecordItemDate);

                /* Checkbox */
                case NfcRecordContents.RecordEmptyEraseFreeSpace:
                case NfcRecordContents.RecordBtWizardCreateHandoverSelect:
                    // Check-box items take their starting state from NfcRecordItemCheckboxDefault.
                    return typeof(NfcRecordItemCheckbox);
            }
            // String item used by default ...
            return typeof(NfcRecordItemString);
        }
        #endregion
    }
}
