/*
 * Keeps a whole NDEF composition as one flat, observable list, where an item whose content is
 * RecordHeader starts a record and every item up to the next header belongs to it. Records are
 * built from RecordLayouts and NfcRecordDefaults, and each added item is subscribed to so that its
 * edits are noticed. Any insertion, and any item change other than title or button visibility,
 * raises RecreateNdefMessage, unless a batch opened with BeginMultiRecordModification is still
 * running. EndMultiRecordModification(true) then sends a single event for the whole batch. Lookups
 * walk the list by index: back to the nearest header, then forward to the next one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using NfcInteractor.FileHandling;
using NfcInteractor.Nfc;
using NfcInteractor.SelectionPage;

namespace NfcInteractor.Composer
{
    /// <summary>
    /// The composer's view model: a flat list of record items, each record a header followed by
    /// its content items, in the order NfcRecordModelToNdef reads them.
    /// </summary>
    public class NfcRecordModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Content items a new record gets, and (second list) the ones that can be added later.
        /// </summary>
        private static readonly Dictionary<NfcMessageTypes, NfcRecordContents[][]> RecordLayouts = new Dictionary<NfcMessageTypes, NfcRecordContents[][]>
        {
            { NfcMessageTypes.MsgSmartPoster, new[] { new[] { NfcRecordContents.RecordUri, NfcRecordContents.RecordText, NfcRecordContents.RecordTextLanguage }, new[] { NfcRecordContents.RecordSpAction, NfcRecordContents.RecordSpType, NfcRecordContents.RecordSpSize, NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgUri, new[] { new[] { NfcRecordContents.RecordUri }, new[] { NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgText, new[] { new[] { NfcRecordContents.RecordText, NfcRecordContents.RecordTextLanguage }, new[] { NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgSms, new[] { new[] { NfcRecordContents.RecordPhoneNumberImport, NfcRecordContents.RecordTelephone, NfcRecordContents.RecordSmsBody }, new[] { NfcRecordContents.RecordText, NfcRecordContents.RecordTextLanguage, NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgTel, new[] { new[] { NfcRecordContents.RecordPhoneNumberImport, NfcRecordContents.RecordTelephone }, new[] { NfcRecordContents.RecordText, NfcRecordContents.RecordTextLanguage, NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgBusinessCard, new[] { new[] { NfcRecordContents.RecordContactImport, NfcRecordContents.RecordVcardVersion, NfcRecordContents.RecordGivenName, NfcRecordContents.RecordFamilyName, NfcRecordContents.RecordTelephone, NfcRecordContents.RecordEmail }, new[] { NfcRecordContents.RecordUrl, NfcRecordContents.RecordCompanyName, NfcRecordContents.RecordJobTitle, NfcRecordContents.RecordMobileTelephone, NfcRecordContents.RecordNotes, NfcRecordContents.RecordBirthdate, NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgSocialNetwork, new[] { new[] { NfcRecordContents.RecordSocialNetworkType, NfcRecordContents.RecordSocialNetworkName }, new[] { NfcRecordContents.RecordText, NfcRecordContents.RecordTextLanguage, NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgGeo, new[] { new[] { NfcRecordContents.RecordGeoType, NfcRecordContents.RecordGeoMap, NfcRecordContents.RecordGeoLatitude, NfcRecordContents.RecordGeoLongitude }, new[] { NfcRecordContents.RecordText, NfcRecordContents.RecordTextLanguage, NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgCustom, new[] { new[] { NfcRecordContents.RecordTypeNameFormat, NfcRecordContents.RecordTypeName, NfcRecordContents.RecordRawPayload, NfcRecordContents.RecordRawPayloadInputMethod }, new[] { NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgLaunchApp, new[] { new[] { NfcRecordContents.RecordLaunchAppArguments, NfcRecordContents.RecordLaunchAppWindowsPhone, NfcRecordContents.RecordLaunchAppSearchButton }, new[] { NfcRecordContents.RecordLaunchAppWindows, NfcRecordContents.RecordLaunchAppPlatform, NfcRecordContents.RecordLaunchAppId, NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgLaunchSystemApp, new[] { new[] { NfcRecordContents.RecordLaunchSystemApp }, new[] { NfcRecordContents.RecordLaunchAppArguments, NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgWpSettings, new[] { new[] { NfcRecordContents.RecordWpSettingsApp }, new[] { NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgWindowsSettings, new[] { new[] { NfcRecordContents.RecordWindowsSettingsApp }, new[] { NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgAndroidAppRecord, new[] { new[] { NfcRecordContents.RecordAndroidPackageName }, new[] { NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgMailto, new[] { new[] { NfcRecordContents.RecordEmailAddressImport, NfcRecordContents.RecordMailtoAddress, NfcRecordContents.RecordMailtoSubject, NfcRecordContents.RecordMailtoBody }, new[] { NfcRecordContents.RecordText, NfcRecordContents.RecordTextLanguage, NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgNdefImporter, new[] { new[] { NfcRecordContents.RecordNdefImporterHex }, new NfcRecordContents[0] } },
            { NfcMessageTypes.MsgSpotify, new[] { new[] { NfcRecordContents.RecordSpotifySearchType, NfcRecordContents.RecordSpotifySearchText, NfcRecordContents.RecordSpotifyId }, new[] { NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgEmpty, new[] { new[] { NfcRecordContents.RecordEmptyEraseFreeSpace }, new[] { NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgBluetoothWizard, new[] { new[] { NfcRecordContents.RecordBtSelectPairedDevice, NfcRecordContents.RecordBtDeviceAddress, NfcRecordContents.RecordBtCompleteLocalName, NfcRecordContents.RecordBtWizardDeviceClass, NfcRecordContents.RecordBtWizardCreateHandoverSelect }, new NfcRecordContents[0] } },
            { NfcMessageTypes.MsgBtSecureSimplePairing, new[] { new[] { NfcRecordContents.RecordBtSelectPairedDevice, NfcRecordContents.RecordBtDeviceAddress, NfcRecordContents.RecordBtCompleteLocalName, NfcRecordContents.RecordBtServiceClasses, NfcRecordContents.RecordBtMajorServiceClass, NfcRecordContents.RecordBtMajorDeviceClass, NfcRecordContents.RecordBtMinorDeviceClass1, NfcRecordContents.RecordBtMinorDeviceClass2 }, new[] { NfcRecordContents.RecordBtSimplePairingHashC, NfcRecordContents.RecordBtSimplePairingRandomizerR, NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgHandoverSelect, new[] { new[] { NfcRecordContents.RecordHandoverSelectMajorVersion, NfcRecordContents.RecordHandoverSelectMinorVersion }, new[] { NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgHandoverError, new[] { new[] { NfcRecordContents.RecordHandoverErrorReason, NfcRecordContents.RecordHandoverErrorData }, new[] { NfcRecordContents.RecordId } } },
            { NfcMessageTypes.MsgHandoverAlternativeCarrier, new[] { new[] { NfcRecordContents.RecordHandoverAlternativeCarrierPowerState, NfcRecordContents.RecordHandoverAlternativeCarrierDataReference }, new[] { NfcRecordContents.RecordHandoverAlternativeCarrierAuxiliaryDataReference, NfcRecordContents.RecordId } } },
        };

        /// <summary>
        /// Backing field for NdefMessageSize, which announces each new value through
        /// PropertyChanged.
        /// </summary>
        private int _ndefMessageSize;
        /// <summary>
        /// Nesting depth of open batches. While it is above zero, OnRecreateNdefMessage does
        /// nothing and no event is queued.
        /// </summary>
        private int _multiRecordModification;

        public NfcRecordModel()
        {
            RecordItems = new ObservableCollection<NfcRecordItem>();
            // -1 means no icon has been chosen. GetNdefMessageIconUri then shows the default
            // image, and UpdateTitleAndIconNumber fills in a real number.
            NdefMessageIconNum = -1;
        }

        public ObservableCollection<NfcRecordItem> RecordItems { get; private set; }

        public int NdefMessageSize
        {
            get { return _ndefMessageSize; }
            set
            {
                _ndefMessageSize = value;
                OnPropertyChanged("NdefMessageSize");
            }
        }

        public string NdefMessageTitle { get; set; }

        public int NdefMessageIconNum { get; set; }

        public List<string> MessageSummary { get; set; }

        /// <summary>Raised after each change of the composition, to convert it again.</summary>
        public event EventHandler RecreateNdefMessage;

        /// <summary>Raised once a loaded composition is in place, when its loader asked for it.</summary>
        public event EventHandler ImportedNdefMessage;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copied to a local so that the null check and the call use the same delegate.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnRecreateNdefMessage()
        {
            // Inside a batch the event is dropped, not delayed. Only the
            // EndMultiRecordModification(true) that closes the last batch sends it.
            if (_multiRecordModification > 0) return;
            var handler = RecreateNdefMessage;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        #region Icons and title

        /// <summary>
        /// A negative number gives the default detail image, and its black variant only when the
        /// image is for the UI under a light theme. Otherwise one of four tile schemes is chosen by
        /// size and colour and formatted with the number: for example 3 with smallTile true and
        /// useOnUi false gives NfcTileIconSmallUri formatted with 3.
        /// </summary>
        public static Uri GetNdefMessageIconUri(int iconNum, bool smallTile, bool useOnUi)
        {
            if (iconNum < 0)
                return new Uri(!useOnUi || AppSettings.IsDarkTheme() ? NfcDefinitions.DefaultDetailImageUri : NfcDefinitions.DefaultDetailImageBlackUri, UriKind.Relative);
            var black = useOnUi && !AppSettings.IsDarkTheme();
            var scheme = smallTile
                ? (black ? NfcDefinitions.NfcTileIconSmallBlackUri : NfcDefinitions.NfcTileIconSmallUri)
                : (black ? NfcDefinitions.NfcTileIconBlackUri : NfcDefinitions.NfcTileIconUri);
            return new Uri(string.Format(scheme, iconNum), UriKind.Relative);
        }

        /// <summary>
        /// Fills only values that are still missing, so a title or icon set earlier is kept. The
        /// title comes from the first item, which is the first record's header when the list is
        /// well formed.
        /// </summary>
        public void UpdateTitleAndIconNumber()
        {
            if (NdefMessageIconNum < 0)
                NdefMessageIconNum = LiveTileCreator.GetIconNumberFromRecordModel();
            if (string.IsNullOrEmpty(NdefMessageTitle) && RecordItems.Count > 0)
                NdefMessageTitle = RecordItems[0].Title;
        }

        #endregion

        #region Batches of changes

        /// <summary>
        /// Batches nest. Each call needs a matching EndMultiRecordModification.
        /// </summary>
        public void BeginMultiRecordModification()
        {
            _multiRecordModification++;
        }

        public void EndMultiRecordModification(bool notify)
        {
            // The depth never drops below zero. For example, Begin, Begin, End(true) leaves 1 and
            // sends nothing; the next End(true) reaches 0 and sends the event.
            if (_multiRecordModification > 0) _multiRecordModification--;
            if (notify) OnRecreateNdefMessage();
        }

        #endregion

        #region Adding items

        /// <summary>
        /// Appends a header and then the type's first layout list in order, all in one batch so
        /// only one RecreateNdefMessage is raised. For example, MsgUri gives a header followed by a
        /// RecordUri item. Each item is created at the current end of the list, so a later minor
        /// device class finds the major class added just before it.
        /// </summary>
        public void AddCompleteRecordWithDefault(NfcMessageTypes messageType)
        {
            BeginMultiRecordModification();
            SimpleAddRecordHeaderItem(messageType);
            NfcRecordContents[][] layout;
            // A message type missing from RecordLayouts gets only its header.
            if (RecordLayouts.TryGetValue(messageType, out layout))
            {
                foreach (var content in layout[0])
                {
                    var item = CreateItemWithDefault(messageType, content, RecordItems.Count);
                    // Select contents with no options come back null and are left out.
                    if (item != null) AddItem(item, RecordItems.Count);
                }
            }
            EndMultiRecordModification(true);
        }

        public void SimpleAddRecordHeaderItem(NfcMessageTypes messageType)
        {
            // New headers show their add button by default.
            SimpleAddRecordHeaderItem(messageType, true);
        }

        public void SimpleAddRecordHeaderItem(NfcMessageTypes messageType, bool addVisible)
        {
            ImageTextItem typeText;
            // When the type has no text entry, typeText stays null, so the title falls back to the
            // enum name and the header has no image.
            NfcDefinitions.NfcMessageTypeTexts.TryGetValue(messageType, out typeText);
            var header = new NfcRecordItemHeader
            {
                MessageType = messageType,
                Title = typeText != null ? typeText.ItemText : messageType.ToString(),
                RecordImage = typeText != null ? typeText.ImageUrl : null,
                RemoveVisible = NfcAppLogic.AppSettings.SettingMultiRecord,
                AddVisible = addVisible
            };
            // The header is appended, so content items appended after it belong to this record.
            AddItem(header, RecordItems.Count);
        }

        /// <summary>
        /// Rebuilds one stored content item at the end of the list, applying text according to the
        /// item kind. A checkbox needs "True" or "False" in any letter case, or bool.Parse throws.
        /// A select item reads the text as a number through SelectByNumber. Date and checkbox-list
        /// items keep their defaults.
        /// </summary>
        public void SimpleAddRecordItem(NfcMessageTypes messageType, NfcRecordContents recordContent, string text, bool removeVisible)
        {
            var item = CreateItemWithDefault(messageType, recordContent, RecordItems.Count);
            // No item is added when the content is a select without options.
            if (item == null) return;
            item.RemoveVisible = removeVisible;
            var stringItem = item as NfcRecordItemString;
            var buttonItem = item as NfcRecordItemButton;
            var selectItem = item as NfcRecordItemSelect;
            var checkboxItem = item as NfcRecordItemCheckbox;
            if (stringItem != null)
                stringItem.Text = text;
            else if (buttonItem != null)
                buttonItem.BoxText = text;
            else if (checkboxItem != null)
                checkboxItem.Checked = bool.Parse(text);
            else if (selectItem != null)
                SelectByNumber(selectItem, text);
            AddItem(item, RecordItems.Count);
        }

        /// <summary>
        /// Only a date item takes the value. A null date keeps the default from NfcRecordDefaults,
        /// and only the DateTime part is kept, without the offset.
        /// </summary>
        public void SimpleAddRecordItem(NfcMessageTypes messageType, NfcRecordContents recordContent, DateTimeOffset? date, bool removeVisible)
        {
            var item = CreateItemWithDefault(messageType, recordContent, RecordItems.Count);
            if (item == null) return;
            item.RemoveVisible = removeVisible;
            var dateItem = item as NfcRecordItemDate;
            if (dateItem != null && date.HasValue)
                dateItem.Date = date.Value.DateTime;
            AddItem(item, RecordItems.Count);
        }

        public void SimpleAddRecordItem(NfcMessageTypes messageType, NfcRecordContents recordContent, ObservableCollection<NfcRecordItemSelectModel> selectedOptions, bool removeVisible)
        {
            // The as cast gives null for any content that is not a select item, so nothing is
            // added.
            var item = CreateItemWithDefault(messageType, recordContent, RecordItems.Count) as NfcRecordItemSelect;
            if (item == null) return;
            item.RemoveVisible = removeVisible;
            // An item without options of its own takes the given list as its option list.
            if (item.SelectOptions == null || item.SelectOptions.Count == 0)
                item.SelectOptions = selectedOptions;
            var selected = new ObservableCollection<NfcRecordItemSelectModel>();
            foreach (var option in selectedOptions)
            {
                // Selections are rebuilt from the item's own option objects, matched by value with
                // SameValue. The selection therefore refers to instances inside SelectOptions, and
                // given options with no match are dropped.
                var match = item.SelectOptions.FirstOrDefault(o => SameValue(o.DataValue, option.DataValue));
                if (match != null) selected.Add(match);
            }
            item.SelectedOptions = selected;
            // The single-choice index follows the first selected option.
            if (selected.Count > 0) item.SelectedIndex = item.SelectOptions.IndexOf(selected[0]);
            AddItem(item, RecordItems.Count);
        }

        /// <summary>
        /// Sets a select item by the option whose DataValue equals value under SameValue, or sets a
        /// string item to value as invariant-culture text: 1.5 becomes "1.5" under any UI culture.
        /// Other kinds keep their defaults.
        /// </summary>
        public void SimpleAddRecordItem(NfcMessageTypes messageType, NfcRecordContents recordContent, object value, bool removeVisible)
        {
            var item = CreateItemWithDefault(messageType, recordContent, RecordItems.Count);
            if (item == null) return;
            item.RemoveVisible = removeVisible;
            var selectItem = item as NfcRecordItemSelect;
            var stringItem = item as NfcRecordItemString;
            if (selectItem != null)
            {
                var match = selectItem.SelectOptions.FirstOrDefault(o => SameValue(o.DataValue, value));
                if (match != null) selectItem.SelectedIndex = selectItem.SelectOptions.IndexOf(match);
            }
            else if (stringItem != null)
            {
                stringItem.Text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            AddItem(item, RecordItems.Count);
        }

        public void AddChildItemWithDefault(int recordIndex, NfcRecordContents recordContent, bool notify)
        {
            // Any item of a record can name it. An index outside the list is ignored.
            if (recordIndex < 0 || recordIndex >= RecordItems.Count) return;
            AddChildItemWithDefault(RecordItems[recordIndex], recordContent, notify);
        }

        public void AddChildItemWithDefault(NfcRecordItem recordItem, NfcRecordContents recordContent, bool notify)
        {
            var headerIndex = HeaderIndexOf(recordItem);
            // This does nothing when the item is not in the list or has no header before it, or
            // when the record already holds this content. Through this path a record therefore
            // gets each content at most once.
            if (headerIndex < 0 || GetItemInRecord(recordItem, recordContent) != null) return;
            // The child goes after the record's last item, before the next header. Its position is
            // also passed on, so a minor device class looks up the major class inside this record.
            var insertAt = RecordEndIndex(headerIndex);
            var item = CreateItemWithDefault(RecordItems[headerIndex].MessageType, recordContent, insertAt);
            if (item == null) return;
            // Children added here are optional, so they can be removed again.
            item.RemoveVisible = true;
            AddItem(item, insertAt);
            if (notify) OnRecreateNdefMessage();
        }

        /// <summary>
        /// Appends the given items unchanged, in their order, and subscribes to each. One
        /// RecreateNdefMessage is always raised at the end of the batch. ImportedNdefMessage
        /// follows it only when notifyWhenFinished is true.
        /// </summary>
        public void CopyCompleteData(ObservableCollection<NfcRecordItem> items, bool notifyWhenFinished)
        {
            BeginMultiRecordModification();
            foreach (var item in items)
                AddItem(item, RecordItems.Count);
            EndMultiRecordModification(true);
            if (notifyWhenFinished)
            {
                var handler = ImportedNdefMessage;
                if (handler != null) handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Lists the contents from both layout lists that the record does not hold yet, titled with
        /// their default titles. For example, a MsgUri record holding RecordUri returns only
        /// RecordId. An index outside the list or a type without a layout gives an empty
        /// dictionary.
        /// </summary>
        public Dictionary<NfcRecordContents, ImageTextItem> PossibleContentForRecord(int recordIndex)
        {
            var possible = new Dictionary<NfcRecordContents, ImageTextItem>();
            if (recordIndex < 0 || recordIndex >= RecordItems.Count) return possible;
            var header = RecordItems[HeaderIndexOf(RecordItems[recordIndex])];
            NfcRecordContents[][] layout;
            if (!RecordLayouts.TryGetValue(header.MessageType, out layout)) return possible;
            foreach (var content in layout[0].Concat(layout[1]))
            {
                // ContainsKey skips contents listed twice, since Dictionary.Add throws on a
                // duplicate key.
                if (possible.ContainsKey(content) || GetItemInRecord(header, content) != null) continue;
                string title, contents;
                // Only the title is used here. The default contents are ignored.
                NfcRecordDefaults.NfcRecordItemContentDefault(header.MessageType, content, out title, out contents);
                possible.Add(content, new ImageTextItem { ItemText = title, ImageId = -1 });
            }
            return possible;
        }

        #endregion

        #region Changing and removing items

        public void SetTextOfItemIndex(int index, NfcMessageTypes messageType, NfcRecordContents recordContent, string text)
        {
            if (index < 0 || index >= RecordItems.Count) return;
            var item = RecordItems[index];
            // The index must still point at an item of the expected type and content. If it points
            // at any other item, nothing changes.
            if (item.MessageType != messageType || item.RecordContent != recordContent) return;
            var stringItem = item as NfcRecordItemString;
            var buttonItem = item as NfcRecordItemButton;
            // Only string and button items carry text. Other kinds are left unchanged.
            if (stringItem != null) stringItem.Text = text;
            else if (buttonItem != null) buttonItem.BoxText = text;
        }

        /// <summary>
        /// True when a string or button item still holds the default contents from
        /// NfcRecordDefaults. Every other kind gives false.
        /// </summary>
        public bool ItemContainsDefaultValue(NfcRecordItem item)
        {
            string title, contents;
            NfcRecordDefaults.NfcRecordItemContentDefault(item.MessageType, item.RecordContent, out title, out contents);
            var stringItem = item as NfcRecordItemString;
            var buttonItem = item as NfcRecordItemButton;
            if (stringItem != null) return stringItem.Text == contents;
            if (buttonItem != null) return buttonItem.BoxText == contents;
            return false;
        }

        /// <summary>
        /// Searches the record that contains recordItem, from the first item after its header up to
        /// the next header, and returns the first item with that content. The header itself is
        /// never a match.
        /// </summary>
        public NfcRecordItem GetItemInRecord(NfcRecordItem recordItem, NfcRecordContents recordContent)
        {
            var headerIndex = HeaderIndexOf(recordItem);
            if (headerIndex < 0) return null;
            var end = RecordEndIndex(headerIndex);
            for (var i = headerIndex + 1; i < end; i++)
                if (RecordItems[i].RecordContent == recordContent) return RecordItems[i];
            return null;
        }

        public void ModifyRemoveVisibleForHeaderItems(bool multiRecord)
        {
            // Only headers change. Content items keep their own remove button.
            foreach (var header in RecordItems.OfType<NfcRecordItemHeader>())
                header.RemoveVisible = multiRecord;
        }

        public void RemoveChildOfRecord(NfcRecordItem recordItem, NfcRecordContents recordContent, bool notify)
        {
            var child = GetItemInRecord(recordItem, recordContent);
            if (child == null) return;
            // Removes only the first match. A record built through AddChildItemWithDefault holds
            // no second one.
            RemoveAt(RecordItems.IndexOf(child));
            if (notify) OnRecreateNdefMessage();
        }

        public void RemoveItem(NfcRecordItem item, bool notify)
        {
            var index = RecordItems.IndexOf(item);
            if (index < 0) return;
            // Removing a header removes its whole record. Removing a content item leaves the rest
            // of the record in place.
            if (item.RecordContent == NfcRecordContents.RecordHeader)
            {
                var end = RecordEndIndex(index);
                // Works backwards so the indexes still to be removed stay valid. For example, in
                // [H0, A, B, H1, C], removing H0 gives end 3, removes indexes 2, 1 and 0, and
                // leaves [H1, C].
                for (var i = end - 1; i >= index; i--) RemoveAt(i);
            }
            else
            {
                RemoveAt(index);
            }
            if (notify) OnRecreateNdefMessage();
        }

        public void RemoveFirstRecord()
        {
            // Item 0 is normally the first header, so its whole record goes.
            if (RecordItems.Count > 0) RemoveItem(RecordItems[0], true);
        }

        public void RemoveAll(bool notify)
        {
            // Removes from the end, unsubscribing from each item. Title and icon are then reset,
            // so UpdateTitleAndIconNumber derives them again.
            for (var i = RecordItems.Count - 1; i >= 0; i--) RemoveAt(i);
            NdefMessageTitle = null;
            NdefMessageIconNum = -1;
            if (notify) OnRecreateNdefMessage();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Creates a content item of the kind NfcRecordDefaults names for the content, filled with
        /// its default title and value; null where the content has no options at that place.
        /// </summary>
        private NfcRecordItem CreateItemWithDefault(NfcMessageTypes messageType, NfcRecordContents recordContent, int position)
        {
            // The item kind comes from NfcRecordDefaults.NfcRecordItemType, and any kind not
            // handled below becomes a string item. The shared fields are set last, on whichever
            // kind was built.
            string title, contents;
            NfcRecordDefaults.NfcRecordItemContentDefault(messageType, recordContent, out title, out contents);
            var itemType = NfcRecordDefaults.NfcRecordItemType(recordContent);
            NfcRecordItem item;
            if (itemType == typeof(NfcRecordItemSelect))
            {
                // A minor device class lists the minors of the major class chosen in its record.
                object additionalOptions = null;
                // Walks back from just before the insert position to the record's header, looking
                // for a major device class item. Math.Min keeps the start inside the list. For a
                // record [H, MajorDeviceClass] with position 2, that item is passed on as the
                // additional options.
                for (var i = Math.Min(position, RecordItems.Count) - 1; i >= 0 && RecordItems[i].RecordContent != NfcRecordContents.RecordHeader; i--)
                    if (RecordItems[i].RecordContent == NfcRecordContents.RecordBtMajorDeviceClass) additionalOptions = RecordItems[i];
                int selectedIndex;
                bool multiSelect;
                ObservableCollection<NfcRecordItemSelectModel> selectedOptions;
                var options = NfcRecordDefaults.NfcRecordItemSelectDefault(messageType, recordContent, additionalOptions, out selectedIndex, out multiSelect, out selectedOptions);
                // No options means no item, and the callers skip it.
                if (options == null) return null;
                item = new NfcRecordItemSelect { SelectOptions = options, SelectedIndex = selectedIndex, MultiSelectEnabled = multiSelect, SelectedOptions = selectedOptions };
            }
            else if (itemType == typeof(NfcRecordItemButton))
            {
                string buttonText;
                bool boxTextVisible;
                NfcRecordDefaults.NfcRecordItemButtonDefault(messageType, recordContent, out buttonText, out boxTextVisible);
                // The box shows the default contents. The button text and the box's visibility
                // come from their own defaults.
                item = new NfcRecordItemButton { BoxText = contents, ButtonText = buttonText, BoxTextVisible = boxTextVisible };
            }
            else if (itemType == typeof(NfcRecordItemDate))
            {
                item = new NfcRecordItemDate { Date = NfcRecordDefaults.NfcRecordItemDateDefault(messageType, recordContent) };
            }
            else if (itemType == typeof(NfcRecordItemCheckbox))
            {
                item = new NfcRecordItemCheckbox { Checked = NfcRecordDefaults.NfcRecordItemCheckboxDefault(messageType, recordContent) };
            }
            else if (itemType == typeof(NfcRecordItemCheckboxList))
            {
                item = new NfcRecordItemCheckboxList { CheckboxOptions = NfcRecordDefaults.NfcRecordItemCheckboxListDefault(messageType, recordContent) };
            }
            else
            {
                bool multiline;
                // Only the multiline flag is read here. The text is the default contents.
                NfcRecordDefaults.NfcRecordItemStringDefault(messageType, recordContent, out multiline);
                item = new NfcRecordItemString { Text = contents, Multiline = multiline };
            }
            item.MessageType = messageType;
            item.RecordContent = recordContent;
            item.Title = title;
            // Always visible here. Callers that build stored or layout items set their own value
            // afterwards.
            item.RemoveVisible = true;
            return item;
        }

        /// <summary>
        /// A number from the parser names the option: by the enum value its option carries, by
        /// the settings app value for phone settings, else by its position.
        /// </summary>
        private static void SelectByNumber(NfcRecordItemSelect selectItem, string text)
        {
            int number;
            // Text that is not an integer, or a select without options, leaves the default
            // selection.
            if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) || selectItem.SelectOptions == null) return;
            // An enum DataValue is compared by its underlying number. For example, text "2" picks
            // the option whose enum value is 2, wherever that option sits in the list.
            var byValue = selectItem.SelectOptions.FirstOrDefault(o => o.DataValue is Enum && Convert.ToInt64(o.DataValue) == number);
            if (byValue != null)
            {
                selectItem.SelectedIndex = selectItem.SelectOptions.IndexOf(byValue);
                return;
            }
            if (selectItem.RecordContent == NfcRecordContents.RecordWpSettingsApp)
            {
                // The number is looked up in WpSettingsRecordTypes to find the matching name, and
                // the option is found by that name in its Description.
                var name = NfcRecordDefaultsConversion.WpSettingsRecordTypes.FirstOrDefault(e => (int)e.Value == number).Key;
                var byName = selectItem.SelectOptions.FirstOrDefault(o => o.Description == name);
                if (byName != null) selectItem.SelectedIndex = selectItem.SelectOptions.IndexOf(byName);
                return;
            }
            // For any other select, the number is used directly as the position in the list.
            selectItem.SelectedIndex = number;
        }

        private static bool SameValue(object a, object b)
        {
            // A null on either side never counts as equal.
            if (a == null || b == null) return false;
            var minorA = a as NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtClassOfDevice.MinorDeviceClassType;
            var minorB = b as NdefLibrary.Ndef.NdefBtSecureSimplePairingRecord.BtClassOfDevice.MinorDeviceClassType;
            if (minorA != null || minorB != null)
                return minorA != null && minorB != null && minorA.MinorList == minorB.MinorList;
            if (a.Equals(b)) return true;
            try
            {
                // Values of different types can still match by number: an enum whose underlying
                // value is 3 equals the int 3. A negative value or a non-numeric one makes the
                // conversion throw, and that gives false.
                return Convert.ToUInt64(a) == Convert.ToUInt64(b);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private int HeaderIndexOf(NfcRecordItem recordItem)
        {
            // Walks back to the nearest header. A header gives its own index, and an item that is
            // not in the list, or has no header before it, gives -1.
            var index = RecordItems.IndexOf(recordItem);
            while (index >= 0 && RecordItems[index].RecordContent != NfcRecordContents.RecordHeader) index--;
            return index;
        }

        private int RecordEndIndex(int headerIndex)
        {
            // The end is exclusive: the index of the next header, or Count. For [H0, A, B, H1],
            // headerIndex 0 gives 3.
            var end = headerIndex + 1;
            while (end < RecordItems.Count && RecordItems[end].RecordContent != NfcRecordContents.RecordHeader) end++;
            return end;
        }

        private void AddItem(NfcRecordItem item, int index)
        {
            // Subscribes before inserting, so the item's edits reach ItemPropertyChanged as soon
            // as it is in the list.
            item.PropertyChanged += ItemPropertyChanged;
            RecordItems.Insert(index, item);
            OnRecreateNdefMessage();
        }

        private void RemoveAt(int index)
        {
            // Unsubscribes so a removed item no longer triggers rebuilds. This raises no event
            // itself, so the callers decide whether to notify.
            RecordItems[index].PropertyChanged -= ItemPropertyChanged;
            RecordItems.RemoveAt(index);
        }

        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // These three properties affect only how the item looks. Any other change means the
            // message content changed.
            if (e.PropertyName == "Title" || e.PropertyName == "RemoveVisible" || e.PropertyName == "AddVisible") return;
            OnRecreateNdefMessage();
        }

        #endregion
    }
}
