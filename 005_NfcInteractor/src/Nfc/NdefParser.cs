/*
 * Turns an NDEF message read from an NFC tag into a multi-line text report and, when a record
 * model is attached, also fills that model with the fields of each record. ParseNdefMessage resets
 * the clipboard state and the model, then walks the records in order, asks NdefExtensionsTypeCheck
 * for each record's specialized type and hands the record to the matching Parse method. Each Parse
 * method returns its own text fragment built from bullet-prefixed lines, adds a header and items
 * to the model, and may offer text or a URI to StoreClipboard. StoreClipboard keeps one best
 * candidate across all records. The caller reads the report from the return value, then the chosen
 * clipboard text from ClipboardText and ClipboardContent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using NdefLibrary.Ndef;
using NdefExtensions;
using NfcInteractor.Analytics;
using NfcInteractor.Composer;
using NfcInteractor.Contacts;
using NfcInteractor.Resources;
using Windows.Phone.PersonalInformation;

namespace NfcInteractor.Nfc
{
    /// <summary>
    /// Holds per-parse state: the clipboard candidate and an optional record model, both rewritten
    /// on every ParseNdefMessage call. One instance should therefore not run two parses at the same
    /// time, because both would clear and fill the same model and clipboard fields.
    /// </summary>
    public class NdefParser
    {
        /// <summary>
        /// Line prefixes indexed by nesting level: index 0 for top-level facts, 1 for their
        /// details, 2 for items under a detail. AppendTextWithBulletPoint indexes this array
        /// directly, so only levels 0 to 2 are valid.
        /// </summary>
        private static readonly string[] LineBulletPoints = { "► ", "  ‒ ", "    - " };
        /// <summary>
        /// Kind of text currently held for the clipboard. StoreClipboard ranks them as Empty, then
        /// Text, then TextEn, then Uri, and a lower-ranked kind never replaces a higher one.
        /// </summary>
        public enum ClipboardContents
        {
            /// <summary>
            /// Nothing usable was found; this is the state set at the start of every parse.
            /// </summary>
            ClipboardEmpty,
            ClipboardUri,
            ClipboardText,
            /// <summary>
            /// A text record whose language code is exactly "en", compared ignoring case; "en-US"
            /// does not qualify and is stored as ClipboardText.
            /// </summary>
            ClipboardTextEn
        }

        /// <summary>
        /// Best clipboard candidate from the last parse, or an empty string when no URI or text
        /// record was found.
        /// </summary>
        public string ClipboardText { get; private set; }
        /// <summary>
        /// Kind of ClipboardText, so the caller can tell a URI from plain or English text.
        /// </summary>
        public ClipboardContents ClipboardContent { get; private set; }

        /// <summary>
        /// Offers a candidate for the clipboard and keeps it only if it does not lose to what is
        /// already stored. Example: a German text record is stored as ClipboardText, a later "en"
        /// text replaces it as ClipboardTextEn, a following French text is ignored, and a URI then
        /// replaces the English text. Two non-English texts in a row mean the later one wins,
        /// because plain ClipboardText does not block anything.
        /// </summary>
        private void StoreClipboard(string text, string textLocale, ClipboardContents contentType)
        {
            // always prioritise Uri over Text, english language over other languages
            if (ClipboardContent == ClipboardContents.ClipboardUri ||
                ClipboardContent == ClipboardContents.ClipboardTextEn &&
                contentType != ClipboardContents.ClipboardUri)
            {
                // The && binds tighter than ||, so this returns when a URI is already stored, or
                // when English text is stored and the new candidate is not a URI.
                return;
            }
            // Text may be null here, because TextRecordToString passes record.Text without
            // checking it.
            ClipboardText = text;
            // Only text candidates are checked for locale; URI callers pass an empty locale, which
            // never matches "en".
            if (contentType == ClipboardContents.ClipboardText &&
                String.Compare(textLocale, "en", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Promoting to TextEn makes later non-English texts bounce off the guard above.
                ClipboardContent = ClipboardContents.ClipboardTextEn;
            }
            else
            {
                // Covers both plain ClipboardText with a non-English locale and ClipboardUri.
                ClipboardContent = contentType;
            }
        }

        /// <summary>
        /// Optional target for structured record data; when null, every Parse method only builds
        /// text. The parser clears it at the start of each parse, so its previous contents are
        /// lost.
        /// </summary>
        public NfcRecordModel RecordModel { get; set; }

        /// <summary>
        /// Builds the full report for one NDEF message and returns it once every record has been
        /// handled. The business card branch awaits contact parsing, so the method is asynchronous.
        /// When logAnalytics is true, one analytics event is sent after all records, carrying the
        /// record count and a name for each recognised record type. The message must not be null,
        /// since its bytes and count are read unconditionally.
        /// </summary>
        public async Task<string> ParseNdefMessage(NdefMessage ndefMessage, bool logAnalytics = false)
        {
            // Collects the whole report; each record's Parse method returns its own fragment,
            // which is appended here.
            var tagContents = new StringBuilder();
            // Clipboard state is reset before any record runs, so StoreClipboard starts from Empty
            // and only records of this message compete.
            ClipboardText = String.Empty;
            ClipboardContent = ClipboardContents.ClipboardEmpty;

            if (RecordModel != null)
            {
                // The model is emptied first, then put into multi-record mode until
                // EndMultiRecordModification is called after the loop; both calls bracket all
                // SimpleAdd calls made by the Parse methods.
                RecordModel.RemoveAll(false);
                RecordModel.BeginMultiRecordModification();
            }

            // get total size of message in bytes
            var numBytes = ndefMessage.ToByteArray().Length;
            // A message that serialises to zero bytes gets no size line, so the report starts
            // directly with the first record.
            if (numBytes > 0)
            {
                tagContents.Append(string.Format(AppResources.ParserMessageSize, numBytes));
                tagContents.AppendLine();
            }

            // Keys are "MsgType1", "MsgType2" and so on, plus "NumRecords" added after the loop.
            var analyticsData = new Dictionary<string, object>();
            var numRecords = ndefMessage.Count;
            // One-based index, used both for the "record n of m" heading and for the analytics
            // keys.
            int curRecord = 1;

            foreach (NdefRecord record in ndefMessage)
            {
                // Single-record messages get no record number heading at all.
                if (numRecords > 1)
                {
                    // Adds an empty line between records; together with the separator newline at
                    // the end of the loop body, records are divided by a blank line.
                    if (curRecord > 1) tagContents.AppendLine();
                    tagContents.AppendFormat(AppResources.ParserRecordNumber, curRecord, numRecords);
                    tagContents.AppendLine();
                }

                // The record id is shown decoded as UTF-8 only when present and non-empty.
                if (record.Id != null && record.Id.Length > 0)
                {
                    tagContents.AppendFormat(AppResources.ParserId, Encoding.UTF8.GetString(record.Id, 0, record.Id.Length));
                    tagContents.AppendLine();
                }

                // The type name format line is always written, mapped to readable text by
                // ConvertTypeNameFormatToString.
                tagContents.AppendFormat(AppResources.ParserTypeName, ConvertTypeNameFormatToString(record.TypeNameFormat));

                // The newline comes before the type line rather than after, so the type line and
                // the first specialized fragment control their own line starts; specialized
                // fragments begin with a bracketed type tag and bullet lines that start with "\n".
                if (record.Type != null && record.Type.Length > 0)
                {
                    tagContents.AppendLine();
                    tagContents.AppendFormat(AppResources.ParserRecordType, Encoding.UTF8.GetString(record.Type, 0, record.Type.Length));
                }

                bool checkSpecializedType = true;
                
                // Returns the NdefLibrary or NdefExtensions class that best describes this record,
                // or null. Each branch below compares for exact type equality and then builds that
                // class from the raw record.
                Type specializedType = NdefExtensionsTypeCheck.CheckSpecializedType(record, checkSpecializedType);
                // Stays MsgCustom for records that end in the raw payload branch or get no
                // specialized type, and that value is what analytics receives.
                NfcMessageTypes msgType = NfcMessageTypes.MsgCustom;
                // When no specialized type is found, nothing beyond the id, type name format and
                // type lines is written for this record, and no model items are added.
                if (specializedType != null)
                {
                    if (specializedType == typeof(NdefSmsRecord))
                    {
                        // SMS, mailto and tel records are first wrapped in NdefSmartUriRecord.
                        // This lets the parse method read both the URI and, for smart posters, the
                        // optional smart poster fields before converting to the specific class.
                        tagContents.Append(ParseSmsRecord(new NdefSmartUriRecord(record)));
                        msgType = NfcMessageTypes.MsgSms;
                    }
                    else if (specializedType == typeof(NdefMailtoRecord))
                    {
                        tagContents.Append(ParseMailtoRecord(new NdefSmartUriRecord(record)));
                        msgType = NfcMessageTypes.MsgMailto;
                    }
                    else if (specializedType == typeof(NdefTelRecord))
                    {
                        tagContents.Append(ParseTelRecord(new NdefSmartUriRecord(record)));
                        msgType = NfcMessageTypes.MsgTel;
                    }
                    else if (specializedType == typeof(NdefWindowsSettingsRecord))
                    {
                        // Windows settings, Windows Phone settings and Spotify records are wrapped
                        // as plain URI records; their parse methods convert them to the specific
                        // class themselves.
                        tagContents.Append(ParseWindowsSettingsRecord(new NdefUriRecord(record)));
                        msgType = NfcMessageTypes.MsgWindowsSettings;
                    }
                    else if (specializedType == typeof(NdefWpSettingsRecord))
                    {
                        tagContents.Append(ParseWpSettingsRecord(new NdefUriRecord(record)));
                        msgType = NfcMessageTypes.MsgWpSettings;
                    }
                    else if (specializedType == typeof(NdefSpotifyRecord))
                    {
                        tagContents.Append(ParseSpotifyRecord(new NdefUriRecord(record)));
                        msgType = NfcMessageTypes.MsgSpotify;
                    }
                    else if (specializedType == typeof (NdefUriRecord))
                    {
                        tagContents.Append(ParseUriRecord(new NdefUriRecord(record)));
                        msgType = NfcMessageTypes.MsgUri;
                    }
                    else if (specializedType == typeof(NdefTextRecord))
                    {
                        tagContents.Append(ParseTextRecord(new NdefTextRecord(record)));
                        msgType = NfcMessageTypes.MsgText;
                    }
                    else if (specializedType == typeof(NdefSpRecord))
                    {
                        tagContents.Append(ParseSpRecord(new NdefSpRecord(record)));
                        msgType = NfcMessageTypes.MsgSmartPoster;
                    }
                    else if (specializedType == typeof(NdefLaunchAppRecord))
                    {
                        tagContents.Append(ParseLaunchAppRecord(new NdefLaunchAppRecord(record)));
                        msgType = NfcMessageTypes.MsgLaunchApp;
                    }
                    else if (specializedType == typeof(NdefAndroidAppRecord))
                    {
                        tagContents.Append(ParseAndroidAppRecord(new NdefAndroidAppRecord(record)));
                        msgType = NfcMessageTypes.MsgAndroidAppRecord;
                    }
                    else if (specializedType == typeof(NdefVcardRecord))
                    {
                        // The only awaited branch: the vCard payload is turned into a contact and
                        // its properties are read asynchronously before the fragment is returned.
                        tagContents.Append(await ParseBusinessCardRecord(new NdefVcardRecord(record), NfcMessageTypes.MsgBusinessCard));
                        msgType = NfcMessageTypes.MsgBusinessCard;
                    }
                    else if (specializedType == typeof(NdefBtSecureSimplePairingRecord))
                    {
                        tagContents.Append(ParseBtSecureSimplePairingRecord(new NdefBtSecureSimplePairingRecord(record)));
                        msgType = NfcMessageTypes.MsgBtSecureSimplePairing;
                    }
                    else if (specializedType == typeof(NdefHandoverSelectRecord))
                    {
                        tagContents.Append(ParseHandoverSelectRecord(new NdefHandoverSelectRecord(record)));
                        msgType = NfcMessageTypes.MsgHandoverSelect;
                    }
                    else
                    {
                        // unknown or unimplemented
                        tagContents.Append(ParseRawRecord(record));
                    }
                }
                // Records whose type has no name in NfcDefinitions are left out of the analytics
                // data rather than logged with an empty name.
                if (logAnalytics)
                {
                    string msgName = NfcDefinitions.GetNameForMessageType(msgType);
                    if (!String.IsNullOrEmpty(msgName))
                    {
                        // Example: the second record of a message, parsed as a text record, adds
                        // key "MsgType2" with the name NfcDefinitions gives MsgText.
                        analyticsData.Add(String.Format("MsgType{0}", curRecord), msgName);
                    }
                }
                // Separator between records; the last record gets none, so the report does not end
                // in a newline.
                if (curRecord < numRecords) tagContents.AppendLine();
                curRecord++;
            }
            if (RecordModel != null)
            {
                // Closes the multi-record modification opened before the loop; this runs only
                // after every record has been parsed.
                RecordModel.EndMultiRecordModification(true);
            }
            // store data for analytics
            if (logAnalytics)
            {
                // The record count includes records that produced no "MsgType" entry, so it can be
                // larger than the number of per-record keys.
                analyticsData.Add("NumRecords", numRecords);
                AnalyticsInsights.LogEvent("Phone/Nfc/ReadTag", analyticsData);
            }

            // Concatenation of the size line, each record's headings and each specialized
            // fragment, in record order.
            return tagContents.ToString();
        }

        /// <summary>
        /// Adds the record id as a model item under the given message type. An id of length zero
        /// still adds an empty string item here, unlike the report, which skips empty ids. Most
        /// callers pass MsgCustom; the handover select parser passes its own type.
        /// </summary>
        private void AddRecordIdToModel(NdefRecord record, NfcMessageTypes msgType)
        {
            if (RecordModel != null && record != null && record.Id != null)
            {
                string recordId = Encoding.UTF8.GetString(record.Id, 0, record.Id.Length);
                RecordModel.SimpleAddRecordItem(msgType, NfcRecordContents.RecordId, recordId, true);
            }
        }

        /// <summary>
        /// Returned instead of a fragment by every Parse method when handed a null record; it is a
        /// fixed English string, not a localized resource.
        /// </summary>
        private const string ErrorNoRecordText = "Error: no record";
        

        /// <summary>
        /// Fallback for records whose specialized type is known to the type check but not to the
        /// dispatch in ParseNdefMessage. It shows the payload as space-separated hex bytes, and in
        /// the model it stores the type name format as its integer value, the type name and the hex
        /// payload so the record can be rebuilt.
        /// </summary>
        private string ParseRawRecord(NdefRecord record)
        {
            if (record == null) return ErrorNoRecordText;
            var tagContents = new StringBuilder();
            AppendTextWithBulletPoint(string.Format(AppResources.ParserRawPayload), tagContents);

            if (record.Payload == null || record.Payload.Length == 0)
            {
                // An empty or missing payload prints the localized "empty" text after the raw
                // payload heading instead of hex.
                tagContents.Append(AppResources.ParserEmpty);
            }
            else
            {
                tagContents.Append(ConvertByteArrayToString(record.Payload));
            }

            if (RecordModel != null)
            {
                RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgCustom);
                // The type name format is stored as its integer value in invariant culture, so the
                // model value never depends on the device language.
                RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgCustom, NfcRecordContents.RecordTypeNameFormat, ((int)record.TypeNameFormat).ToString(CultureInfo.InvariantCulture), false);
                if (record.Type != null && record.Type.Length > 0)
                {
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgCustom, NfcRecordContents.RecordTypeName, Encoding.UTF8.GetString(record.Type, 0, record.Type.Length), true);
                }
                if (record.Payload != null && record.Payload.Length > 0)
                {
                    // Example: a payload of bytes 0x0A, 0x1B, 0xFF is stored as "0A 1B FF".
                    var recordPayload = ConvertByteArrayToString(record.Payload);
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgCustom, NfcRecordContents.RecordRawPayload, recordPayload, true);
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgCustom, NfcRecordContents.RecordRawPayloadInputMethod, "1", false);
                }
                AddRecordIdToModel(record, NfcMessageTypes.MsgCustom);
            }

            return tagContents.ToString();
        }

        /// <summary>
        /// Renders a vCard record: it parses the payload into a phone contact, lists every contact
        /// property sorted by key, and maps known properties into model items. messageType controls
        /// which model section receives the items; the model header is only added when it is
        /// MsgBusinessCard. The vCard version is shown as 2.1 for the original format and 3.0
        /// otherwise, and stored in the model as "0" or "1".
        /// </summary>
        private async Task<string> ParseBusinessCardRecord(NdefVcardRecord record, NfcMessageTypes messageType)
        {
            if (record == null) return ErrorNoRecordText;
            var tagContents = new StringBuilder();
            tagContents.AppendFormat(AppResources.ParserTypeBrackets, AppResources.MsgBusinessCard);

            // The payload has to be parsed into record.Contact before its properties can be
            // requested on the next line.
            await record.ParsePayloadToContact();
            // request all properties for contact
            var contactProps = await record.Contact.GetPropertiesAsync();

            if (RecordModel != null && messageType == NfcMessageTypes.MsgBusinessCard)
            {
                RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgBusinessCard);
            }

            // Any format other than Original is reported as 3.0.
            string vCardVersion = record.VCardFormatToWrite == VCardFormat.Original ? "2.1" : "3.0";
            AppendTextWithBulletPoint(String.Format("vCard Version: {0}", vCardVersion),
                                      tagContents);

            // ContactProperty 
            foreach (var prop in contactProps.OrderBy(i => i.Key))
            {
                // split Camel Case string
                string propKey = System.Text.RegularExpressions.Regex.Replace(prop.Key,
                                                                              @"(\B[A-Z])",
                                                                              @" $1");
                // Dates are shown in UTC using the current culture's long date pattern ("D"), so
                // the time of day and offset are not displayed.
                if (prop.Value is DateTimeOffset)
                {
                    DateTimeOffset d = (DateTimeOffset) prop.Value;
                    d = d.ToUniversalTime();
                    AppendTextWithBulletPoint(String.Format("{0}: {1}", propKey,
                                                            d.ToString("D")),
                                              tagContents);
                }
                else if (prop.Value is ContactAddress)
                {
                    // An address gets a heading line and then one "  | " sub-line per non-empty
                    // part, in the fixed order street, post code, region, country, locality; empty
                    // parts are left out entirely.
                    AppendTextWithBulletPoint(String.Format("{0}:", propKey), tagContents);
                    var address = (ContactAddress) prop.Value;
                    if (!String.IsNullOrEmpty(address.StreetAddress))
                    {
                        tagContents.AppendFormat("\n  | {0}: {1}", "Street", address.StreetAddress);
                    }
                    if (!String.IsNullOrEmpty(address.PostalCode))
                    {
                        tagContents.AppendFormat("\n  | {0}: {1}", "Post code", address.PostalCode);
                    }
                    if (!String.IsNullOrEmpty(address.Region))
                    {
                        tagContents.AppendFormat("\n  | {0}: {1}", "Region", address.Region);
                    }
                    if (!String.IsNullOrEmpty(address.Country))
                    {
                        tagContents.AppendFormat("\n  | {0}: {1}", "Country", address.Country);
                    }
                    if (!String.IsNullOrEmpty(address.Locality))
                    {
                        tagContents.AppendFormat("\n  | {0}: {1}", "Locality", address.Locality);
                    }
                }
                else
                {
                    // Any other value is shown through its ToString output.
                    AppendTextWithBulletPoint(string.Format("{0}: {1}", propKey,
                                                            prop.Value),
                                              tagContents);
                }
                if (RecordModel != null)
                {
                    // Maps the raw property key to a model field; keys it does not know return
                    // Unknown and are kept in the text report only.
                    NfcRecordContents recordContent = ContactTools.GetRecordContentForKnownContactProperty(prop.Key);
                    // skip DisplayName
                    if (recordContent != NfcRecordContents.Unknown && recordContent != NfcRecordContents.RecordDisplayName)
                    {
                        switch (recordContent)
                        {
                            case NfcRecordContents.RecordAnniversary:
                            case NfcRecordContents.RecordBirthdate:
                                // A birthday or anniversary that is not a DateTimeOffset is still
                                // added, as a null date, so the model always gets the field when
                                // the key is known.
                                if (prop.Value is DateTimeOffset)
                                {
                                    RecordModel.SimpleAddRecordItem(messageType, recordContent, (DateTimeOffset)prop.Value, true);
                                }
                                else
                                {
                                    RecordModel.SimpleAddRecordItem(messageType, recordContent, (DateTimeOffset?)null, true);
                                }
                                break;
                            case NfcRecordContents.RecordAddress:
                            case NfcRecordContents.RecordOtherAddress:
                            case NfcRecordContents.RecordWorkAddress:
                                // Each address kind fills its own five model fields; the street
                                // field is passed true and the other four false, matching the
                                // first-item pattern used elsewhere in this parser.
                                ContactAddress address = (ContactAddress)prop.Value;
                                if (prop.Value is ContactAddress)
                                {
                                    switch (recordContent)
                                    {
				                        case NfcRecordContents.RecordAddress:
                                            RecordModel.SimpleAddRecordItem(messageType, NfcRecordContents.RecordAddressStreetAddress, address.StreetAddress, true);
					                        RecordModel.SimpleAddRecordItem(messageType, NfcRecordContents.RecordAddressLocality, address.Locality, false);
					                        RecordModel.SimpleAddRecordItem(messageType, NfcRecordContents.RecordAddressPostalCode, address.PostalCode, false);
					                        RecordModel.SimpleAddRecordItem(messageType, NfcRecordContents.RecordAddressRegion, address.Region, false);
					                        RecordModel.SimpleAddRecordItem(messageType, NfcRecordContents.RecordAddressCountry, address.Country, false);
					                        break;
				                        case NfcRecordContents.RecordOtherAddress:
					                        RecordModel.SimpleAddRecordItem(messageType, NfcRecordContents.RecordOtherAddressStreetAddress, address.StreetAddress, true);
					                        RecordModel.SimpleAddRecordItem(messageType, NfcRecordContents.RecordOtherAddressLocality, address.Locality, false);
					                        RecordModel.SimpleAddRecordItem(messageType, NfcRecordContents.RecordOtherAddressPostalCode, address.PostalCode, false);
					                        RecordModel.SimpleAddRecordItem(messageType, NfcRecordContents.RecordOtherAddressRegion, address.Region, false);
					                        RecordModel.SimpleAddRecordItem(messageType, NfcRecordContents.RecordOtherAddressCountry, address.Country, false);
					                        break;
				                        case NfcRecordContents.RecordWorkAddress:
					                        RecordModel.SimpleAddRecordItem(messageType, NfcRecordContents.RecordWorkAddressStreetAddress, address.StreetAddress, true);
					                        RecordModel.SimpleAddRecordItem(messageType, NfcRecordContents.RecordWorkAddressLocality, address.Locality, false);
					                        RecordModel.SimpleAddRecordItem(messageType, NfcRecordContents.RecordWorkAddressPostalCode, address.PostalCode, false);
					                        RecordModel.SimpleAddRecordItem(messageType, NfcRecordContents.RecordWorkAddressRegion, address.Region, false);
					                        RecordModel.SimpleAddRecordItem(messageType, NfcRecordContents.RecordWorkAddressCountry, address.Country, false);
					                        break;
                                    }
                                }
                                break;
                            default:
                                // Other known properties are stored as their ToString text.
                                RecordModel.SimpleAddRecordItem(messageType, recordContent, prop.Value.ToString(), true);
                                break;
                        }
                    }
                }
            }
            if(RecordModel != null)
            {
                // The version flag goes in after all properties, so it is the last business card
                // item in the model.
                RecordModel.SimpleAddRecordItem(messageType, 
                    NfcRecordContents.RecordVcardVersion, 
                    record.VCardFormatToWrite == VCardFormat.Original ? "0" : "1", true);
            }
            // The record id is filed under MsgCustom rather than the messageType passed in.
            AddRecordIdToModel(record, NfcMessageTypes.MsgCustom);
            return tagContents.ToString();
        }

        /// <summary>
        /// Shows a plain URI record and offers the URI to the clipboard with the highest priority.
        /// A record whose Uri is null produces only the type tag, adds nothing to the model and
        /// leaves the clipboard untouched.
        /// </summary>
        private string ParseUriRecord(NdefUriRecord record)
        {
            if (record == null) return ErrorNoRecordText;
            var tagContents = new StringBuilder();
            tagContents.AppendFormat(AppResources.ParserTypeBrackets, AppResources.MsgUri);

            if (record.Uri != null)
            {
                AppendTextWithBulletPoint(record.Uri, tagContents);
                // The empty locale is ignored for URIs; the Uri kind alone outranks every text
                // candidate.
                StoreClipboard(record.Uri, String.Empty, ClipboardContents.ClipboardUri);
                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgUri);
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgUri, NfcRecordContents.RecordUri, record.Uri, false);
                    // The record id is only added when the URI is present, since it sits inside
                    // the null check.
                    AddRecordIdToModel(record, NfcMessageTypes.MsgCustom);
                }
            }

            return tagContents.ToString();
        }

        /// <summary>
        /// Shows a text record through TextRecordToString and stores its text and language code in
        /// the model. The tag is a literal "[Text]" rather than the localized type format used by
        /// the other parse methods.
        /// </summary>
        private string ParseTextRecord(NdefTextRecord record)
        {
            if (record == null) return ErrorNoRecordText;
            var tagContents = new StringBuilder();
            tagContents.Append("[Text]");
            tagContents.Append(TextRecordToString(record));

            if (RecordModel != null)
            {
                RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgText);
                RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgText, NfcRecordContents.RecordText, record.Text, false);
                RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgText, NfcRecordContents.RecordTextLanguage, record.LanguageCode, false);
                AddRecordIdToModel(record, NfcMessageTypes.MsgCustom);
            }

            return tagContents.ToString();
        }

        /// <summary>
        /// Formats text, locale and encoding lines for one text record and offers the text to the
        /// clipboard. It is shared by ParseTextRecord and by the smart poster titles, so poster
        /// titles compete for the clipboard just like standalone text records.
        /// </summary>
        private string TextRecordToString(NdefTextRecord record)
        {
            if (record == null) return ErrorNoRecordText;
            var tagContents = new StringBuilder();

            if (record.Text != null)
            {
                // Text is the top-level line; locale and encoding are nested one level below it.
                AppendTextWithBulletPoint(string.Format("Text: {0}", record.Text), tagContents);
            }

            if (record.LanguageCode != null)
            {
                AppendTextWithBulletPoint(string.Format("Locale: {0}", record.LanguageCode), tagContents, 1);
            }

            // Only Utf8 prints "UTF-8"; every other encoding value is reported as UTF-16.
            string textEncoding = record.TextEncoding == NdefTextRecord.TextEncodingType.Utf8 ? "UTF-8" : "UTF-16";
            AppendTextWithBulletPoint(string.Format("Encoding: {0}", textEncoding), tagContents, 1);
            // Called even when Text is null, so a null text can replace a lower-ranked clipboard
            // candidate.
            StoreClipboard(record.Text, record.LanguageCode, ClipboardContents.ClipboardText);

            return tagContents.ToString();
        }

        /// <summary>
        /// Formats the smart poster parts that sit beside the URI: titles, recommended action, size
        /// and MIME type, each only when present. It is shared by real smart posters and by SMS,
        /// mailto and tel records stored as smart posters, and msgType decides which model section
        /// the items go to.
        /// </summary>
        private string ParseSpOptionalData(NdefSpRecord record, NfcMessageTypes msgType)
        {
            var tagContents = new StringBuilder();
            // The title count is always printed, even when it is zero.
            AppendTextWithBulletPoint(string.Format("Title Count: {0}", record.TitleCount()), tagContents);

            // titles
            if (record.TitleCount() > 0)
            {
                // Each title is a text record, rendered with TextRecordToString and added as a
                // text plus language pair; the text item is passed true and the language false.
                foreach (NdefTextRecord textRecord in record.Titles)
                {
                    tagContents.Append(TextRecordToString(textRecord));
                    if (RecordModel != null)
                    {
                        RecordModel.SimpleAddRecordItem(msgType, NfcRecordContents.RecordText, textRecord.Text, true);
                        RecordModel.SimpleAddRecordItem(msgType, NfcRecordContents.RecordTextLanguage, textRecord.LanguageCode, false);
                    }
                }
            }

            // recommended action
            if (record.ActionInUse())
            {
                // Stays "Unknown" for any action value not listed in the switch; the model still
                // receives the raw integer.
                string actStr = "Unknown";
                switch (record.NfcAction)
                {
                    case NdefSpActRecord.NfcActionType.DoAction:
                        actStr = "Do Action";
                        break;
                    case NdefSpActRecord.NfcActionType.SaveForLaterUse:
                        actStr = "Save for later";
                        break;
                    case NdefSpActRecord.NfcActionType.OpenForEditing:
                        actStr = "Open for editing";
                        break;
                    case NdefSpActRecord.NfcActionType.Rfu:
                        actStr = "RFU";
                        break;
                }
                AppendTextWithBulletPoint(string.Format("Action: {0}", actStr), tagContents);
                if (RecordModel != null)
                {
                    // The action is stored as its integer value in invariant culture rather than
                    // as the display text.
                    RecordModel.SimpleAddRecordItem(msgType, NfcRecordContents.RecordSpAction, ((int)record.NfcAction).ToString(CultureInfo.InvariantCulture), true);
                }
            }

            // size
            if (record.SizeInUse())
            {
                AppendTextWithBulletPoint(string.Format("Size: {0}", record.NfcSize), tagContents);

                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordItem(msgType, NfcRecordContents.RecordSpSize, record.NfcSize.ToString(CultureInfo.InvariantCulture), true);
                }
            }

            // MIME type
            if (record.MimeTypeInUse() && !String.IsNullOrEmpty(record.NfcMimeType))
            {
                AppendTextWithBulletPoint(string.Format("Type: {0}", record.NfcMimeType), tagContents);

                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordItem(msgType, NfcRecordContents.RecordSpType, record.NfcMimeType, true);
                }
            }
        return tagContents.ToString();
        }

        /// <summary>
        /// Shows a smart poster record: the type tag, its URI and then the optional data from
        /// ParseSpOptionalData. Unlike the URI parser, the model header is added even when the URI
        /// is missing.
        /// </summary>
        private string ParseSpRecord(NdefSpRecord record)
        {
            if (record == null) return ErrorNoRecordText;
            var tagContents = new StringBuilder();
            tagContents.AppendFormat(AppResources.ParserTypeBrackets, AppResources.MsgSmartPoster);

            if (RecordModel != null)
            {
                RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgSmartPoster);
            }

            if (record.Uri != null)
            {
                AppendTextWithBulletPoint(string.Format("Uri: {0}", record.Uri), tagContents);
                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgSmartPoster, NfcRecordContents.RecordUri, record.Uri, false);
                }
            }

            // The optional data is appended after the URI line so the titles follow the link in
            // the report.
            tagContents.Append(ParseSpOptionalData(record, NfcMessageTypes.MsgSmartPoster));
            AddRecordIdToModel(record, NfcMessageTypes.MsgCustom);

            return tagContents.ToString();
        }

        /// <summary>
        /// Shows a launch app record: its arguments, each platform and app id pair, and any system
        /// or settings app recognised from a Windows Phone app id. In the model, Windows Phone and
        /// Windows ids go to dedicated fields, and any other platform is stored as a platform and
        /// id pair.
        /// </summary>
        private string ParseLaunchAppRecord(NdefLaunchAppRecord record)
        {
            if (record == null) return ErrorNoRecordText;
            var tagContents = new StringBuilder();
            tagContents.AppendFormat(AppResources.ParserTypeBrackets, AppResources.ParserLaunchApp);

            if (RecordModel != null)
            {
                RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgLaunchApp);
            }

            // Empty arguments are neither printed nor stored.
            if (!string.IsNullOrEmpty(record.Arguments))
            {
                AppendTextWithBulletPoint(string.Format("Arguments: '{0}'", record.Arguments), tagContents);

                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgLaunchApp, NfcRecordContents.RecordLaunchAppArguments, record.Arguments, false);
                }
            }

            if (record.PlatformIds != null)
            {
                // Each pair is a platform name and the app id for that platform; either side may
                // be null and is then skipped in the text.
                foreach (var keyValuePair in record.PlatformIds)
                {
                    if(keyValuePair.Key != null)
                    {
                        AppendTextWithBulletPoint(string.Format("Platform: {0}", keyValuePair.Key), tagContents);
                    }
                    if (keyValuePair.Value != null)
                    {
                        AppendTextWithBulletPoint(string.Format("App ID: {0}", keyValuePair.Value), tagContents);
                    }

                    // Both values are reset for every pair, so a recognition result belongs to one
                    // platform entry only.
                    bool hasRecognizedWpApp = false;
                    string recognizedAppName = string.Empty;
                    if (RecordModel != null && keyValuePair.Key != null && keyValuePair.Value != null)
                    {
                        // The platform name match is exact and case sensitive, so "windowsphone"
                        // falls through to the custom platform branch.
                        if (keyValuePair.Key.Equals("WindowsPhone"))
                        {
                            RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgLaunchApp, NfcRecordContents.RecordLaunchAppWindowsPhone, keyValuePair.Value, true);
                            // A Windows Phone id counts as recognized here even when no known app
                            // matches below, so the search button item is added with an empty app
                            // name.
                            hasRecognizedWpApp = true;
                        }
                        else if (keyValuePair.Key.Equals("Windows"))
                        {
                            RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgLaunchApp, NfcRecordContents.RecordLaunchAppWindows, keyValuePair.Value, true);
                        }
                        else
                        {
                            // store custom records if not Windows/WP - can't be handled later
                            RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgLaunchApp, NfcRecordContents.RecordLaunchAppPlatform, keyValuePair.Key, true);
                            RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgLaunchApp, NfcRecordContents.RecordLaunchAppId, keyValuePair.Value, false);
                        }
                    }

                    if (keyValuePair.Key != null && keyValuePair.Value != null && keyValuePair.Key.Equals("WindowsPhone"))
                    {
                        // The pair is copied into a local so the lambdas below capture a stable
                        // value.
                        var tuple = keyValuePair;
                        // An app is recognised when its id value appears anywhere inside the
                        // record's app id. Only the first system app match is used, then the first
                        // settings app match; when both match, two lines are shown and the
                        // settings app name is the one stored.
                        foreach (var systemApp in NfcDefinitions.NfcSystemApps.Where(systemApp => tuple.Value.Contains(systemApp.Value)))
                        {
                            AppendTextWithBulletPoint(string.Format("Recognized App: {0}", systemApp.Key), tagContents);
                            recognizedAppName = systemApp.Key;
                            hasRecognizedWpApp = true;
                            break;
                        }
                        foreach (var settingsApp in NfcDefinitions.NfcSettingApps.Where(settingsApp => tuple.Value.Contains(settingsApp.Value)))
                        {
                            AppendTextWithBulletPoint(string.Format("Recognized App: {0}", settingsApp.Key), tagContents);
                            recognizedAppName = settingsApp.Key;
                            hasRecognizedWpApp = true;
                            break;
                        }
                    }
                    if (hasRecognizedWpApp && RecordModel != null)
                    {
                        // Written once per recognised pair, after the platform fields, using the
                        // last recognized name.
                        RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgLaunchApp, NfcRecordContents.RecordLaunchAppSearchButton, recognizedAppName, false);
                    }
                }
            }
            AddRecordIdToModel(record, NfcMessageTypes.MsgCustom);

            return tagContents.ToString();
        }

        /// <summary>
        /// Shows an Android application record by its package name. With an empty package name only
        /// the type tag is returned, and nothing, not even the header, goes to the model.
        /// </summary>
        private string ParseAndroidAppRecord(NdefAndroidAppRecord record)
        {
            if (record == null) return ErrorNoRecordText;
            var tagContents = new StringBuilder();
            tagContents.AppendFormat(AppResources.ParserTypeBrackets, AppResources.MsgAndroidAppRecord);

            if (!String.IsNullOrEmpty(record.PackageName))
            {
                AppendTextWithBulletPoint(string.Format("Package name: {0}", record.PackageName), tagContents);
                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgAndroidAppRecord);
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgAndroidAppRecord, NfcRecordContents.RecordAndroidPackageName, record.PackageName, false);
                    AddRecordIdToModel(record, NfcMessageTypes.MsgCustom);
                }
            }

            return tagContents.ToString();
        }

        /// <summary>
        /// Shows an SMS record. It converts the smart URI record to NdefSmsRecord to read number
        /// and body, then prints the raw URI and, when the record is a smart poster, the poster's
        /// optional data. The number goes to the model's telephone field, the same field used by
        /// the tel parser.
        /// </summary>
        private string ParseSmsRecord(NdefSmartUriRecord record)
        {
            if (record == null) return ErrorNoRecordText;
            // Number and body come from the converted record, while the raw URI and the type check
            // below read the unconverted smart URI record.
            var r = new NdefSmsRecord(record);
            var tagContents = new StringBuilder();
            tagContents.AppendFormat(AppResources.ParserTypeBrackets, AppResources.MsgSms);

            if (RecordModel != null)
            {
                RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgSms);
            }

            if (!String.IsNullOrEmpty(r.SmsNumber))
            {
                AppendTextWithBulletPoint(String.Format("Number: {0}", r.SmsNumber), tagContents);
                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgSms, NfcRecordContents.RecordTelephone, r.SmsNumber, false);
                }
            }

            if(!String.IsNullOrEmpty(r.SmsBody))
            {
                AppendTextWithBulletPoint(String.Format("Body: {0}", r.SmsBody), tagContents);
                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgSms, NfcRecordContents.RecordSmsBody, r.SmsBody, false);
                }
            }

            if(!String.IsNullOrEmpty(record.Uri))
            {
                AppendTextWithBulletPoint(String.Format("Raw URI: {0}", record.Uri), tagContents);
            }

            // Byte-for-byte comparison with the smart poster type; a plain URI record skips the
            // optional smart poster data.
            if (record.Type.SequenceEqual(NdefSpRecord.SmartPosterType))
            {
                tagContents.Append(ParseSpOptionalData(record, NfcMessageTypes.MsgSms));
            }
            AddRecordIdToModel(record, NfcMessageTypes.MsgCustom);

            return tagContents.ToString();
        }

        /// <summary>
        /// Shows a mailto record: address, subject and body from the converted NdefMailtoRecord,
        /// then the raw URI and smart poster data when present. Each part is printed and stored
        /// only when non-empty.
        /// </summary>
        private string ParseMailtoRecord(NdefSmartUriRecord record)
        {
            if (record == null) return ErrorNoRecordText;
            var r = new NdefMailtoRecord(record);
            var tagContents = new StringBuilder();
            tagContents.AppendFormat(AppResources.ParserTypeBrackets, AppResources.MsgMailto);

            if (RecordModel != null)
            {
                RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgMailto);
            }

            if (!String.IsNullOrEmpty(r.Address))
            {
                AppendTextWithBulletPoint(String.Format("Email address: {0}", r.Address), tagContents);
                if (RecordModel != null)
                {
                    // The address is passed false and subject and body true.
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgMailto, NfcRecordContents.RecordMailtoAddress, r.Address, false);
                }
            }

            if(!String.IsNullOrEmpty(r.Subject))
            {
                AppendTextWithBulletPoint(String.Format("Subject: {0}", r.Subject), tagContents);
                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgMailto, NfcRecordContents.RecordMailtoSubject, r.Subject, true);
                }
            }

            if (!String.IsNullOrEmpty(r.Body))
            {
                AppendTextWithBulletPoint(String.Format("Body: {0}", r.Body), tagContents);
                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgMailto, NfcRecordContents.RecordMailtoBody, r.Body, true);
                }
            }

            if(!String.IsNullOrEmpty(record.Uri))
            {
                AppendTextWithBulletPoint(String.Format("Raw URI: {0}", record.Uri), tagContents);
            }

            if (record.Type.SequenceEqual(NdefSpRecord.SmartPosterType))
            {
                tagContents.Append(ParseSpOptionalData(record, NfcMessageTypes.MsgMailto));
            }
            AddRecordIdToModel(record, NfcMessageTypes.MsgCustom);

            return tagContents.ToString();
        }

        /// <summary>
        /// Shows a tel record: the number from the converted NdefTelRecord, the raw URI and, for
        /// smart posters, the optional poster data.
        /// </summary>
        private string ParseTelRecord(NdefSmartUriRecord record)
        {
            if (record == null) return ErrorNoRecordText;
            var r = new NdefTelRecord(record);
            var tagContents = new StringBuilder();
            tagContents.AppendFormat(AppResources.ParserTypeBrackets, AppResources.MsgTel);
            if (RecordModel != null)
            {
                RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgTel);
            }
            if (!String.IsNullOrEmpty(r.TelNumber))
            {
                AppendTextWithBulletPoint(String.Format("Number: {0}", r.TelNumber), tagContents);
                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgTel, NfcRecordContents.RecordTelephone, r.TelNumber, false);
                }
            }

            if (!String.IsNullOrEmpty(record.Uri))
            {
                AppendTextWithBulletPoint(String.Format("Raw URI: {0}", record.Uri), tagContents);
            }

            if(record.Type.SequenceEqual(NdefSpRecord.SmartPosterType))
            {
                tagContents.Append(ParseSpOptionalData(record, NfcMessageTypes.MsgTel));
            }
            AddRecordIdToModel(record, NfcMessageTypes.MsgCustom);

            return tagContents.ToString();
        }

        /// <summary>
        /// Shows a Windows settings URI. The app value parsed from the URI is turned back into a
        /// display name by a reverse lookup in WindowsSettingsRecordTypes. An app value missing
        /// from that table prints no settings line and stores nothing, but the raw URI is still
        /// shown.
        /// </summary>
        private string ParseWindowsSettingsRecord(NdefUriRecord record)
        {
            if (record == null) return ErrorNoRecordText;
            var convRecord = new NdefWindowsSettingsRecord(record);
            var tagContents = new StringBuilder();
            tagContents.AppendFormat(AppResources.ParserTypeBrackets, AppResources.MsgWindowsSettings);
            if (RecordModel != null)
            {
                RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgWindowsSettings);
            }
            string settingsApp = null;
            if (NfcRecordDefaultsConversion.WindowsSettingsRecordTypes.ContainsValue(convRecord.SettingsApp))
            {
                // Reverse lookup by value; if several names share the value, the first one in the
                // table's enumeration order is used.
                settingsApp = NfcRecordDefaultsConversion.WindowsSettingsRecordTypes.FirstOrDefault(x => x.Value == convRecord.SettingsApp).Key;
            }
            if (settingsApp != null)
            {
                AppendTextWithBulletPoint(String.Format("Settings app: {0}", settingsApp), tagContents);
                if (RecordModel != null)
                {
                    // The model stores the enum's integer value, not the display name.
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgWindowsSettings, NfcRecordContents.RecordWindowsSettingsApp, ((int) convRecord.SettingsApp).ToString(CultureInfo.InvariantCulture), false);
                }
            }

            if (!String.IsNullOrEmpty(record.Uri))
            {
                AppendTextWithBulletPoint(String.Format("Raw URI: {0}", record.Uri), tagContents);
            }
            AddRecordIdToModel(record, NfcMessageTypes.MsgCustom);

            return tagContents.ToString();
        }

        /// <summary>
        /// Shows a Windows Phone settings URI in the same way as the Windows settings parser, using
        /// the WpSettingsRecordTypes table.
        /// </summary>
        private string ParseWpSettingsRecord(NdefUriRecord record)
        {
            if (record == null) return ErrorNoRecordText;
            var convRecord = new NdefWpSettingsRecord(record);
            var tagContents = new StringBuilder();
            tagContents.AppendFormat(AppResources.ParserTypeBrackets, AppResources.MsgWpSettings);

            if (RecordModel != null)
            {
                RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgWpSettings);
            }
            string settingsApp = null;
            if (NfcRecordDefaultsConversion.WpSettingsRecordTypes.ContainsValue(convRecord.SettingsApp))
            {
                settingsApp = NfcRecordDefaultsConversion.WpSettingsRecordTypes.FirstOrDefault(x => x.Value == convRecord.SettingsApp).Key;
            }
            if (settingsApp != null)
            {
                AppendTextWithBulletPoint(String.Format("Settings app: {0}", settingsApp), tagContents);
                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgWpSettings, NfcRecordContents.RecordWpSettingsApp, ((int)convRecord.SettingsApp).ToString(CultureInfo.InvariantCulture), false);
                }
            }

            if (!String.IsNullOrEmpty(record.Uri))
            {
                AppendTextWithBulletPoint(String.Format("Raw URI: {0}", record.Uri), tagContents);
            }
            AddRecordIdToModel(record, NfcMessageTypes.MsgCustom);

            return tagContents.ToString();
        }

        /// <summary>
        /// Shows a Spotify URI: its type as text, the id and the raw URI. The model always receives
        /// both the type, as an integer, and the id, even when the id is empty or null.
        /// </summary>
        private string ParseSpotifyRecord(NdefUriRecord record)
        {
            if (record == null) return ErrorNoRecordText;
            var convRecord = new NdefSpotifyRecord(record);
            var tagContents = new StringBuilder();
            tagContents.AppendFormat(AppResources.ParserTypeBrackets, AppResources.MsgSpotify);

            if (RecordModel != null)
            {
                // The header is added with the false flag, unlike the other record types here.
                RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgSpotify, false);
            }

            AppendTextWithBulletPoint(String.Format("Spotify Type: {0}", convRecord.SpotifyTypeAsString), tagContents);

            if (!String.IsNullOrEmpty(convRecord.SpotifyId))
            {
                AppendTextWithBulletPoint(String.Format("Spotify ID: {0}", convRecord.SpotifyId), tagContents);
            }

            if (!String.IsNullOrEmpty(record.Uri))
            {
                AppendTextWithBulletPoint(String.Format("Raw URI: {0}", record.Uri), tagContents);
            }
            if (RecordModel != null)
            {
                RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgSpotify, NfcRecordContents.RecordSpotifySearchType, ((int)convRecord.SpotifyType).ToString(CultureInfo.InvariantCulture), false);
                RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgSpotify, NfcRecordContents.RecordSpotifyId, convRecord.SpotifyId, false);
            }
            AddRecordIdToModel(record, NfcMessageTypes.MsgCustom);

            return tagContents.ToString();
        }

        /// <summary>
        /// Shows a Bluetooth secure simple pairing record: device address, local name, class of
        /// device, service classes and the pairing hash and randomizer. The list-valued parts are
        /// also stored in the model as collections of selectable items, each pairing the enum value
        /// with its display name.
        /// </summary>
        private string ParseBtSecureSimplePairingRecord(NdefBtSecureSimplePairingRecord record)
        {
            if (record == null) return ErrorNoRecordText;
            var tagContents = new StringBuilder();
            tagContents.AppendFormat(AppResources.ParserTypeBrackets, AppResources.MsgBtSecureSimplePairing);

            if (RecordModel != null)
            {
                RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgBtSecureSimplePairing);
            }

            if (!String.IsNullOrEmpty(record.BtDeviceAddressString))
            {
                AppendTextWithBulletPoint(String.Format("Device address: {0}", record.BtDeviceAddressString), tagContents);
                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgBtSecureSimplePairing, NfcRecordContents.RecordBtDeviceAddress, record.BtDeviceAddressString, false);
                }
            }

            if (!String.IsNullOrEmpty(record.CompleteLocalName))
            {
                AppendTextWithBulletPoint(String.Format("Complete local name: {0}", record.CompleteLocalName), tagContents);
                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgBtSecureSimplePairing, NfcRecordContents.RecordBtCompleteLocalName, record.CompleteLocalName, true);
                }
            }

            // The class of device block runs only when that part was present in the record.
            if (record.ClassOfDevice != null)
            {
                AppendTextWithBulletPoint("Class of device:", tagContents);
                // A format without a name in FormatNames is not printed, but the rest of the block
                // still runs.
                if (NdefBtSecureSimplePairingTools.FormatNames.ContainsKey(record.ClassOfDevice.ClassOfDeviceFormat))
                {
                    AppendTextWithBulletPoint(String.Format("Format: {0}", NdefBtSecureSimplePairingTools.FormatNames[record.ClassOfDevice.ClassOfDeviceFormat]), tagContents, 1);
                }
                AppendTextWithBulletPoint("Major Service Class(es):", tagContents, 1);
                
                // The raw major service class value is read as a flags enum, and every defined
                // flag that is set gets its own line. Example: a value with two flags set lists
                // both names at level 2.
                NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorServiceClassTypes serviceClassesList =
                    (NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorServiceClassTypes) record.ClassOfDevice.MajorServiceClass;
                foreach (NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorServiceClassTypes serviceClass in
                    Enum.GetValues(typeof (NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorServiceClassTypes)))
                {
                    if(serviceClassesList.HasFlag(serviceClass))
                    {
                        // Every set flag needs an entry in MajorServiceClassNames, since the
                        // dictionary is indexed directly.
                        AppendTextWithBulletPoint(String.Format(NdefBtSecureSimplePairingTools.MajorServiceClassNames[serviceClass]), tagContents, 2);
                    }
                }
                if (RecordModel != null)
                {
                    // The model uses the library's own list of set service classes rather than the
                    // flag loop above, and stores it as one selectable collection.
                    var serviceClassList = record.ClassOfDevice.MajorServiceClassesAsList();
                    ObservableCollection<NfcRecordItemSelectModel> serviceClassSelect = new ObservableCollection<NfcRecordItemSelectModel>();

                    foreach (var serviceClassType in serviceClassList)
                    {
                        serviceClassSelect.Add(new NfcRecordItemSelectModel
                        {
                            DataValue = serviceClassType,
                            Description = NdefBtSecureSimplePairingTools.MajorServiceClassNames[serviceClassType]
                        });
                    }

                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgBtSecureSimplePairing, 
                                                    NfcRecordContents.RecordBtMajorServiceClass,
                                                    serviceClassSelect, true);
                }

                if (NdefBtSecureSimplePairingTools.MajorDeviceClassNames.ContainsKey((NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes)record.ClassOfDevice.MajorDeviceClass))
                {
                    AppendTextWithBulletPoint(String.Format("Major Device Class: {0}", NdefBtSecureSimplePairingTools.MajorDeviceClassNames[(NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes)record.ClassOfDevice.MajorDeviceClass]), tagContents, 1);
                    if (RecordModel != null)
                    {
                        // Stored as the raw byte of the major device class, and only when that
                        // class has a name.
                        RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgBtSecureSimplePairing, 
                                                    NfcRecordContents.RecordBtMajorDeviceClass,
                                                    (byte)record.ClassOfDevice.MajorDeviceClass, false);
                    }
                }
                // Number of minor device class groups defined for this major class; the loop below
                // renders one group per number, starting at 1.
                int numDevClasses = NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtClassOfDevice.NumDeviceClassesForMajorClass((NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes)record.ClassOfDevice.MajorDeviceClass);

                // populate dev classes
                AppendTextWithBulletPoint("Minor Device Class(es):", tagContents, 1);
                // The "Minor Device Class(es):" heading is printed even when the count is zero and
                // no groups follow.
                for (int devClassNum = 1; devClassNum <= numDevClasses; devClassNum++)
                {
                    foreach (NdefBtSecureSimplePairingRecord.BtClassOfDevice.MinorDeviceClassList minorList1 in record.ClassOfDevice.MinorDeviceClassAsEnum(devClassNum))
                    {
                        AppendTextWithBulletPoint(String.Format(NdefBtSecureSimplePairingTools.MinorDeviceClassNames[minorList1]), tagContents, 2);
                    }
                    if (RecordModel != null)
                    {
                        var devClassList = record.ClassOfDevice.MinorDeviceClassAsType(devClassNum);
                        ObservableCollection<NfcRecordItemSelectModel> devClassSelect = new ObservableCollection<NfcRecordItemSelectModel>();

                        foreach (var devClass in devClassList)
                        {
                            devClassSelect.Add(new NfcRecordItemSelectModel
                                                   {
                                                       DataValue = devClass,
                                                       Description = NdefBtSecureSimplePairingTools.MinorDeviceClassNames[devClass.MinorList]
                                                   });
                        }

                        // Group 1 goes to the first minor class field and every later group number
                        // to the second, so at most two model fields are used.
                        RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgBtSecureSimplePairing,
                                                        (devClassNum == 1 ? NfcRecordContents.RecordBtMinorDeviceClass1 : NfcRecordContents.RecordBtMinorDeviceClass2),
                                                        devClassSelect, false);
                    }
                }
               
            }

            // Service classes are a separate optional part, listed at level 1 and stored as one
            // selectable collection.
            if (record.ServiceClasses != null)
            {
                AppendTextWithBulletPoint("Service Class(es): ", tagContents);
                List<NdefBtSecureSimplePairingRecord.BtServiceClasses.ServiceClassTypes> serviceClassesList = record.ServiceClasses.ServiceClassesAsTypes;
                foreach (NdefBtSecureSimplePairingRecord.BtServiceClasses.ServiceClassTypes serviceClass in serviceClassesList)
                {
                    AppendTextWithBulletPoint(String.Format(NdefBtSecureSimplePairingTools.ServiceClassNames[serviceClass]), tagContents, 1);
                }
                if (RecordModel != null)
                {
                    ObservableCollection<NfcRecordItemSelectModel> serviceClassSelect = new ObservableCollection<NfcRecordItemSelectModel>();

                    foreach (NdefBtSecureSimplePairingRecord.BtServiceClasses.ServiceClassTypes serviceClass in serviceClassesList)
                    {
                        serviceClassSelect.Add(new NfcRecordItemSelectModel
                        {
                            DataValue = serviceClass,
                            Description = NdefBtSecureSimplePairingTools.ServiceClassNames[serviceClass]
                        });
                    }

                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgBtSecureSimplePairing, NfcRecordContents.RecordBtServiceClasses, serviceClassSelect, true);
                }
            }

            if (record.SimplePairingHashC != null)
            {
                // Hash and randomizer are shown and stored as space-separated hex bytes.
                string spHashC = ConvertByteArrayToString(record.SimplePairingHashC);
                AppendTextWithBulletPoint(String.Format("Simple Pairing Hash C: {0}", spHashC), tagContents);
                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgBtSecureSimplePairing, NfcRecordContents.RecordBtSimplePairingHashC, spHashC, true);
                }
            }
            if (record.SimplePairingRandomizerR != null)
            {
                string spRandomizerR = ConvertByteArrayToString(record.SimplePairingRandomizerR);
                AppendTextWithBulletPoint(String.Format("Simple Pairing Randomizer R: {0}", spRandomizerR), tagContents);
                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgBtSecureSimplePairing, NfcRecordContents.RecordBtSimplePairingRandomizerR, spRandomizerR, true);
                }
            }
            AddRecordIdToModel(record, NfcMessageTypes.MsgCustom);

            return tagContents.ToString();
        }

        /// <summary>
        /// Shows a handover select record: its version, each alternative carrier with power state
        /// and data references, and an optional error record. In the model, version fields belong
        /// to the handover select section, carriers to the alternative carrier section and the
        /// error to its own section.
        /// </summary>
        private string ParseHandoverSelectRecord(NdefHandoverSelectRecord record)
        {
            if (record == null) return ErrorNoRecordText;
            var tagContents = new StringBuilder();
            tagContents.AppendFormat(AppResources.ParserTypeBrackets, AppResources.MsgHandoverSelect);

            if (RecordModel != null)
            {
                RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgHandoverSelect);
            }

            if (record.HandoverVersion != null)
            {
                // Example: a major version of 1 and minor of 2 prints "Handover version: 1.2".
                AppendTextWithBulletPoint(String.Format("Handover version: {0}.{1}",
                                                        record.HandoverVersion.Major,
                                                        record.HandoverVersion.Minor),
                                          tagContents);
                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgHandoverSelect, 
                                                    NfcRecordContents.RecordHandoverSelectMajorVersion,
                                                    record.HandoverVersion.Major.ToString(CultureInfo.InvariantCulture), false);
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgHandoverSelect,
                                                    NfcRecordContents.RecordHandoverSelectMinorVersion,
                                                    record.HandoverVersion.Minor.ToString(CultureInfo.InvariantCulture), false);
                }
            }

            if (record.HandoverAlternativeCarrierRecords != null)
            {
                // The alternative carrier header is added once, before the loop, and also when the
                // carrier list is empty.
                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgHandoverAlternativeCarrier);
                }
                foreach (NdefHandoverAlternativeCarrierRecord handoverAltCarrierRecord in record.HandoverAlternativeCarrierRecords)
                {
                    AppendTextWithBulletPoint("Alternative Carrier", tagContents);
                    // The power state is looked up directly in CarrierPowerStateNames, so every
                    // state value needs an entry there.
                    AppendTextWithBulletPoint(String.Format("Power state: {0}", NdefHandoverTools.CarrierPowerStateNames[(handoverAltCarrierRecord.CarrierPowerState)]), tagContents, 1);
                    if (RecordModel != null)
                    {
                        RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgHandoverAlternativeCarrier, NfcRecordContents.RecordHandoverAlternativeCarrierPowerState, handoverAltCarrierRecord.CarrierPowerState, false);
                    }
                    if (handoverAltCarrierRecord.CarrierDataReference != null)
                    {
                        AppendTextWithBulletPoint(String.Format("Carrier data reference: {0}", handoverAltCarrierRecord.CarrierDataReferenceAsString), tagContents, 1);
                        if (RecordModel != null)
                        {
                            RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgHandoverAlternativeCarrier, NfcRecordContents.RecordHandoverAlternativeCarrierDataReference, handoverAltCarrierRecord.CarrierDataReferenceAsString, false);
                        }
                    }
                    if (handoverAltCarrierRecord.AuxiliaryDataReferenceList != null)
                    {
                        AppendTextWithBulletPoint(String.Format("Auxiliary data references: {0}", handoverAltCarrierRecord.AuxiliaryDataReferenceList.Count), tagContents, 1);
                        // Each auxiliary reference is raw bytes decoded as UTF-8 for both the
                        // report and the model.
                        foreach (byte[] auxiliaryDataRefByte in handoverAltCarrierRecord.AuxiliaryDataReferenceList)
                        {
                            string auxiliaryDataReference = Encoding.UTF8.GetString(auxiliaryDataRefByte,
                                                                                    0,
                                                                                    auxiliaryDataRefByte.Length);
                            AppendTextWithBulletPoint(string.Format("Auxiliary data reference: {0}", auxiliaryDataReference), tagContents, 2);
                            if (RecordModel != null)
                            {
                                RecordModel.SimpleAddRecordItem(
                                    NfcMessageTypes.MsgHandoverAlternativeCarrier,
                                    NfcRecordContents.RecordHandoverAlternativeCarrierAuxiliaryDataReference,
                                    auxiliaryDataReference, true);
                            }
                        }
                    }
                }
            }

            if (record.HandoverErrorRecord != null)
            {
                AppendTextWithBulletPoint("Handover Error", tagContents);
                // The reason name is indexed directly from ErrorReasonNames, while the error data
                // is shown as a number.
                AppendTextWithBulletPoint(String.Format("Reason: {0}", NdefHandoverTools.ErrorReasonNames[(record.HandoverErrorRecord.ErrorReasonAsType)]), tagContents, 1);
                AppendTextWithBulletPoint(String.Format("Data: {0}", record.HandoverErrorRecord.ErrorDataAsNumber), tagContents, 1);
                if (RecordModel != null)
                {
                    RecordModel.SimpleAddRecordHeaderItem(NfcMessageTypes.MsgHandoverError);
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgHandoverError, NfcRecordContents.RecordHandoverErrorReason, record.HandoverErrorRecord.ErrorReasonAsType, false);
                    RecordModel.SimpleAddRecordItem(NfcMessageTypes.MsgHandoverError, NfcRecordContents.RecordHandoverErrorData, record.HandoverErrorRecord.ErrorDataAsNumber, false);
                }
            }
            // This is the one parse method that files the record id under its own message type
            // instead of MsgCustom.
            AddRecordIdToModel(record, NfcMessageTypes.MsgHandoverSelect);

            return tagContents.ToString();
        }

        /// <summary>
        /// Appends one bullet line: by default a "\n" and then the level's prefix, so each call
        /// starts a new line below whatever came before. Level must be 0, 1 or 2, matching the
        /// three prefixes. With newLine false the prefix continues the current line.
        /// </summary>
        private void AppendTextWithBulletPoint(string textToAdd, StringBuilder sb, int level = 0, bool newLine = true)
        {
            if(newLine)
            {
                // A bare "\n" is used rather than Environment.NewLine, so bullet lines break
                // differently from the AppendLine calls in ParseNdefMessage.
                sb.Append("\n" + LineBulletPoints[level]);
            }
            else
            {
                sb.Append(LineBulletPoints[level]);
            }
            sb.Append(textToAdd);
        }

        /// <summary>
        /// Formats bytes as two-digit uppercase hex separated by spaces; BitConverter joins them
        /// with dashes, which are then replaced. Example: 0x01, 0xAB becomes "01 AB". An empty
        /// array gives an empty string; callers check for null before calling.
        /// </summary>
        private string ConvertByteArrayToString(byte[] sourceArray)
        {
            return BitConverter.ToString(sourceArray).Replace("-", " ");
        }
        
        /// <summary>
        /// Maps the record's type name format to a short English description for the report. Values
        /// outside the named cases fall to the default "Unknown", which differs from the text for
        /// the named Unknown case.
        /// </summary>
        private static string ConvertTypeNameFormatToString(NdefRecord.TypeNameFormatType tnf)
        {
            string tnfString;
            switch (tnf)
            {
                case NdefRecord.TypeNameFormatType.Empty:
                    tnfString = "Empty NDEF record (does not contain a payload)";
                    break;
                case NdefRecord.TypeNameFormatType.NfcRtd:
                    tnfString = "NFC RTD Specification";
                    break;
                case NdefRecord.TypeNameFormatType.Mime:
                    tnfString = "RFC 2046 (Mime)";
                    break;
                case NdefRecord.TypeNameFormatType.Uri:
                    tnfString = "RFC 3986 (Url)";
                    break;
                case NdefRecord.TypeNameFormatType.ExtRtd:
                    tnfString = "External type name";
                    break;
                case NdefRecord.TypeNameFormatType.Unknown:
                    tnfString = "\"Unknown\" record type";
                    break;
                case NdefRecord.TypeNameFormatType.Unchanged:
                    tnfString = "Unchanged (partial record)";
                    break;
                case NdefRecord.TypeNameFormatType.Reserved:
                    tnfString = "Reserved";
                    break;
                default:
                    tnfString = "Unknown";
                    break;
            }
            return tnfString;
        }
    }
}
