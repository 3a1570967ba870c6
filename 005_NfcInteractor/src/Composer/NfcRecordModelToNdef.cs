using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Phone.PersonalInformation;
using NdefExtensions;
using NdefLibrary.Ndef;
using NfcInteractor.Contacts;
using NfcInteractor.Nfc;
using NfcInteractor.Resources;

namespace NfcInteractor.Composer
{
    /// <summary>
    /// Converts prepared tag content from a list of UX specific elements to an NDEF message.
    /// </summary>
    public static class NfcRecordModelToNdef
    {
        /// <summary>
        /// Converts a list of NfcRecordItem (UX view model) elements to an NDEF message.
        /// </summary>
        /// <param name="recordItems">View model element list (represents the list of NDEF records to be written).</param>
        /// <returns></returns>
        public static async Task<RecordModelToNdefConversionResult> ConvertToNdefMessage(ICollection<NfcRecordItem> recordItems)
        {
            NdefMessage ndefMessage = new NdefMessage();
            List<string> messageSummary = new List<string>();

            // Null or empty input returns a result whose message and summary are both unset, not
            // an empty message; callers must check for null before writing.
            if (recordItems == null || recordItems.Count <= 0)
            {
                return new RecordModelToNdefConversionResult();
            }

            // The index is advanced by the converters rather than by a foreach, because each
            // converter consumes a variable number of model items: its header plus every content
            // item that belongs to it.
            int curRecordIndex = 0;
            while (curRecordIndex < recordItems.Count)
            {
                // ElementAt walks an ICollection that may not be indexable, so every lookup here
                // and in the converters can cost a linear scan.
                NfcRecordItem curItem = recordItems.ElementAt(curRecordIndex);
                if (curItem == null)
                {
                    throw new ArgumentNullException("Invalid item found in model at position " + curRecordIndex);
                }

                // Items that are not headers at this level do not belong to any message and are
                // skipped one at a time by the increment at the end of the loop.
                if (curItem.RecordContent == NfcRecordContents.RecordHeader)
                {
                    // the curIndex value is only set by "composite" parser calls (e.g. SP) that don't expect headers
                    int endIndex = -1;
                    switch (curItem.MessageType)
                    {
                        case NfcMessageTypes.MsgSmartPoster:
                            ndefMessage.Add(ConvertSpFromModel(curRecordIndex, out endIndex, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgUri:
                            ndefMessage.Add(ConvertUriFromModel(curRecordIndex, out endIndex, true, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgText:
                            ndefMessage.Add(ConvertTextFromModel(curRecordIndex, out endIndex, true, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgSms:
                            ndefMessage.Add(ConvertSmsFromModel(curRecordIndex, out endIndex, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgTel:
                            ndefMessage.Add(ConvertTelFromModel(curRecordIndex, out endIndex, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgBusinessCard:
                            // This converter is async and so cannot take an out parameter; it
                            // reports its stop position through NdefParseResult.EndIndex instead.
                            NdefParseResult vcardResult = await ConvertBusinessCardFromModel(curRecordIndex, recordItems, messageSummary);
                            // A business card result without a record adds nothing to the message,
                            // but its end index is still used to move past its items.
                            if (vcardResult.ParsedRecord != null)
                            {
                                ndefMessage.Add(vcardResult.ParsedRecord);
                            }
                            endIndex = vcardResult.EndIndex;
                            break;
                        case NfcMessageTypes.MsgSocialNetwork:
                            ndefMessage.Add(ConvertSocialFromModel(curRecordIndex, out endIndex, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgGeo:
                            ndefMessage.Add(ConvertGeoFromModel(curRecordIndex, out endIndex, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgCustom:
                            ndefMessage.Add(ConvertCustomFromModel(curRecordIndex, out endIndex, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgLaunchApp:
                            ndefMessage.Add(ConvertLaunchAppFromModel(curRecordIndex, out endIndex, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgLaunchSystemApp:
                            ndefMessage.Add(ConvertLaunchSystemAppFromModel(curRecordIndex, out endIndex, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgWpSettings:
                            ndefMessage.Add(ConvertWpSettingsFromModel(curRecordIndex, out endIndex, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgWindowsSettings:
                            ndefMessage.Add(ConvertWindowsSettingsFromModel(curRecordIndex, out endIndex, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgAndroidAppRecord:
                            ndefMessage.Add(ConvertAndroidAppRecordFromModel(curRecordIndex, out endIndex, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgMailto:
                            ndefMessage.Add(ConvertMailtoFromModel(curRecordIndex, out endIndex, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgNdefImporter:
                            // not supported
                            throw new NdefException(AppResources.ErrorNdefConversionImporterInvalid);
                        case NfcMessageTypes.MsgSpotify:
                            ndefMessage.Add(ConvertSpotifyFromModel(curRecordIndex, out endIndex, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgEmpty:
                            ndefMessage.Add(ConvertEmptyFromModel(curRecordIndex, out endIndex, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgBluetoothWizard:
                            // The wizard can produce a Handover Select record followed by the
                            // pairing record, so the whole sequence is appended, in that order.
                            ndefMessage.AddRange(ConvertBtWizardFromModel(curRecordIndex, out endIndex, recordItems, messageSummary));
                            break;
                        case NfcMessageTypes.MsgBtSecureSimplePairing:
                            ndefMessage.Add(ConvertBtSecureSimplePairingFromModel(curRecordIndex, out endIndex, recordItems,
                                                                                  messageSummary));
                            break;
                        case NfcMessageTypes.MsgHandoverSelect:
                            ndefMessage.Add(ConvertHandoverSelectFromModel(curRecordIndex, out endIndex, recordItems,
                                                                                  messageSummary));
                            break;
                        case NfcMessageTypes.MsgHandoverError:
                            // Handover Error messages are created as children of Handover Select AWR
                            throw new NdefException(AppResources.ErrorHandoverChildRecordOrder);
                        case NfcMessageTypes.MsgHandoverAlternativeCarrier:
                            // Handover Alternative Carrier messages are created as children of Handover Select
                            throw new NdefException(AppResources.ErrorHandoverChildRecordOrder);
                        // Store and image entries produce no record, and endIndex stays at -1, so
                        // the loop steps past just the header.
                        case NfcMessageTypes.MsgStore:
                        case NfcMessageTypes.MsgImage:
                            break;
                        default:
                            // other message types are unsupported for now
                            throw new ArgumentOutOfRangeException();
                    }
                    // Every converter returns the index of the first item it did not consume.
                    // Jumping there and skipping the increment makes the next header be read next.
                    // When nothing was consumed, the increment below is the only thing that keeps
                    // the loop from repeating the same item forever.
                    if (endIndex != curRecordIndex && endIndex != -1)
                    {
                        // overwrite start index
                        curRecordIndex = endIndex;
                        continue;
                    }
                }
                curRecordIndex++;
            }

            // The summary holds one line per record, in the same order the records were added to
            // the message.
            RecordModelToNdefConversionResult conversionResult = new RecordModelToNdefConversionResult {CreatedNdefMessage = ndefMessage, MessageSummary = messageSummary};
            return conversionResult;
        }

        /// <summary>
        /// Checks if the model contains an empty record with the "checked" checkbox.
        /// </summary>
        /// <param name="recordItems"></param>
        /// <returns></returns>
        public static bool ModelContainsEraseTagCheckbox(ICollection<NfcRecordItem> recordItems)
        {
            // check if empty with checkbox is included in model
            foreach (NfcRecordItem curItem in recordItems)
            {
                // Only a checked erase checkbox inside an empty-tag entry counts; an unchecked one
                // makes this return false.
                if (curItem.MessageType == NfcMessageTypes.MsgEmpty &&
                    curItem.RecordContent == NfcRecordContents.RecordEmptyEraseFreeSpace)
                {
                    NfcRecordItemCheckbox checkboxItem = curItem as NfcRecordItemCheckbox;
                    if (checkboxItem != null && checkboxItem.Checked)
                    {
                        // Two items means the empty-tag header plus its checkbox. Erasing the free
                        // space is only allowed when nothing else is written, so any other count
                        // throws instead of returning.
                        if (recordItems.Count != 2)
                        {
                            throw new NfcException(AppResources.ErrorNdefConversionEraseNotOnlyRecord);
                        }
                        // matching empty, return
                        return true;
                    }
                }
            }
            // Also returned for an empty collection.
            return false;
        }

        /// <summary>
        /// Checks if the record at the current position contains a header, and if so, if it's the correct type. If a
        /// header is found, the index is incremented by one (i.e. after the method, the new index points to the first 
        /// content record following the header).
        /// </summary>
        /// <param name="startIndex">The index to start the header check from.</param>
        /// <param name="expectHeader">Whether a header is expected.</param>
        /// <param name="msgType">The message type of the header.</param>
        /// <param name="recordItems">The record item model collection.</param>
        /// <returns>The resulting position within the view model collection.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found.</exception>
        private static int CheckHeader(int startIndex, bool expectHeader, NfcMessageTypes msgType, ICollection<NfcRecordItem> recordItems)
        {
            // Nested calls, for example from a Smart Poster, pass false because the parent already
            // consumed the header, and startIndex then already points at content.
            if (expectHeader)
            {
                // An index past the end makes ElementAt throw ArgumentOutOfRangeException before
                // the type check runs.
                if (recordItems.ElementAt(startIndex).MessageType != msgType ||
                    recordItems.ElementAt(startIndex).RecordContent != NfcRecordContents.RecordHeader)
                {
                    throw new NfcException(string.Format(AppResources.ErrorNdefConversionNoHeaderAtPosition,
                                                         startIndex, recordItems.ElementAt(startIndex).MessageType));
                }
                // After this step the index points at the first content item, which may equal
                // Count if the header was the last item.
                startIndex++;
            }
            return startIndex;
        }


        /// <summary>
        /// Converts a Smart Poster from its view model representation. 
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Smart Poster record, or null if content invalid.</returns>
        public static NdefSpRecord ConvertSpFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgSmartPoster, recordItems);

            NdefSpRecord spRecord = new NdefSpRecord();
            bool endSpRecord = false;
            // Only the first title and the last URI are kept for the summary line; every title
            // still goes into the record.
            string titleText = string.Empty;
            string uriText = string.Empty;

            while (curIndex < recordItems.Count)
            {
                NfcRecordContents curContent = recordItems.ElementAt(curIndex).RecordContent;
                switch (curContent)
                {
                    // Any header, of this or another type, starts the next message, so the Smart
                    // Poster stops here and leaves the index on that header.
                    case NfcRecordContents.RecordHeader:
                        // we're done here
                        endSpRecord = true;
                        break;
                    case NfcRecordContents.RecordUri:
                        {
                            // The out argument overwrites curIndex with the first item the URI
                            // converter did not take, so no further increment is needed in this
                            // case.
                            spRecord.SetUri(ConvertUriFromModel(curIndex, out curIndex, false, recordItems, messageSummary));
                            uriText = spRecord.Uri;
                            break;
                        }
                    case NfcRecordContents.RecordText:
                    // A language item alone also starts a title, because the text converter
                    // accepts text and language in either order.
                    case NfcRecordContents.RecordTextLanguage:
                        {
                            // The text converter stops at a second text item, so several
                            // text/language pairs become several titles, one per call.
                            NdefTextRecord curTextRecord = ConvertTextFromModel(curIndex, out curIndex, false, recordItems, messageSummary);
                            spRecord.AddTitle(curTextRecord);
                            if (string.IsNullOrEmpty(titleText))
                            {
                                titleText = curTextRecord.Text;
                            }
                            break;
                        }
                    case NfcRecordContents.RecordSpAction:
                        {
                            NfcRecordItemSelect actionItem = recordItems.ElementAt(curIndex) as NfcRecordItemSelect;
                            if (actionItem != null)
                            {
                                // The selected position is used directly as the enum value, so the
                                // select options must be listed in the enum's order; a position
                                // with no matching member throws.
                                if (Enum.IsDefined(typeof(NdefSpActRecord.NfcActionType), actionItem.SelectedIndex))
                                {
                                    spRecord.NfcAction = (NdefSpActRecord.NfcActionType) actionItem.SelectedIndex;
                                }
                                else
                                {
                                    throw new ArgumentOutOfRangeException();
                                }
                            }
                            curIndex += 1;
                            break;
                        }
                    // Only a string item supplies a type; for any other item kind the MIME type is
                    // set to null.
                    case NfcRecordContents.RecordSpType:
                        spRecord.NfcMimeType = GetTextFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordSpSize:
                        {
                            // size is optional
                            NfcRecordItemString stringItem = recordItems.ElementAt(curIndex) as NfcRecordItemString;
                            if (stringItem != null)
                            {
                                // An empty size field leaves NfcSize untouched. Non-numeric text,
                                // a negative value such as "-1", or a value above 4294967295 makes
                                // Convert.ToUInt32 throw.
                                if (!string.IsNullOrEmpty(stringItem.Text))
                                {
                                    uint size = Convert.ToUInt32(stringItem.Text);
                                    spRecord.NfcSize = size;
                                }
                            }
                            curIndex += 1;
                            break;
                        }
                    case NfcRecordContents.RecordImageFilename:
                        // not implemented/used yet
                        curIndex += 1;
                        break;
                    // Any ID item reached in this loop belongs to the Smart Poster itself; the
                    // nested URI and text converters give up ID items that are not marked with
                    // their own message type.
                    case NfcRecordContents.RecordId:
                        spRecord.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    // Unknown content ends the Smart Poster without consuming the item, so the
                    // caller's outer loop decides what to do with it.
                    default:
                        endSpRecord = true;
                        break;
                }
                // check if current item needs still belongs to this SP
                if (endSpRecord)
                {
                    break;
                }
            }

            endIndex = curIndex;
            // The record is validated only after the loop, so a missing URI or other library-side
            // rule surfaces here, after endIndex has already been set.
            spRecord.CheckIfValid();
            messageSummary.Add(string.Format(AppResources.RecordSummarySp, titleText, uriText));
            return spRecord;
        }

        /// <summary>
        /// Converts an URI record from its view model representation. 
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="expectHeader">Flag whether the method should look for the header (used when not called from SP).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Uri record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static NdefUriRecord ConvertUriFromModel(int startIndex, out int endIndex, bool expectHeader, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, expectHeader, NfcMessageTypes.MsgUri, recordItems);

            NdefUriRecord uriRecord = new NdefUriRecord();
            bool endUriRecord = false;

            // create URI record
            for (; curIndex < recordItems.Count; curIndex++)
            {
                NfcRecordItem curItem = recordItems.ElementAt(curIndex);
                switch (curItem.RecordContent)
                {
                    // A later URI item replaces an earlier one; only the last one is kept.
                    case NfcRecordContents.RecordUri:
                        uriRecord.Uri = GetTextFromStringItem(curIndex, recordItems);
                        break;
                    case NfcRecordContents.RecordId:
                        // we only support an ID header in MsgUri records
                        if (curItem.MessageType == NfcMessageTypes.MsgUri)
                        {
                            uriRecord.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        }
                        else
                        {
                            endUriRecord = true;
                        }
                        break;
                    default:
                        endUriRecord = true;
                        break;
                }
                if (endUriRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;

            uriRecord.CheckIfValid();
            // Nested URIs are summarised by the parent line, so adding a line here as well would
            // duplicate the entry.
            if (expectHeader)
            {
                // URI records are added as part of SP summary, so only add here if used as standalone
                messageSummary.Add(string.Format(AppResources.RecordSummaryUri, uriRecord.Uri));
            }
            return uriRecord;
        }

        /// <summary>
        /// Converts a Text record from its view model representation. 
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="expectHeader">Flag whether the method should look for the header (used when not called from SP).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Text record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static NdefTextRecord ConvertTextFromModel(int startIndex, out int endIndex, bool expectHeader, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, expectHeader, NfcMessageTypes.MsgText, recordItems);

            NdefTextRecord textRecord = new NdefTextRecord();
            bool endTextRecord = false;
            // Each flag allows one text and one language per record; a repeat of either ends this
            // record so that the parent can begin another title.
            bool hasText = false;
            bool hasLanguage = false;
            string recordText = string.Empty;

            // create text record
            for (; curIndex < recordItems.Count; curIndex++)
            {
                NfcRecordItem curItem = recordItems.ElementAt(curIndex);
                switch (curItem.RecordContent)
                {
                    case NfcRecordContents.RecordText:
                        if (hasText)
                        {
                            // other text records should be encoded as separate message
                            endTextRecord = true;
                        }
                        else
                        {
                            // empty text is accepted as valid
                            NfcRecordItemString textItem = recordItems.ElementAt(curIndex) as NfcRecordItemString;
                            if (textItem != null)
                            {
                                textRecord.Text = textItem.Text;
                                hasText = true;
                                // recordText can only be empty here on the first text, so the
                                // summary shows the first text, and an empty first text lets no
                                // later one replace it within this record.
                                if (string.IsNullOrEmpty(recordText))
                                {
                                    recordText = textRecord.Text;
                                }
                            }
                        }
                        break;
                    case NfcRecordContents.RecordTextLanguage:
                        if (hasLanguage)
                        {
                            // other language records should be encoded as separate message
                            endTextRecord = true;
                        }
                        else
                        {
                            // empty language is accepted as valid
                            NfcRecordItemString languageItem = recordItems.ElementAt(curIndex) as NfcRecordItemString;
                            if (languageItem != null)
                            {
                                // The language code is passed through as typed; any check of its
                                // format is left to CheckIfValid.
                                textRecord.LanguageCode = languageItem.Text;
                                hasLanguage = true;
                            }
                        }
                        break;
                    case NfcRecordContents.RecordId:
                        // we only support an ID header in MsgText records
                        if (curItem.MessageType == NfcMessageTypes.MsgText)
                        {
                            textRecord.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        }
                        else
                        {
                            endTextRecord = true;
                        }
                        break;
                    default:
                        endTextRecord = true;
                        break;
                }
                // check if current item still belongs to this record
                if (endTextRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;

            textRecord.CheckIfValid();
            // As with URIs, nested text records are covered by their parent's summary line.
            if (expectHeader)
            {
                // text records are added as part of SP summary, so only add here if used as standalone
                messageSummary.Add(string.Format(AppResources.RecordSummaryText, recordText));
            }
            return textRecord;
        }

        /// <summary>
        /// Converts an SMS record from its view model representation. 
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>SMS record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static NdefSmsRecord ConvertSmsFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgSms, recordItems);

            NdefSmsRecord smsRecord = new NdefSmsRecord();
            bool endRecord = false;

            while (curIndex < recordItems.Count)
            {
                NfcRecordContents curContent = recordItems.ElementAt(curIndex).RecordContent;
                switch (curContent)
                {
                    case NfcRecordContents.RecordText:
                    case NfcRecordContents.RecordTextLanguage:
                        {
                            // Titles come from the text converter, which moves curIndex past all
                            // of the title's items itself.
                            smsRecord.AddTitle(ConvertTextFromModel(curIndex, out curIndex, false, recordItems, messageSummary));
                            break;
                        }
                    case NfcRecordContents.RecordTelephone:
                        smsRecord.SmsNumber = GetTextFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordSmsBody:
                        smsRecord.SmsBody = GetTextFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    // The phone number import item is a button in the editor and holds no content;
                    // it is only stepped over.
                    case NfcRecordContents.RecordPhoneNumberImport:
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordId:
                        smsRecord.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    default:
                        endRecord = true;
                        break;
                }
                // check if current item needs still belongs to this SMS
                if (endRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;

            smsRecord.CheckIfValid();
            // Number and body go into the summary as stored, so an unset body appears as an empty
            // slot in the formatted line.
            messageSummary.Add(string.Format(AppResources.RecordSummarySms, smsRecord.SmsNumber, smsRecord.SmsBody));
            return smsRecord;
        }

        /// <summary>
        /// Converts a telephone record from its view model representation.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Telephone record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static NdefTelRecord ConvertTelFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgTel, recordItems);

            NdefTelRecord telRecord = new NdefTelRecord();
            bool endRecord = false;

            while (curIndex < recordItems.Count)
            {
                NfcRecordContents curContent = recordItems.ElementAt(curIndex).RecordContent;
                switch (curContent)
                {
                    case NfcRecordContents.RecordText:
                    case NfcRecordContents.RecordTextLanguage:
                        {
                            telRecord.AddTitle(ConvertTextFromModel(curIndex, out curIndex, false, recordItems, messageSummary));
                            break;
                        }
                    case NfcRecordContents.RecordTelephone:
                        telRecord.TelNumber = GetTextFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    // The import button is stepped over so that it does not end the record before
                    // the number field.
                    case NfcRecordContents.RecordPhoneNumberImport:
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordId:
                        telRecord.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    default:
                        endRecord = true;
                        break;
                }
                // check if current item still belongs to this record
                if (endRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;

            telRecord.CheckIfValid();
            messageSummary.Add(string.Format(AppResources.RecordSummaryTel, telRecord.TelNumber));
            return telRecord;
        }

        /// <summary>
        /// Converts a geo location record from its view model representation.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Geo location record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static NdefGeoRecord ConvertGeoFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgGeo, recordItems);

            NdefGeoRecord geoRecord = new NdefGeoRecord();
            bool endRecord = false;
            // Latitude and longitude are kept as invariant-culture strings for the summary, so
            // 48.2 shows as "48.2" whatever the device language.
            string lat = string.Empty;
            string lon = string.Empty;
            string geoTypeText = string.Empty;

            while (curIndex < recordItems.Count)
            {
                NfcRecordContents curContent = recordItems.ElementAt(curIndex).RecordContent;
                switch (curContent)
                {
                    case NfcRecordContents.RecordText:
                    case NfcRecordContents.RecordTextLanguage:
                        {
                            // title/text records can be used as Geo Location records title
                            geoRecord.AddTitle(ConvertTextFromModel(curIndex, out curIndex, false, recordItems,
                                                                    messageSummary));
                            break;
                        }
                    case NfcRecordContents.RecordGeoLatitude:
                        // Parsing always uses a dot as the decimal separator: "48.2" reads as
                        // 48.2, while "48,2" fails instead of being read in the user's locale.
                        geoRecord.Latitude = GetDoubleFromStringItem(curIndex, recordItems);
                        lat = geoRecord.Latitude.ToString(CultureInfo.InvariantCulture);
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordGeoLongitude:
                        geoRecord.Longitude = GetDoubleFromStringItem(curIndex, recordItems);
                        lon = geoRecord.Longitude.ToString(CultureInfo.InvariantCulture);
                        curIndex += 1;
                        break;
                    // The map item is only stepped over, so its position on screen does not end
                    // the record.
                    case NfcRecordContents.RecordGeoMap:
                        // the map item is supported on the model side but not used for tag content generation
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordGeoType:
                        NfcRecordItemSelect geoItem = recordItems.ElementAt(curIndex) as NfcRecordItemSelect;
                        if (geoItem != null)
                        {
                            // The type is looked up by the option's visible description, so
                            // renaming an option's text changes which geo type is selected.
                            geoRecord.GeoType = NfcRecordDefaultsConversion.ConvertGeoSelectedValueToType(geoItem.SelectedValue().Description);
                            geoTypeText = geoItem.SelectedValue().Description;
                        }
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordGeoAppId:
                        // App ID is optional and not part of one geo record type
                        geoRecord.AppId = GetTextFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordGeoPlaceTitle:
                        geoRecord.PlaceTitle = GetTextFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordId:
                        geoRecord.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    default:
                        endRecord = true;
                        break;
                }
                // check if current item needs still belongs to this Geo
                if (endRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;

            geoRecord.CheckIfValid();
            // A place title, when present, replaces the raw coordinates in the summary.
            if (string.IsNullOrEmpty(geoRecord.PlaceTitle))
            {
                messageSummary.Add(string.Format(AppResources.RecordSummaryGeo, lat, lon, geoTypeText));
            }
            else
            {
                messageSummary.Add(string.Format(AppResources.RecordSummaryGeoPlaceTitle, geoRecord.PlaceTitle, geoTypeText));
            }
            return geoRecord;
        }

        /// <summary>
        /// Converts a social network record from its view model representation.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Social network record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static NdefSocialRecord ConvertSocialFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgSocialNetwork, recordItems);

            NdefSocialRecord socialRecord = new NdefSocialRecord();
            bool endRecord = false;
            string nwType = string.Empty;
            string socialUsername = string.Empty;

            while (curIndex < recordItems.Count)
            {
                NfcRecordContents curContent = recordItems.ElementAt(curIndex).RecordContent;
                switch (curContent)
                {
                    case NfcRecordContents.RecordSocialNetworkName:
                        socialRecord.SocialUserName = GetTextFromStringItem(curIndex, recordItems);
                        socialUsername = socialRecord.SocialUserName;
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordSocialNetworkType:
                        NfcRecordItemSelect socialItem = recordItems.ElementAt(curIndex) as NfcRecordItemSelect;
                        if (socialItem != null)
                        {
                            // social type
                            if (Enum.IsDefined(typeof (NdefSocialRecord.NfcSocialType), socialItem.SelectedIndex))
                            {
                                socialRecord.SocialType = (NdefSocialRecord.NfcSocialType) socialItem.SelectedIndex;
                            }
                            else
                            {
                                throw new ArgumentOutOfRangeException();
                            }
                            // The summary uses the option's display text, not the enum name.
                            nwType = socialItem.SelectedValue().Description;
                        }
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordText:
                    case NfcRecordContents.RecordTextLanguage:
                        {
                            // title/text records can be used as Social Network title
                            socialRecord.AddTitle(ConvertTextFromModel(curIndex, out curIndex, false, recordItems, messageSummary));
                            break;
                        }
                    case NfcRecordContents.RecordId:
                        socialRecord.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    default:
                        endRecord = true;
                        break;
                }
                // check if current item needs still belongs to this Social Network
                if (endRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;

            // The username and type are validated by the record; an empty username that the record
            // rejects throws here.
            socialRecord.CheckIfValid();
            messageSummary.Add(string.Format(AppResources.RecordSummarySocial, nwType, socialUsername));
            return socialRecord;
        }

        /// <summary>
        /// Converts a business card record from its view model representation.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>vCard record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static async Task<NdefParseResult> ConvertBusinessCardFromModel(int startIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            NfcMessageTypes nfcMessageType = recordItems.ElementAt(startIndex).MessageType;
            // This check repeats CheckHeader because the message type read here is also needed
            // later to choose the summary text.
            if (nfcMessageType != NfcMessageTypes.MsgBusinessCard ||
                recordItems.ElementAt(startIndex).RecordContent != NfcRecordContents.RecordHeader)
            {
                throw new NfcException(string.Format(AppResources.ErrorNdefConversionNoHeaderAtPosition,
                                                     startIndex, recordItems.ElementAt(startIndex).MessageType));
            }
            int curIndex = startIndex + 1;

            // business cards are exchanged as vCard records
            NdefVcardRecord vCard = new NdefVcardRecord {VCardFormatToWrite = VCardFormat.Version2_1};
            bool endVcard = false;

            // create content
            ContactInformation contact = new ContactInformation();
            // Contact fields are collected in the property map of a new, unsaved contact and
            // assigned to the vCard in one step after the loop.
            IDictionary<string, object> properties = await contact.GetPropertiesAsync();
            bool writeAdditionalData = false;
            NdefVoiceBusinessCardRecord.NfcGender voiceGender = NdefVoiceBusinessCardRecord.NfcGender.Neutral;

            while (curIndex < recordItems.Count)
            {
                NfcRecordItem curItem = recordItems.ElementAt(curIndex);
                NfcRecordContents curContent = curItem.RecordContent;
                switch (curContent)
                {
                    case NfcRecordContents.RecordId:
                        vCard.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    // Any header ends the card, even if it is of the business card type, since
                    // that would be the next card.
                    case NfcRecordContents.RecordHeader:
                        endVcard = true;
                        break;
                    case NfcRecordContents.RecordContactImport:
                        // ignore import button
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordVcardVersion:
                        NfcRecordItemSelect vCardFormatItem = recordItems.ElementAt(curIndex) as NfcRecordItemSelect;
                        if (vCardFormatItem != null)
                        {
                            // Index 0 selects vCard 2.1; any other index, including a position
                            // added later, selects 3.0.
                            vCard.VCardFormatToWrite = vCardFormatItem.SelectedIndex == 0
                                                               ? VCardFormat.Version2_1
                                                               : VCardFormat.Version3;
                        }
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordAddressStreetAddress:
                    case NfcRecordContents.RecordOtherAddressStreetAddress:
                    case NfcRecordContents.RecordWorkAddressStreetAddress:
                        {
                            ContactAddress curAddress = new ContactAddress();
                            curAddress.StreetAddress = GetTextFromStringItem(curIndex, recordItems);
                            curIndex += 1;
                            curAddress.Locality = GetTextFromStringItem(curIndex, recordItems);
                            curIndex += 1;
                            curAddress.PostalCode = GetTextFromStringItem(curIndex, recordItems);
                            curIndex += 1;
                            curAddress.Region = GetTextFromStringItem(curIndex, recordItems);
                            curIndex += 1;
                            curAddress.Country = GetTextFromStringItem(curIndex, recordItems);
                            curIndex += 1;

                            // Dictionary.Add throws on a key already present, so a second address
                            // of the same kind in one card fails here.
                            if (curItem.RecordContent == NfcRecordContents.RecordAddressStreetAddress)
                            {
                                properties.Add(KnownContactProperties.Address, curAddress);
                            }
                            else if (curItem.RecordContent == NfcRecordContents.RecordWorkAddressStreetAddress)
                            {
                                properties.Add(KnownContactProperties.WorkAddress, curAddress);
                            }
                            else if (curItem.RecordContent == NfcRecordContents.RecordOtherAddressStreetAddress)
                            {
                                properties.Add(KnownContactProperties.OtherAddress, curAddress);
                            }
                            break;
                        }
                    // These items are only valid as the four items following a street address,
                    // which are consumed above; meeting one on its own means the order in the
                    // model is broken.
                    case NfcRecordContents.RecordAddress:
                    case NfcRecordContents.RecordAddressLocality:
                    case NfcRecordContents.RecordAddressPostalCode:
                    case NfcRecordContents.RecordAddressRegion:
                    case NfcRecordContents.RecordAddressCountry:
                    case NfcRecordContents.RecordOtherAddress:
                    case NfcRecordContents.RecordOtherAddressLocality:
                    case NfcRecordContents.RecordOtherAddressPostalCode:
                    case NfcRecordContents.RecordOtherAddressRegion:
                    case NfcRecordContents.RecordOtherAddressCountry:
                    case NfcRecordContents.RecordWorkAddress:
                    case NfcRecordContents.RecordWorkAddressLocality:
                    case NfcRecordContents.RecordWorkAddressPostalCode:
                    case NfcRecordContents.RecordWorkAddressRegion:
                    case NfcRecordContents.RecordWorkAddressCountry:
                        // unused address records, should not encounter them here
                        throw new NfcException("Error in record model: wrong order of address details.");
                    default:
                        // Precondition: every other content type must map to a known contact
                        // property; this includes the title and ID items, so the mapping decides
                        // whether they are written into the contact.
                        string propertyKey = ContactTools.GetKnownContactPropertyForRecordContent(curItem.RecordContent);
                        // The first value for a property wins; later items with the same key are
                        // stepped over and not written.
                        if (!properties.ContainsKey(propertyKey))
                        {
                            if (curItem.RecordContent == NfcRecordContents.RecordBirthdate
                                || curItem.RecordContent == NfcRecordContents.RecordAnniversary)
                            {
                                NfcRecordItemDate recordDateItem = recordItems.ElementAt(curIndex) as NfcRecordItemDate;
                                if (recordDateItem != null)
                                {
                                    // Only the calendar date is kept, so time and time zone of the
                                    // picker cannot shift the day. For example, 17 May 1990
                                    // becomes 1990-05-17T00:00:00+00:00.
                                    DateTime newDate = new DateTime(recordDateItem.Date.Year,
                                                                recordDateItem.Date.Month,
                                                                recordDateItem.Date.Day,
                                                                0,
                                                                0,
                                                                0);
                                    // contact dates are stored as DateTimeOffset with zero offset
                                    DateTimeOffset newDateOffset = new DateTimeOffset(newDate, TimeSpan.Zero);
                                    properties.Add(propertyKey, newDateOffset);
                                }
                            }
                            else
                            {
                                // A non-string item yields null here, and that null is stored as
                                // the property value.
                                properties.Add(propertyKey, GetTextFromStringItem(curIndex, recordItems));
                            }
                        }
                        curIndex += 1;
                        break;
                }
                // check if current item still belongs to this record
                if (endVcard)
                {
                    break;
                }
            }
            // after the loop, assign the properties to the model
            vCard.Contact = contact;
            // The payload has to be built after the contact is assigned, and before the summary
            // reads the names back from it.
            await vCard.AssemblePayload();

            // create final result
            NdefParseResult result = new NdefParseResult { ParsedRecord = vCard, EndIndex = curIndex };
            if (writeAdditionalData)
            {
                result.AdditionalData = voiceGender;
            }
            // nfcMessageType was checked above to be the business card type, so the first summary
            // text is the one used.
            string summaryString = nfcMessageType == NfcMessageTypes.MsgBusinessCard
                                       ? AppResources.RecordSummaryBusinessCard
                                       : AppResources.RecordSummaryVoiceBusinessCard;
            // The summary shows the given and family name, which may be null when those fields
            // were not in the model.
            messageSummary.Add(string.Format(summaryString, vCard.Contact.GivenName, vCard.Contact.FamilyName));
            return result;
        }

        /// <summary>
        /// Converts a custom record from its view model representation.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Custom preparation record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static NdefRecord ConvertCustomFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgCustom, recordItems);

            bool endRecord = false;
            NdefRecord record = new NdefRecord();
            string payloadString = null;
            // Index 0 means UTF-8 text and index 1 means a hex string; the payload is only
            // interpreted after the loop, so both items may come in any order.
            int payloadInputMethodIndex = 0; // ASCII
            string typeString = string.Empty, typeFormat = string.Empty;

            for (; curIndex < recordItems.Count; curIndex++)
            {
                NfcRecordContents curContent = recordItems.ElementAt(curIndex).RecordContent;
                switch (curContent)
                {
                    // In this for loop a break leaves curIndex on the header so the caller's loop
                    // can start the next message there.
                    case NfcRecordContents.RecordHeader:
                        endRecord = true;
                        break;
                    case NfcRecordContents.RecordTypeNameFormat:
                        NfcRecordItemSelect typeFormatItem = recordItems.ElementAt(curIndex) as NfcRecordItemSelect;
                        if (typeFormatItem != null)
                        {
                            // The position is cast to TypeNameFormatType, so the options must
                            // match the enum order; an undefined position throws.
                            if (Enum.IsDefined(typeof (NdefRecord.TypeNameFormatType), typeFormatItem.SelectedIndex))
                            {
                                record.TypeNameFormat = (NdefRecord.TypeNameFormatType) typeFormatItem.SelectedIndex;
                            }
                            else
                            {
                                throw new ArgumentOutOfRangeException();
                            }
                            typeFormat = typeFormatItem.SelectedValue().Description;
                        }
                        break;
                    case NfcRecordContents.RecordTypeName:
                        // The type is stored as the UTF-8 bytes of the typed text, so the string
                        // is also kept for the summary.
                        record.Type = GetByteArrayFromStringItem(curIndex, recordItems);
                        // this conversion should not fail since the field validated input before it's passed into the model
                        typeString = GetTextFromStringItem(curIndex, recordItems);
                        break;
                    case NfcRecordContents.RecordRawPayload:
                        payloadString = GetTextFromStringItem(curIndex, recordItems);
                        break;
                    case NfcRecordContents.RecordRawPayloadInputMethod:
                        NfcRecordItemSelect payloadInputMethodItem = recordItems.ElementAt(curIndex) as NfcRecordItemSelect;
                        if (payloadInputMethodItem != null)
                        {
                            payloadInputMethodIndex = payloadInputMethodItem.SelectedIndex;
                        }
                        break;
                    case NfcRecordContents.RecordId:
                        record.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        break;
                    default:
                        endRecord = true;
                        break;
                }
                // check if current item still belongs to this record
                if (endRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;

            // An empty payload field leaves the record's payload unset instead of setting zero
            // bytes.
            if (!string.IsNullOrEmpty(payloadString))
            {
                // Hex input must have an even number of hex digits once spaces are removed, e.g.
                // "0A 1B" gives two bytes; any other index, including ones added later, falls back
                // to UTF-8.
                record.Payload = payloadInputMethodIndex == 1 ? HexStringToByteArray(payloadString) : Encoding.UTF8.GetBytes(payloadString);
            }
            // Validation runs on the combined type, format and payload, so a format that requires
            // a type but has none throws here.
            record.CheckIfValid();
            messageSummary.Add(string.Format(AppResources.RecordSummaryCustom, typeString, typeFormat));
            return record;
        }

        /// <summary>
        /// Converts a launch application record from its view model representation.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Launch Application record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static NdefLaunchAppRecord ConvertLaunchAppFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgLaunchApp, recordItems);
            NdefLaunchAppRecord record = new NdefLaunchAppRecord();
            bool endRecord = false;
            string appText = string.Empty;

            for (; curIndex < recordItems.Count; curIndex++)
            {
                NfcRecordContents curContent = recordItems.ElementAt(curIndex).RecordContent;
                switch (curContent)
                {
                    // A later arguments item replaces an earlier one.
                    case NfcRecordContents.RecordLaunchAppArguments:
                        record.Arguments = GetTextFromStringItem(curIndex, recordItems);
                        break;
                    case NfcRecordContents.RecordLaunchAppWindows:
                        // The platform keys "Windows" and "WindowsPhone" are written as given; the
                        // record stores the pair as one platform entry.
                        record.AddPlatformAppId("Windows", GetTextFromStringItem(curIndex, recordItems));
                        // The summary uses the first Windows app ID, unless a search button item
                        // comes later and overwrites it.
                        if (string.IsNullOrEmpty(appText))
                        {
                            appText = GetTextFromStringItem(curIndex, recordItems);
                        }
                        break;
                    case NfcRecordContents.RecordLaunchAppWindowsPhone:
                        record.AddPlatformAppId("WindowsPhone", GetTextFromStringItem(curIndex, recordItems));
                        break;
                    case NfcRecordContents.RecordLaunchAppSearchButton:
                        NfcRecordItemButton recordItem = recordItems.ElementAt(curIndex) as NfcRecordItemButton;
                        if (recordItem != null)
                        {
                            // This assignment has no emptiness check, so the button text wins over
                            // a Windows ID even when it is empty.
                            appText = recordItem.BoxText;
                        }
                        break;
                    case NfcRecordContents.RecordLaunchAppPlatform:
                        // combine this entry and the next one into a platform app id
                        string platformName = GetTextFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        string appIdString = GetTextFromStringItem(curIndex, recordItems);
                        record.AddPlatformAppId(platformName, appIdString);
                        break;
                    // An app ID reached on its own was not taken by a preceding platform item, so
                    // the model order is broken.
                    case NfcRecordContents.RecordLaunchAppId:
                        throw new NfcException("Error in record model: LaunchApp App ID needs to be preceded by the platform name.");
                    case NfcRecordContents.RecordId:
                        record.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        break;
                    default:
                        endRecord = true;
                        break;
                }
                // check if current item still belongs to this record
                if (endRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;

            record.CheckIfValid();
            messageSummary.Add(string.Format(AppResources.RecordSummaryLaunchApp, appText));
            return record;
        }

        /// <summary>
        /// Converts a launch system app record from its view model representation.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Launch System App record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static NdefLaunchAppRecord ConvertLaunchSystemAppFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgLaunchSystemApp, recordItems);
            NdefLaunchAppRecord record = new NdefLaunchAppRecord();
            bool endRecord = false;
            string launchAppText = string.Empty;

            for (; curIndex < recordItems.Count; curIndex++)
            {
                NfcRecordContents curContent = recordItems.ElementAt(curIndex).RecordContent;
                switch (curContent)
                {
                    case NfcRecordContents.RecordLaunchAppArguments:
                        // optional arguments
                        record.Arguments = GetTextFromStringItem(curIndex, recordItems);
                        break;
                    case NfcRecordContents.RecordLaunchSystemApp:
                        // system apps currently only available on WP Platform
                        NfcRecordItemSelect appItem = recordItems.ElementAt(curIndex) as NfcRecordItemSelect;
                        if (appItem != null)
                        {
                            string appName = appItem.SelectedValue().Description;
                            string appString;
                            // find out if we know the app id/deep link for the app
                            if (NfcDefinitions.NfcSystemApps.ContainsKey(appName) &&
                                NfcDefinitions.NfcSystemApps.TryGetValue(appName, out appString))
                            {
                                if (!string.IsNullOrEmpty(appString))
                                {
                                    record.AddPlatformAppId("WindowsPhone", appString);
                                }
                            }
                            
                            // In the unlikely event of the app ID being unknown, the LAR will still get created NDEF
                            // without a platform entry. Might require another check.
                            launchAppText = appName;
                        }
                        break;
                    case NfcRecordContents.RecordId:
                        record.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        break;
                    default:
                        endRecord = true;
                        break;
                }
                // check if current item still belongs to this record
                if (endRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;

            // An empty argument string is replaced by a single space, because the OS checks for
            // it; removing this would change how the system reads the tag.
            if (string.IsNullOrEmpty(record.Arguments))
            {
                // placeholder, OS explicitly checks for this
                record.Arguments = " ";
            }
            record.CheckIfValid();
            messageSummary.Add(string.Format(AppResources.RecordSummaryLaunchSystemApp, launchAppText));
            return record;
        }

        /// <summary>
        /// Converts a Windows Phone settings record from its view model representation.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Windows Phone settings record, or if settings unknown (which means parse fallback for renamed or new settings apps) launch app record.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static NdefRecord ConvertWpSettingsFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgWpSettings, recordItems);
            // Zero stands for the first enum member and is what gets written when the model holds
            // no app selection.
            NdefWpSettingsRecord.NfcSettingsApp settingsApp = 0;
            bool endRecord = false;
            byte[] idBytes = null;
            bool settingsSupported = true;
            string appString = null;
            string settingsText = string.Empty;

            for (; curIndex < recordItems.Count; curIndex++)
            {
                NfcRecordContents curContent = recordItems.ElementAt(curIndex).RecordContent;
                if (curContent == NfcRecordContents.RecordWpSettingsApp)
                {
                    NfcRecordItemSelect appItem = recordItems.ElementAt(curIndex) as NfcRecordItemSelect;
                    if (appItem != null)
                    {
                        string appName = appItem.SelectedValue().Description;
                        // Names the system supports become a native settings record; all other
                        // names fall back to a launch-app record built below.
                        if (NfcRecordDefaultsConversion.WpSettingsRecordTypes.ContainsKey(appName))
                        {
                            // getting application could result in a "false positive" but failsafe is all cool
                            settingsApp = NfcRecordDefaultsConversion.WpSettingsRecordTypes[appName];
                        }
                        else
                        {
                            // known-unknown app (in our known apps list, but not supported by the system yet)
                            settingsSupported = false;
                            // find out if we know the app id/deep link for the app
                            string appId;
                            // A name that is missing from both tables leaves appString null, so
                            // the fallback record gets no platform entry.
                            if (NfcDefinitions.NfcSettingApps.ContainsKey(appName) &&
                                NfcDefinitions.NfcSettingApps.TryGetValue(appName, out appId))
                            {
                                if (!string.IsNullOrEmpty(appId))
                                {
                                    appString = appId;
                                }
                            }
                        }
                        // The summary shows the selected name in either case.
                        settingsText = appName;
                    }
                }
                else if (curContent == NfcRecordContents.RecordId)
                {
                    idBytes = GetByteArrayFromStringItem(curIndex, recordItems);
                }
                else
                {
                    // Any other content ends the record; a break in this for loop leaves curIndex
                    // on that item.
                    endRecord = true;
                }
                // check if current item still belongs to this record
                if (endRecord)
                {
                    break;
                }
            }

            NdefRecord wpSettingsRecord;
            // Both branches return an NdefRecord, so the caller cannot tell from the return type
            // which kind was written.
            if (settingsSupported)
            {
                // build a supported WP-specific settings record
                wpSettingsRecord = new NdefWpSettingsRecord {SettingsApp = settingsApp};
            }
            else
            {
                // build a dummy record that links to the URI for the given setting through AppId
                wpSettingsRecord = new NdefLaunchAppRecord {Arguments = " "};
                NdefLaunchAppRecord launchRec = (NdefLaunchAppRecord) wpSettingsRecord;
                if (appString != null)
                {
                    launchRec.AddPlatformAppId("WindowsPhone", appString);
                }
            }

            // The ID is applied after the record kind is chosen, because the kind is only known
            // once the loop has finished.
            if (idBytes != null)
            {
                wpSettingsRecord.Id = idBytes;
            }
            endIndex = curIndex;

            wpSettingsRecord.CheckIfValid();
            messageSummary.Add(string.Format(AppResources.RecordSummaryWpSettings, settingsText));
            return wpSettingsRecord;
        }

        /// <summary>
        /// Converts a Windows system settings record from its view model representation.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Windows settings record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static NdefRecord ConvertWindowsSettingsFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgWindowsSettings, recordItems);
            NdefWindowsSettingsRecord.NfcSettingsApp settingsApp = 0;
            bool endRecord = false;
            byte[] idBytes = null;
            string settingsApp2 = string.Empty;

            for (; curIndex < recordItems.Count; curIndex++)
            {
                NfcRecordContents curContent = recordItems.ElementAt(curIndex).RecordContent;
                if (curContent == NfcRecordContents.RecordWindowsSettingsApp)
                {
                    NfcRecordItemSelect appItem = recordItems.ElementAt(curIndex) as NfcRecordItemSelect;
                    if (appItem != null)
                    {
                        string appName = appItem.SelectedValue().Description;
                        // An unknown name skips only this item; the loop still increments, and
                        // settingsApp keeps its earlier value or the zero default.
                        if (!NfcRecordDefaultsConversion.WindowsSettingsRecordTypes.ContainsKey(appName)) continue;
                        // getting application could result in a "false positive" but failsafe is all cool
                        settingsApp = NfcRecordDefaultsConversion.WindowsSettingsRecordTypes[appName];
                        settingsApp2 = appName;
                    }
                }
                else if (curContent == NfcRecordContents.RecordId)
                {
                    idBytes = GetByteArrayFromStringItem(curIndex, recordItems);
                }
                else
                {
                    endRecord = true;
                }
                // check if current item still belongs to this record
                if (endRecord)
                {
                    break;
                }
            }

            // With no known selection this writes the zero enum member while the summary name
            // stays empty.
            NdefRecord winSettingsRecord = new NdefWindowsSettingsRecord {SettingsApp = settingsApp};

            if (idBytes != null)
            {
                winSettingsRecord.Id = idBytes;
            }
            endIndex = curIndex;

            winSettingsRecord.CheckIfValid();
            messageSummary.Add(string.Format(AppResources.RecordSummaryWindowsSettings, settingsApp2));
            return winSettingsRecord;
        }

        /// <summary>
        /// Converts an Android app record from its view model representation.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Android app record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static NdefAndroidAppRecord ConvertAndroidAppRecordFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgAndroidAppRecord, recordItems);

            NdefAndroidAppRecord androidRecord = new NdefAndroidAppRecord();
            bool endRecord = false;

            // create app record
            for (; curIndex < recordItems.Count; curIndex++)
            {
                NfcRecordContents curContent = recordItems.ElementAt(curIndex).RecordContent;
                switch (curContent)
                {
                    // A later package item replaces an earlier one.
                    case NfcRecordContents.RecordAndroidPackageName:
                        androidRecord.PackageName = GetTextFromStringItem(curIndex, recordItems);
                        break;
                    case NfcRecordContents.RecordId:
                        androidRecord.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        break;
                    default:
                        endRecord = true;
                        break;
                }
                if (endRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;

            androidRecord.CheckIfValid();
            messageSummary.Add(string.Format(AppResources.RecordSummaryAndroid, androidRecord.PackageName));
            return androidRecord;
        }

        /// <summary>
        /// Converts a mailto record from its view model representation. 
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Mailto record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static NdefMailtoRecord ConvertMailtoFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgMailto, recordItems);

            NdefMailtoRecord mailtoRecord = new NdefMailtoRecord();
            bool endMailtoRecord = false;

            // create mailto record
            for (; curIndex < recordItems.Count; curIndex++)
            {
                NfcRecordItem curItem = recordItems.ElementAt(curIndex);
                switch (curItem.RecordContent)
                {
                    case NfcRecordContents.RecordText:
                    case NfcRecordContents.RecordTextLanguage:
                        // The text converter sets curIndex to the first item it did not take; one
                        // step back, as the loop's own increment follows.
                        mailtoRecord.AddTitle(ConvertTextFromModel(curIndex, out curIndex, false, recordItems, messageSummary));
                        curIndex--;
                        break;
                    case NfcRecordContents.RecordMailtoAddress:
                        mailtoRecord.Address = GetTextFromStringItem(curIndex, recordItems);
                        break;
                    case NfcRecordContents.RecordMailtoSubject:
                        mailtoRecord.Subject = GetTextFromStringItem(curIndex, recordItems);
                        break;
                    case NfcRecordContents.RecordMailtoBody:
                        mailtoRecord.Body = GetTextFromStringItem(curIndex, recordItems);
                        break;
                    case NfcRecordContents.RecordId:
                        mailtoRecord.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        break;
                    // The import button holds no content and is passed over without ending the
                    // record.
                    case NfcRecordContents.RecordEmailAddressImport:
                        break;
                    default:
                        endMailtoRecord = true;
                        break;
                }
                // check if current item needs still belongs to this record
                if (endMailtoRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;

            mailtoRecord.CheckIfValid();
            // The summary shows the address and subject as stored; an unset subject leaves an
            // empty slot in the line.
            messageSummary.Add(string.Format(AppResources.RecordSummaryMailto, mailtoRecord.Address, mailtoRecord.Subject));
            return mailtoRecord;
        }

        /// <summary>
        /// Converts a Spotify record from its view model representation.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Spotify record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static NdefSpotifyRecord ConvertSpotifyFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgSpotify, recordItems);

            NdefSpotifyRecord spotifyRecord = new NdefSpotifyRecord();
            bool endRecord = false;
            string spotifyText = string.Empty;
            string spotifySearchText = string.Empty;

            while (curIndex < recordItems.Count)
            {
                NfcRecordContents curContent = recordItems.ElementAt(curIndex).RecordContent;
                switch (curContent)
                {
                    case NfcRecordContents.RecordSpotifySearchText:
                        // The search text comes from the button's box and is only used for the
                        // summary, not written into the record.
                        spotifySearchText = GetBoxTextFromButtonItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordSpotifyId:
                        spotifyRecord.SpotifyId = GetTextFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordSpotifySearchType:
                        NfcRecordItemSelect spotifyTypeItem = recordItems.ElementAt(curIndex) as NfcRecordItemSelect;
                        if (spotifyTypeItem != null)
                        {
                            // Select position and enum value must line up, as with the other
                            // select items.
                            if (Enum.IsDefined(typeof(NdefSpotifyRecord.SpotifyUriType), spotifyTypeItem.SelectedIndex))
                            {
                                spotifyRecord.SpotifyType = (NdefSpotifyRecord.SpotifyUriType) spotifyTypeItem.SelectedIndex;
                            }
                            else
                            {
                                throw new ArgumentOutOfRangeException();
                            }
                            spotifyText = spotifyTypeItem.SelectedValue().Description;
                        }
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordId:
                        spotifyRecord.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    default:
                        endRecord = true;
                        break;
                }
                // check if current item belongs to this Spotify record
                if (endRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;

            spotifyRecord.CheckIfValid();
            messageSummary.Add(string.Format(AppResources.RecordSummarySpotify, spotifyText, spotifySearchText));
            return spotifyRecord;
        }

        /// <summary>
        /// Converts an empty (erase) record from its view model representation.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Empty/erase record, or null if content invalid.</returns>
        public static NdefRecord ConvertEmptyFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgEmpty, recordItems);

            // A plain NdefRecord without type or payload is the empty record; the erase choice
            // only changes the summary, and the caller checks for it separately.
            NdefRecord emptyRecord = new NdefRecord();
            bool endRecord = false;
            bool erase = false;
            while (curIndex < recordItems.Count)
            {
                NfcRecordContents curContent = recordItems.ElementAt(curIndex).RecordContent;
                switch (curContent)
                {
                    case NfcRecordContents.RecordId:
                        emptyRecord.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordEmptyEraseFreeSpace:
                        // Only a ticked checkbox is an erase request; only the summary depends on
                        // this.
                        var eraseItem = recordItems.ElementAt(curIndex) as NfcRecordItemCheckbox;
                        erase = eraseItem != null && eraseItem.Checked;
                        curIndex += 1;
                        break;
                    default:
                        endRecord = true;
                        break;
                }
                if (endRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;

            emptyRecord.CheckIfValid();
            messageSummary.Add(erase ? AppResources.RecordSummaryErase : AppResources.RecordSummaryEmpty);
            return emptyRecord;
        }

        /// <summary>
        /// Converts a Bluetooth/other device pairing wizard record from its view model representation.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Bluetooth pairing wizard record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        private static IEnumerable<NdefRecord> ConvertBtWizardFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgBluetoothWizard, recordItems);

            var btRecord = new NdefBtSecureSimplePairingRecord();
            var resultRecords = new List<NdefRecord>();
            bool endRecord = false;
            // Without a device class item the enum default is used, and that value also picks the
            // fallback summary name.
            var classOfDevice = default(NdefExtensions.NdefBtSecureSimplePairingTools.BluetoothWizardDeviceClass);
            bool deviceClassAvailable = false;

            while (curIndex < recordItems.Count)
            {
                NfcRecordContents curContent = recordItems.ElementAt(curIndex).RecordContent;
                switch (curContent)
                {
                    // The paired-device picker is only a source of input in the editor and
                    // produces no record data.
                    case NfcRecordContents.RecordBtSelectPairedDevice:
                        // ignore header
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordBtDeviceAddress:
                        btRecord.BtDeviceAddressString = GetTextFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordBtCompleteLocalName:
                        btRecord.CompleteLocalName = GetTextFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordBtWizardDeviceClass:
                        // available device class name
                        NfcRecordItemSelect deviceClassItem = recordItems.ElementAt(curIndex) as NfcRecordItemSelect;
                        // A select without options has no selected value to read, so it is skipped
                        // and the default class is kept.
                        if (deviceClassItem != null && deviceClassItem.SelectOptions.Count > 0 )
                        {
                            object dev = deviceClassItem.SelectedValue().DataValue;
                            // The option's data value must be a defined member of the wizard
                            // device class enum; any other value is ignored, not rejected.
                            if (Enum.IsDefined(typeof (NdefExtensions.NdefBtSecureSimplePairingTools.BluetoothWizardDeviceClass), dev))
                            {
                                classOfDevice = (NdefExtensions.NdefBtSecureSimplePairingTools.BluetoothWizardDeviceClass) deviceClassItem.SelectedValue().DataValue;
                            }
                        }
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordBtWizardCreateHandoverSelect:
                        // Handover Select checkbox
                        deviceClassAvailable = GetCheckedFromCheckboxItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    default:
                        endRecord = true;
                        break;
                }
                if (endRecord)
                {
                    break;
                }
            }
            // after the loop, assign the selected device class
            endIndex = curIndex;
            // The device class is applied after the loop so that it works no matter where the
            // class item sits among the other fields.
            NdefExtensions.NdefBtSecureSimplePairingTools.BluetoothWizardSetDeviceClasses(ref btRecord, classOfDevice);

            if (deviceClassAvailable)
            { 
                // add AWR indicating device class
                const string awrId = "0";
                byte[] awrRef = UTF8Encoding.UTF8.GetBytes(awrId); // must be refered to
                var awr = new NdefHandoverAlternativeCarrierRecord
                              {
                                  CarrierPowerState = NdefHandoverAlternativeCarrierRecord.CarrierPowerStates.Active, 
                                  CarrierDataReference = awrRef
                              };
                // Handover version 1.2 with one active carrier; validated here because it is added
                // without further checks.
                var hs = new NdefHandoverSelectRecord(new NdefHandoverVersion(1.2f),
                                                      awr);
                hs.CheckIfValid();
                // The Handover Select record is added before the pairing record, so the sequence
                // comes out in that order.
                resultRecords.Add(hs);
                // add ID
                btRecord.Id = awrRef;
            }
            btRecord.CheckIfValid();
            string parseSummaryString;
            // Summary order: device name, then address, then the display name of the device class,
            // which always exists for the chosen class.
            if (!string.IsNullOrEmpty(btRecord.CompleteLocalName))
            {
                parseSummaryString = btRecord.CompleteLocalName;
            }
            else if (!string.IsNullOrEmpty(btRecord.BtDeviceAddressString))
            {
                parseSummaryString = btRecord.BtDeviceAddressString;
            }
            else
            {
                parseSummaryString = NdefExtensions.NdefBtSecureSimplePairingTools.BluetoothWizardDeviceClassNames[classOfDevice];
            }
            messageSummary.Add(string.Format(AppResources.RecordSummaryBtWizard, parseSummaryString));

            // Without the Handover Select option the list holds only the pairing record.
            resultRecords.Add(btRecord);
            return resultRecords;
        }

        /// <summary>
        /// Converts a Bluetooth Secure Simple Pairing record from its view model representation.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Bluetooth SSP record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static NdefBtSecureSimplePairingRecord ConvertBtSecureSimplePairingFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgBtSecureSimplePairing, recordItems);

            NdefBtSecureSimplePairingRecord sspRecord = new NdefBtSecureSimplePairingRecord();
            bool endRecord = false;
            // The class of device is only attached when at least one class item was read, so an
            // SSP without class fields carries none.
            bool classOfDeviceModified = false;
            NdefBtSecureSimplePairingRecord.BtClassOfDevice devClassTmp = new NdefBtSecureSimplePairingRecord.BtClassOfDevice
                {
                    ClassOfDeviceFormat = default(NdefBtSecureSimplePairingRecord.BtClassOfDevice.ClassOfDeviceFormatTypes)
                };
            while (curIndex < recordItems.Count)
            {
                NfcRecordItem curRecordItem = recordItems.ElementAt(curIndex);
                NfcRecordContents curContent = curRecordItem.RecordContent;
                switch (curContent)
                {
                    case NfcRecordContents.RecordBtSelectPairedDevice:
                        // ignore header
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordBtDeviceAddress:
                        sspRecord.BtDeviceAddressString = GetTextFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordBtCompleteLocalName:
                        sspRecord.CompleteLocalName = GetTextFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    // The list is written as a complete service class list; options whose data
                    // value is not a service class type are skipped.
                    case NfcRecordContents.RecordBtServiceClasses:
                        // multi-select box
                        IEnumerable<NfcRecordItemSelectModel> selectedServiceClassList = GetSelectedFromSelectItem(curIndex, recordItems);
                        // Only a select item with selected options gets this far; a null result
                        // leaves ServiceClasses unset.
                        if (selectedServiceClassList != null)
                        {
                            sspRecord.ServiceClasses = new NdefBtSecureSimplePairingRecord.BtServiceClasses { DataType = NdefBtSecureSimplePairingRecord.OobDataTypes.CompleteServiceClassList };
                            foreach (var curSelectedItem in selectedServiceClassList)
                            {
                                if (curSelectedItem.DataValue is NdefBtSecureSimplePairingRecord.BtServiceClasses.ServiceClassTypes)
                                {
                                    sspRecord.ServiceClasses.AddServiceClassType((NdefBtSecureSimplePairingRecord.BtServiceClasses.ServiceClassTypes)curSelectedItem.DataValue);
                                }
                            }
                        }
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordBtMajorServiceClass:
                        IEnumerable<NfcRecordItemSelectModel> selectedMajorServiceClassList = GetSelectedFromSelectItem(curIndex, recordItems);
                        if (selectedMajorServiceClassList != null)
                        {
                            classOfDeviceModified = true;
                            // Several selected major service classes are combined into one bit
                            // field, see SetBtMajorServiceClasses.
                            devClassTmp.MajorServiceClass = SetBtMajorServiceClasses(selectedMajorServiceClassList);
                        }
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordBtMajorDeviceClass:
                        NfcRecordItemSelect majorDeviceClassItem = recordItems.ElementAt(curIndex) as NfcRecordItemSelect;
                        if (majorDeviceClassItem != null && majorDeviceClassItem.SelectOptions.Count > 0)
                        {
                            // The flag is set even when the data value below is not a defined
                            // major class, so a class of device with the default major class can
                            // still be attached.
                            classOfDeviceModified = true;
                            object mdc = majorDeviceClassItem.SelectedValue().DataValue;
                            if (Enum.IsDefined(typeof(NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes), mdc))
                            {
                                devClassTmp.MajorDeviceClass = (uint)majorDeviceClassItem.SelectedValue().DataValue;
                            }
                        }
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordBtMinorDeviceClass1:
                    case NfcRecordContents.RecordBtMinorDeviceClass2:
                        NfcRecordItemSelect minorDeviceClassItem = recordItems.ElementAt(curIndex) as NfcRecordItemSelect;
                        if (minorDeviceClassItem != null && minorDeviceClassItem.SelectOptions != null 
                            && minorDeviceClassItem.SelectOptions.Count > 0)
                        {
                            classOfDeviceModified = true;
                            // Two minor class fields exist because some major classes use two
                            // minor groups; 1 or 2 tells the record which group this item fills,
                            // and the boolean flag is true only for group 1.
                            int minorClassId =  curRecordItem.RecordContent == NfcRecordContents.RecordBtMinorDeviceClass1
                                                    ? 1 : 2;
                            // Multi-select fields pass every chosen minor list; single-select
                            // fields pass just the selected one, and a null or unrelated data
                            // value is skipped.
                            if (minorDeviceClassItem.MultiSelectEnabled)
                            {
                                devClassTmp.SetMinorDeviceClassFromEnum(minorDeviceClassItem.SelectedOptions.Select(curMinorClass => curMinorClass.DataValue as NdefBtSecureSimplePairingRecord.BtClassOfDevice.MinorDeviceClassType).Select(curMinorClassType => curMinorClassType.MinorList).ToList(), minorClassId, minorClassId == 1);
                            }
                            else
                            {
                                NdefBtSecureSimplePairingRecord.BtClassOfDevice.MinorDeviceClassType selectedMinorClass =
                                    (minorDeviceClassItem.SelectedValue().DataValue as
                                     NdefBtSecureSimplePairingRecord.BtClassOfDevice.MinorDeviceClassType);
                                if (selectedMinorClass != null)
                                {
                                    devClassTmp.SetMinorDeviceClassFromEnum(new List<NdefBtSecureSimplePairingRecord.BtClassOfDevice.MinorDeviceClassList> {selectedMinorClass.MinorList}, minorClassId, minorClassId == 1);
                                }
                            }
                        }
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordBtSimplePairingHashC:
                        // Hash and randomizer are entered as hex; spaces are ignored and an odd
                        // digit count or a non-hex character throws NdefException.
                        sspRecord.SimplePairingHashC = HexStringToByteArray(GetTextFromStringItem(curIndex, recordItems));
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordBtSimplePairingRandomizerR:
                        sspRecord.SimplePairingRandomizerR = HexStringToByteArray(GetTextFromStringItem(curIndex, recordItems));
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordId:
                        sspRecord.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    default:
                        endRecord = true;
                        break;
                }
                if (endRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;
            // if not modified, don't fill the class of device record 
            if (classOfDeviceModified)
            {
                sspRecord.ClassOfDevice = devClassTmp;
            }
            sspRecord.CheckIfValid();
            // The summary falls back to the device address when no name is set.
            string summaryPrefix = string.IsNullOrEmpty(sspRecord.CompleteLocalName) ? sspRecord.BtDeviceAddressString : sspRecord.CompleteLocalName;
            messageSummary.Add(string.Format(AppResources.RecordSummaryBtSecureSimplePairing, summaryPrefix));
            return sspRecord;
        }

        /// <summary>
        /// Utility function: Iterates the given list of selected Major service classes into a representing flag field.
        /// </summary>
        /// <param name="selectedServiceClassList"></param>
        /// <returns>Major class flags</returns>
        private static uint SetBtMajorServiceClasses(IEnumerable<NfcRecordItemSelectModel> selectedServiceClassList)
        {
            // No selection gives 0, which means no major service class bits are set.
            if (selectedServiceClassList == null)
            {
                return 0;
            }
            uint majorClassTmp = 0;
            foreach (var curSelectedItem in selectedServiceClassList)
            {
                if (curSelectedItem.DataValue is NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorServiceClassTypes)
                {
                    // Flags are ORed, so two selected classes with bits 0x2000 and 0x100000 give
                    // 0x102000; a value selected twice changes nothing.
                    majorClassTmp |= (uint)((NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorServiceClassTypes)curSelectedItem.DataValue);
                }
            }
            return majorClassTmp;
        }

        /// <summary>
        /// Converts a Handover Select record from its view model representation.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Handover Select record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        public static NdefHandoverSelectRecord ConvertHandoverSelectFromModel(int startIndex, out int endIndex,
                                                                              ICollection<NfcRecordItem> recordItems,
                                                                              List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgHandoverSelect, recordItems);

            NdefHandoverSelectRecord hsRecord = new NdefHandoverSelectRecord();
            bool endRecord = false;

            while (curIndex < recordItems.Count)
            {
                // needed because we need to check header types in the cases below
                NfcRecordItem curRecordItem = recordItems.ElementAt(curIndex);
                NfcRecordContents curContent = curRecordItem.RecordContent;
                switch (curContent)
                {
                    case NfcRecordContents.RecordId:
                        hsRecord.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordHandoverSelectMajorVersion:
                        // The version object is created lazily, so major and minor may come in
                        // either order and one missing part stays 0.
                        if (hsRecord.HandoverVersion == null)
                        {
                            hsRecord.HandoverVersion = new NdefHandoverVersion();
                        }
                        // The int is cast unchecked to ushort, so a typed value above 65535 wraps,
                        // e.g. 65537 becomes 1; an empty field gives 0.
                        hsRecord.HandoverVersion.Major = (ushort) GetIntFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordHandoverSelectMinorVersion:
                        if (hsRecord.HandoverVersion == null)
                        {
                            hsRecord.HandoverVersion = new NdefHandoverVersion();
                        }
                        hsRecord.HandoverVersion.Minor = (ushort) GetIntFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    // Headers of the nested carrier and error types belong to this record and are
                    // converted in place; any other header starts the next top-level message.
                    case NfcRecordContents.RecordHeader:
                        // next message is either new AWR or Handover Error message
                        if (curRecordItem.MessageType == NfcMessageTypes.MsgHandoverAlternativeCarrier)
                        {
                            NdefHandoverAlternativeCarrierRecord newAlternativeCarrier =
                                ConvertHandoverAlternativeCarrierFromModel(curIndex, out curIndex, recordItems, messageSummary);
                            hsRecord.AddHandoverAlternativeCarrierRecord(newAlternativeCarrier);
                        }
                        else if (curRecordItem.MessageType == NfcMessageTypes.MsgHandoverError)
                        {
                            // A Handover Select may hold at most one error record; a second one
                            // throws instead of replacing the first.
                            if (hsRecord.HandoverErrorRecord != null)
                            {
                                throw new NdefException(AppResources.ErrorNdefConversionHandoverMultipleErrorRecords);
                            }
                            NdefHandoverErrorRecord newErrorRecord = ConvertHandoverErrorFromModel(curIndex, out curIndex,
                                                                                      recordItems, messageSummary);
                            hsRecord.HandoverErrorRecord = newErrorRecord;
                        }
                        else
                        {
                            // we're done here
                            endRecord = true;
                        }
                        break;
                    default:
                        endRecord = true;
                        break;
                }
                if (endRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;

            hsRecord.CheckIfValid();
            // Nested carriers and errors add no summary lines of their own, so the whole handover
            // shows as this one line.
            messageSummary.Add(AppResources.RecordSummaryHandoverSelect);
            return hsRecord;
        }

        #region Hs Services

        /// <summary>
        /// Converts a Handover Error record from its view model representation. Called back by Handover Select conversion.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Handover Error (Cr) record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        private static NdefHandoverErrorRecord ConvertHandoverErrorFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgHandoverError, recordItems);

            NdefHandoverErrorRecord hsErrRec = new NdefHandoverErrorRecord();
            bool endRecord = false;

            while (curIndex < recordItems.Count)
            {
                NfcRecordContents curContent = recordItems.ElementAt(curIndex).RecordContent;
                switch (curContent)
                {
                    case NfcRecordContents.RecordId:
                        hsErrRec.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordHandoverErrorReason:
                        NfcRecordItemSelect reasonItem = recordItems.ElementAt(curIndex) as NfcRecordItemSelect;
                        // An empty option list has no selected value, so the reason stays at its
                        // default.
                        if (reasonItem != null && reasonItem.SelectOptions.Count > 0)
                        {
                            // mimic the internals of the SelectedValues flag for now
                            object reas = reasonItem.SelectedValue().DataValue;
                            // A data value that is not a defined reason is ignored; the record
                            // keeps its default reason and validation decides.
                            if (Enum.IsDefined(typeof (NdefHandoverErrorRecord.ErrorReasonTypes), reas))
                            {
                                hsErrRec.ErrorReasonAsType = (NdefHandoverErrorRecord.ErrorReasonTypes) reasonItem.SelectedValue().DataValue;
                            }
                        }
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordHandoverErrorData:
                        int errDataNum = GetIntFromStringItem(curIndex, recordItems);
                        // The unchecked cast wraps negative input, e.g. -1 becomes 4294967295.
                        hsErrRec.ErrorDataAsNumber = (uint) errDataNum;
                        curIndex += 1;
                        break;
                    default:
                        // done here
                        endRecord = true;
                        break;
                }
                if (endRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;

            hsErrRec.CheckIfValid();
            // No summary is added here; the Handover Select line covers its child records.
            return hsErrRec;
        }

        /// <summary>
        /// Converts a Handover Alternative Carrier record from its view model representation. Called back by Handover Select conversion.
        /// </summary>
        /// <param name="startIndex">The index of the header within the model list.</param>
        /// <param name="endIndex">The index of the next model item after processing the method (used to determine if and how many more records were processed).</param>
        /// <param name="recordItems">The model list.</param>
        /// <param name="messageSummary">Sends back a record summary.</param>
        /// <returns>Handover Alternative Carrier (AWR) record, or null if content invalid.</returns>
        /// <exception cref="NfcException">Thrown if the expected header record was not found or the record is otherwise invalid.</exception>
        private static NdefHandoverAlternativeCarrierRecord ConvertHandoverAlternativeCarrierFromModel(int startIndex, out int endIndex, ICollection<NfcRecordItem> recordItems, List<string> messageSummary)
        {
            // check & skip header
            int curIndex = CheckHeader(startIndex, true, NfcMessageTypes.MsgHandoverAlternativeCarrier, recordItems);

            NdefHandoverAlternativeCarrierRecord hsAwrRec = new NdefHandoverAlternativeCarrierRecord();
            bool endRecord = false;

            while (curIndex < recordItems.Count)
            {
                NfcRecordContents curContent = recordItems.ElementAt(curIndex).RecordContent;
                switch (curContent)
                {
                    case NfcRecordContents.RecordId:
                        hsAwrRec.Id = GetByteArrayFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordHandoverAlternativeCarrierPowerState:
                        NfcRecordItemSelect powerItem = recordItems.ElementAt(curIndex) as NfcRecordItemSelect;
                        if (powerItem != null && powerItem.SelectOptions.Count > 0)
                        {
                            // mimic the internals of the SelectedValues flag for now
                            object ps = powerItem.SelectedValue().DataValue;
                            // As with the error reason, an undefined power state is ignored rather
                            // than rejected.
                            if (Enum.IsDefined(typeof(NdefHandoverAlternativeCarrierRecord.CarrierPowerStates), ps))
                            {
                                hsAwrRec.CarrierPowerState = (NdefHandoverAlternativeCarrierRecord.CarrierPowerStates)powerItem.SelectedValue().DataValue;
                            }
                        }
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordHandoverAlternativeCarrierDataReference:
                        // The reference is the UTF-8 bytes of the typed text, so it must equal,
                        // byte for byte, the ID of the record it points to.
                        hsAwrRec.CarrierDataReference = GetByteArrayFromStringItem(curIndex, recordItems);
                        curIndex += 1;
                        break;
                    case NfcRecordContents.RecordHandoverAlternativeCarrierAuxiliaryDataReference:
                        // Auxiliary references accumulate; every such item adds one more.
                        hsAwrRec.AddAuxiliaryDataReference(GetByteArrayFromStringItem(curIndex, recordItems));
                        curIndex += 1;
                        break;
                    default:
                        // done here
                        endRecord = true;
                        break;
                }
                if (endRecord)
                {
                    break;
                }
            }
            endIndex = curIndex;

            hsAwrRec.CheckIfValid();
            return hsAwrRec;
        }

        #endregion


        #region Helper functions

        /// <summary>
        /// Helper function that tries to convert the record item at the given position into a byte array representing
        /// the string value of the item's text field.
        /// </summary>
        /// <param name="curIndex">Current position in the model.</param>
        /// <param name="recordItems">The model list collection.</param>
        /// <returns>Byte array representing the item's text field, or null if unset/invalid.</returns>
        private static byte[] GetByteArrayFromStringItem(int curIndex, IEnumerable<NfcRecordItem> recordItems)
        {
            // A non-string item gives null, so the target ID or type stays unset. Text "ab" gives
            // the bytes 0x61 0x62.
            NfcRecordItemString stringItem = recordItems.ElementAt(curIndex) as NfcRecordItemString;
            if (stringItem == null)
            {
                return null;
            }
            Encoding encoder = Encoding.UTF8;
            return encoder.GetBytes(stringItem.Text);
        }

        /// <summary>
        /// Helper function that tries to convert the record item at the given position into a string representing
        /// the item's text field.
        /// </summary>
        /// <param name="curIndex">Current position in the model.</param>
        /// <param name="recordItems">The model list collection.</param>
        /// <returns>String representing the item's text field, or null if unset/invalid.</returns>
        private static string GetTextFromStringItem(int curIndex, IEnumerable<NfcRecordItem> recordItems)
        {
            // Null is returned for any item kind other than a string item; callers pass it on as
            // the field value.
            NfcRecordItemString stringItem = recordItems.ElementAt(curIndex) as NfcRecordItemString;
            if (stringItem == null)
            {
                return null;
            }
            return stringItem.Text;
        }

        /// <summary>
        /// Helper function that tries to convert the record item at the given position into a string representing
        /// the item's button text field.
        /// </summary>
        /// <param name="curIndex">Current position in the model.</param>
        /// <param name="recordItems">The model list collection.</param>
        /// <returns>String representing the item's button text field, or null if unset/invalid.</returns>
        private static string GetBoxTextFromButtonItem(int curIndex, IEnumerable<NfcRecordItem> recordItems)
        {
            NfcRecordItemButton stringItem = recordItems.ElementAt(curIndex) as NfcRecordItemButton;
            if (stringItem == null)
            {
                return null;
            }
            return stringItem.BoxText;
        }

        /// <summary>
        /// Helper function that tries to convert the record item at the given position into a double representing
        /// the item's geo latitude/longitude field. The culture invariant parser is enforced to represent the NDEF
        /// standard.
        /// </summary>
        /// <param name="curIndex">Current position in the model.</param>
        /// <param name="recordItems">The model list collection.</param>
        /// <returns>Double representing the item's text field, or 0.0 if unset/invalid.</returns>
        private static double GetDoubleFromStringItem(int curIndex, IEnumerable<NfcRecordItem> recordItems)
        {
            // The "en" number format fixes the decimal separator to a dot regardless of device
            // settings, matching how the coordinates are written in the summary.
            CultureInfo geoFormatter = new CultureInfo("en");
            NfcRecordItemString stringItem = recordItems.ElementAt(curIndex) as NfcRecordItemString;
            if (stringItem == null)
            {
                return 0.0;
            }
            return Double.Parse(stringItem.Text, NumberStyles.Float,
                                geoFormatter.GetFormat(typeof (NumberFormatInfo)) as NumberFormatInfo);
        }


        /// <summary>
        /// Helper function that tries to convert the record item at the given position into an integer representing
        /// the item's count/height field. The culture invariant parser is enforced to represent the NDEF
        /// standard.
        /// </summary>
        /// <param name="curIndex">Current position in the model.</param>
        /// <param name="recordItems">The model list collection.</param>
        /// <returns>Integer representing the item's text field, or 0 if unset/invalid.</returns>
        private static int GetIntFromStringItem(int curIndex, IEnumerable<NfcRecordItem> recordItems)
        {
            CultureInfo countFormatter = new CultureInfo("en");
            NfcRecordItemString stringItem = recordItems.ElementAt(curIndex) as NfcRecordItemString;
            // An empty or missing field counts as 0, so optional numeric fields can be left blank.
            if (stringItem == null || string.IsNullOrEmpty(stringItem.Text))
            {
                return 0;
            }
            // Only an optional sign and digits are allowed; "1.5", " 12a" or values outside the
            // int range throw.
            return Int32.Parse(stringItem.Text, NumberStyles.Integer,
                               countFormatter.GetFormat(typeof(NumberFormatInfo)) as NumberFormatInfo);
        }

        /// <summary>
        /// Helper function that tries to read the checkbox state from the record item at the given position.
        /// </summary>
        /// <param name="curIndex">Current position in the model.</param>
        /// <param name="recordItems">The model list collection.</param>
        /// <returns>True if the checkmark is checked, false otherwise or unset/invalid.</returns>
        private static bool GetCheckedFromCheckboxItem(int curIndex, IEnumerable<NfcRecordItem> recordItems)
        {
            NfcRecordItemCheckbox checkboxItem = recordItems.ElementAt(curIndex) as NfcRecordItemCheckbox;
            // A missing or non-checkbox item reads as unchecked, so the option stays off by
            // default.
            return (checkboxItem != null && checkboxItem.Checked);
        }

        /// <summary>
        /// Helper function that tries to read the checklist state from the record item at the given position.
        /// </summary>
        /// <param name="curIndex">Current position in the model.</param>
        /// <param name="recordItems">The model list collection.</param>
        /// <returns>A collection of all checked items, or null if none.</returns>
        private static IEnumerable<CheckboxListModel> GetCheckedFromCheckboxListItem(int curIndex, IEnumerable<NfcRecordItem> recordItems)
        {
            NfcRecordItemCheckboxList checkboxItem = recordItems.ElementAt(curIndex) as NfcRecordItemCheckboxList;
            if (checkboxItem == null)
            {
                return null;
            }
            return checkboxItem.CheckboxOptions;
        }

        /// <summary>
        /// Helper function that tries to fetch the selected element(s) from the record item at the given position.
        /// </summary>
        /// <param name="curIndex">Current position in the model.</param>
        /// <param name="recordItems">The model list collection.</param>
        /// <returns>A collection of all selected items, or null if none.</returns>
        private static IEnumerable<NfcRecordItemSelectModel> GetSelectedFromSelectItem(int curIndex, IEnumerable<NfcRecordItem> recordItems)
        {
            NfcRecordItemSelect selectItem = recordItems.ElementAt(curIndex) as NfcRecordItemSelect;
            // A missing item or a select with no selection list gives null, which the callers
            // treat as nothing selected.
            if (selectItem == null || selectItem.SelectedOptions == null)
            {
                return null;
            }
            return selectItem.SelectedOptions;
        }


        /// <summary>
        /// Turns text such as "0A 1b ff" into the bytes 0x0A 0x1B 0xFF; spaces are removed first,
        /// and upper or lower case digits are accepted.
        /// </summary>
        public static byte[] HexStringToByteArray(string hex)
        {
            // Only spaces are stripped; tabs, line breaks or a "0x" prefix are not, and they fail
            // the parse below.
            string hexClean = hex.Replace(" ", "");
            // The check runs after the spaces are removed, so "0A 1" is rejected (three digits)
            // while "0A 1B" is accepted.
            if (hexClean.Length % 2 != 0)
            {
                // uneven number of hex characters
                throw new NdefException(AppResources.ErrorNdefConversionNoValidHexString);
            }
            int numberChars = (hexClean.Length) / 2;
            byte[] bytes = new byte[numberChars];
            using (var sr = new StringReader(hexClean))
            {
                try
                {
                    for (int i = 0; i < numberChars; i++)
                    {
                        // Each byte is read as two characters in turn, so two digits that are
                        // split by a removed space still pair up, e.g. "0 A" gives 0x0A.
                        bytes[i] = Convert.ToByte(new string(new[] { (char)sr.Read(), (char)sr.Read() }), 16);
                    }
                }
                catch (Exception)
                {
                    // string representation contains illegal values, e.g. "xx"
                    throw new NdefException(AppResources.ErrorNdefConversionNoValidHexString);
                }
            }
            return bytes;
        } 
        #endregion

        /// <summary>
        /// Returned by some conversion methods to indicate where the method stopped parsing
        /// </summary>
        public class NdefParseResult
        {
            public int EndIndex { get; set; }
            public NdefRecord ParsedRecord { get; set; }
            /// <summary>
            /// Optional data next to the record; it stays null unless a converter sets it.
            /// </summary>
            public object AdditionalData { get; set; }
        }

        /// <summary>
        /// Returned by the conversion methods before an aggregated message is written
        /// </summary>
        public class RecordModelToNdefConversionResult
        {
            /// <summary>
            /// The message to be written
            /// </summary>
            public NdefMessage CreatedNdefMessage { get; set; }
            /// <summary>
            /// A readable summary of the content
            /// </summary>
            public List<string> MessageSummary { get; set; }
        }


       
    }
}
