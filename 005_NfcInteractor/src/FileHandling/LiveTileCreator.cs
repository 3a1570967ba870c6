/*
 * Builds pinned live tiles and refreshes the app's main tile from the shared record model in
 * NfcAppLogic. CreateLiveTileFromModel first settles the title through GetRecordModelSummary,
 * which writes it back into the model. It then stores the model to a time-named file and pins an
 * iconic tile whose launch URI carries that file name, the mode string and the icon number.
 * MessageSummary converts the records once and caches the summary lines in the model for later
 * callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Phone.Shell;
using NdefLibrary.Ndef;
using NfcInteractor.Composer;
using NfcInteractor.Nfc;
using NfcInteractor.Ndef;
using NfcInteractor.Resources;

namespace NfcInteractor.FileHandling
{
    public class LiveTileCreator
    {
        #region Create and update live tile

        private const int LiveTileGenericId = 10; // icon number for generic messages
        public const string LiveTileModeWriteToTag = "WriteToTag";
        public const string LiveTileModeSendToDevice = "SendToDevice";
        public static readonly string LiveTileIconUriGeneric = string.Format(NfcDefinitions.NfcTileIconUri, LiveTileGenericId);
        public static readonly string LiveTileIconSmallUriGeneric = string.Format(NfcDefinitions.NfcTileIconSmallUri, LiveTileGenericId);
        /// <summary>
        /// The three placeholders are filled in order with the data file name, the mode string and
        /// the icon number, for example
        /// "/MainPage.xaml?&lt;fileKey&gt;=&lt;name&gt;&amp;&lt;modeKey&gt;=SendToDevice&amp;&lt;iconKey&gt;=3".
        /// </summary>
        private readonly string _liveTileLaunchUri = "/MainPage.xaml?" + AppResources.ConstLiveTileUriFile + "={0}&" +
            AppResources.ConstLiveTileUriMode + "={1}&" + AppResources.ConstLiveTileUriIconNumber + "={2}";

        /// <summary>
        /// Picks the title by priority: the passed title if non-empty, else the first summary line,
        /// else the title already in the model. The choice is always written to NdefMessageTitle,
        /// where CreateLiveTileFromModel reads it back, so this must run before the tile data is
        /// built.
        /// </summary>
        private static async Task<List<string>> GetRecordModelSummary(string liveTileTitle)
        {
            // store live tile title in model if not set
            Nfc.NfcAppLogic.NfcRecordModel.UpdateTitleAndIconNumber();
            var msgSummary = await MessageSummary();
            if (string.IsNullOrEmpty(liveTileTitle))
            {
                if (msgSummary != null && msgSummary.Count > 0)
                {
                    liveTileTitle = msgSummary[0];
                }
                else
                {
                    // otherwise use title from model
                    liveTileTitle = Nfc.NfcAppLogic.NfcRecordModel.NdefMessageTitle;
                }
            }
            Nfc.NfcAppLogic.NfcRecordModel.NdefMessageTitle = liveTileTitle;
            return msgSummary;
        }

        /// <summary>
        /// Create a live tile from current message model in the NFC manager.
        /// Message is stored to a temp file, tile references this file in command line.
        /// </summary>
        /// <param name="liveTileTitle">Title of new live tile (message summary or model title is used if empty)</param>
        /// <param name="writeToTag">Write When Tapped tile?</param>
        public async Task CreateLiveTileFromModel(string liveTileTitle, bool writeToTag)
        {
            var liveTileMode = writeToTag ? LiveTileModeWriteToTag : LiveTileModeSendToDevice;

            // remove files from isolated storage (tile images and old ndef files)
            NfcDataFileHandler.CleanUnusedTileFiles();

            var msgSummary = await GetRecordModelSummary(liveTileTitle);

            // store data to temp message file
            var fileName = string.Format(NfcDataFileHandler.LiveTileDataFileTemplate, DateTime.Now);
            NfcDataFileHandler.StoreRecordModelToFile(fileName, NfcDataFileHandler.NdefStorageType.LiveTile);

            // setup live tile data
            var tileData = new IconicTileData
            {
                Title = Nfc.NfcAppLogic.NfcRecordModel.NdefMessageTitle,
                IconImage = NfcRecordModel.GetNdefMessageIconUri(Nfc.NfcAppLogic.NfcRecordModel.NdefMessageIconNum, false, false),
                SmallIconImage = NfcRecordModel.GetNdefMessageIconUri(Nfc.NfcAppLogic.NfcRecordModel.NdefMessageIconNum, true, false),
                WideContent1 = Nfc.NfcAppLogic.NfcRecordModel.NdefMessageTitle
            };
            // The second summary line goes into the middle wide line. The first line is skipped
            // because it already became the title whenever no title was passed.
            if (msgSummary != null && msgSummary.Count > 1)
            {
                tileData.WideContent2 = msgSummary[1];
            }

            // The app title fills only the first empty wide line. With title "Call me" and a
            // one-line summary it goes into WideContent2, and with a two-line summary into
            // WideContent3. With an empty title it takes WideContent1 and WideContent2 keeps any
            // summary line.
            if (string.IsNullOrEmpty(tileData.WideContent1))
            {
                tileData.WideContent1 = AppResources.ApplicationTitle;
            }
            else if (string.IsNullOrEmpty(tileData.WideContent2))
            {
                tileData.WideContent2 = AppResources.ApplicationTitle;
            }
            else if (string.IsNullOrEmpty(tileData.WideContent3))
            {
                tileData.WideContent3 = AppResources.ApplicationTitle;
            }
            // The final true enables the wide tile size that the WideContent lines are for.
            ShellTile.Create(new Uri(string.Format(_liveTileLaunchUri, fileName, liveTileMode, Nfc.NfcAppLogic.NfcRecordModel.NdefMessageIconNum), UriKind.Relative), tileData, true);
        }

        #endregion

        #region Helpers for tile images

        /// <summary>
        /// Converts the record items only when the cached summary is null, then stores the result
        /// in the model. A non-empty or empty list is therefore reused on later calls.
        /// </summary>
        public static async Task<List<string>> MessageSummary()
        {
            var msgSummary = Nfc.NfcAppLogic.NfcRecordModel.MessageSummary;
            if (msgSummary == null)
            {
                var ndefConversion = await NfcRecordModelToNdef.ConvertToNdefMessage(Nfc.NfcAppLogic.NfcRecordModel.RecordItems);
                Nfc.NfcAppLogic.NfcRecordModel.MessageSummary = ndefConversion.MessageSummary;
                msgSummary = ndefConversion.MessageSummary;
            }
            return msgSummary;
        }

        /// <summary>
        /// Casts the first record's message type to int when that record is a header. Returns -1
        /// when there are no records or the first is not a header.
        /// </summary>
        public static int GetIconNumberFromRecordModel()
        {
            // return icon from first record if set
            if (Nfc.NfcAppLogic.NfcRecordModel.RecordItems.Count > 0
                && Nfc.NfcAppLogic.NfcRecordModel.RecordItems[0].RecordContent == NfcRecordContents.RecordHeader)
            {
                return (int)Nfc.NfcAppLogic.NfcRecordModel.RecordItems[0].MessageType;
            }
            return -1; // equivalent to unknown message type
        }

        public static Uri GetIconUriForPublishingMessage(bool smallTile, bool useOnUi)
        {
            var msg = Nfc.NfcAppLogic.NfcManager.GetPublishingMessage();
            return GetIconUriForMessage(msg, smallTile, useOnUi);
        }

        /// <summary>
        /// Only the first NDEF record decides the icon. Returns null for a null or empty message,
        /// or when that record's type can't be resolved.
        /// </summary>
        public static Uri GetIconUriForMessage(NdefMessage ndefMessage, bool smallTile, bool useOnUi)
        {
            NfcMessageTypes msgType;
            if (ndefMessage != null
                && ndefMessage.Count > 0
                && ndefMessage[0].GetMessageTypeForRecord(true, out msgType))
            {
                // return generic icon for first ndef record type
                return NfcRecordModel.GetNdefMessageIconUri((int)msgType, smallTile, useOnUi);
            }
            // return default icon
            return null;
        }

        #endregion

        #region Helpers for message type

        /// <summary>
        /// Maps a mode string to a target: only an exact, case-sensitive match of
        /// LiveTileModeSendToDevice gives false. Null and unknown strings fall back to writing to a
        /// tag.
        /// </summary>
        public static bool PublishToTagOrDevice(string dataToCheck)
        {
            if (dataToCheck == null)
            {
                // no message - default: write to tag
                return true;
            }
            return !dataToCheck.Equals(LiveTileModeSendToDevice);
        }

        public static string PublishToTagOrDevice(bool publishToTag)
        {
            return publishToTag ? LiveTileModeWriteToTag : LiveTileModeSendToDevice;
        }

        #endregion

        #region Update main tile

        /// <summary>
        /// Acts only when the remember-composer setting is on, writing the first summary line to
        /// the back of the first active tile. As a side effect, GetRecordModelSummary also stores a
        /// title into the model.
        /// </summary>
        public static async Task UpdateMainLiveTile()
        {
            // set background tile if remember composer setting is enabled
            if (Nfc.NfcAppLogic.AppSettings.SettingRememberComposer)
            {
                try
                {
                    var tile = ShellTile.ActiveTiles.First();
                    if (tile == null)
                    {
                        return;
                    }

                    // create data for background tile
                    var recordModel = await GetRecordModelSummary(null);
                    var liveTileMsg = recordModel != null && recordModel.Count > 0 && !string.IsNullOrEmpty(recordModel[0])
                        ? recordModel[0]
                        : string.Empty;
                    var liveTileBackTitle = string.IsNullOrEmpty(liveTileMsg)
                        ? string.Empty
                        : AppResources.ApplicationTitle;
                    var tileBgData = new FlipTileData
                    {
                        BackTitle = liveTileBackTitle,
                        BackContent = liveTileMsg,
                        WideBackContent = liveTileMsg
                    };
                    tile.Update(tileBgData);
                }
                catch (Exception)
                {
                    // clear the back content of the main tile
                    var tile = ShellTile.ActiveTiles.First();
                    if (tile == null)
                    {
                        return;
                    }

                    // On any failure the back side is reset. Empty strings are used because
                    // FlipTileData leaves null properties unchanged on update, so only empty
                    // strings clear them.
                    var tileBgData = new FlipTileData
                    {
                        BackTitle = string.Empty,
                        BackContent = string.Empty,
                        WideBackContent = string.Empty
                    };
                    tile.Update(tileBgData);
                }
            }
        }

        #endregion
    }
}
