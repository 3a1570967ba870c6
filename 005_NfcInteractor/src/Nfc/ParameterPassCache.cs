/*
 * A plain container of settable values with no logic of its own. Most groups pair a selected item,
 * such as a Bluetooth peer, store app, Spotify item, contact or map point, with the record index
 * or message type it targets and a bool flag, beside state-restore flags and live-tile or file
 * strings.
 */
using Microsoft.Phone.UserData;
using NfcInteractor.SelectionPage;
using System.Collections.Generic;
using System.Device.Location;
using Windows.Networking.Proximity;

namespace NfcInteractor.Nfc
{
    public class ParameterPassCache
    {
        public NfcMessageTypes AddMessageTypeToModel { get; set; }
        public bool AddMessageToModel { get; set; }
        public bool ScheduledStateRestore { get; set; }
        public bool ScheduledStateRestoreIncludeComposer { get; set; }
        /// <summary>
        /// Index properties default to 0 when unset, and 0 is also a valid record index, so the
        /// matching bool flag is what marks a pending add.
        /// </summary>
        public int AddChildItemToRecordIndex { get; set; }
        public NfcRecordContents AddChildItemTypeToRecord { get; set; }
        public bool AddChildItemToRecord { get; set; }
        /// <summary>
        /// A public field rather than a property, so it stays null until something assigns it.
        /// </summary>
        public Dictionary<NfcRecordContents, ImageTextItem> PossibleChildItemsForRecord;
        public PeerInformation SelectedBluetoothDevice { get; set; }
        /// <summary>
        /// Keyed by PeerInformation, so lookups depend on that type's own equality.
        /// </summary>
        public Dictionary<PeerInformation, ImageTextItem> KnownBluetoothDevices;
        public bool AddSelectedBluetoothDevice { get; set; }
        public int AddBluetoothDeviceAddressToRecordIndex { get; set; }
        public int AddBluetoothCompleteLocalNameRecordIndex { get; set; }
        public NfcMessageTypes AddBluetoothMessageType { get; set; }
        public string SelectedStoreAppTitle { get; set; }
        public string SelectedStoreAppId { get; set; }
        public int AddStoreAppIdToRecordIndex { get; set; }
        public bool AddStoreAppIdToRecord { get; set; }
        public string SelectedSpotifyTitle { get; set; }
        public string SelectedSpotifyId { get; set; }
        public int AddSpotifyIdToRecordIndex { get; set; }
        public bool AddSpotifyIdToRecord { get; set; }
        /// <summary>
        /// Null until a contact is chosen.
        /// </summary>
        public Contact SelectedContact { get; set; }
        public NfcMessageTypes ContactImportTargetMessageType { get; set; }
        public int AddPhoneOrEmailToRecordIndex { get; set; }
        public NfcMessageTypes AddPhoneOrEmailToMsgType { get; set; }
        public string FileAssociationToLoad { get; set; }
        public string LiveTileFileToLoad { get; set; }
        public string LiveTileMode { get; set; }
        public string LiveTileIconNumber { get; set; }
        public GeoCoordinate SelectedMapCoordinate { get; set; }
        public string SelectedMapPlaceTitle { get; set; }
        public bool AddMapPositionToRecord { get; set; }
        public int AddMapPositionToRecordIndex { get; set; }
    }
}
