/*
 * Persists the shared record model, NfcAppLogic.NfcRecordModel, as text files in isolated storage
 * and reads them back. Each file has a header of three lines: the data version, the title and the
 * icon number. The header is followed by the XML serialization of the record items.
 * StoreRecordModelToFile writes the header in the order that LoadFilesBasicInfo and
 * LoadFileToModel read it, and both sides build their serializer from CreateXmlSerializer.
 * LoadFilesBasicInfo reads only the headers to build a file list, while LoadFileToModel
 * deserializes the records and applies them to the model on the dispatcher. CleanUnusedTileFiles
 * deletes live tile files that no pinned tile's navigation URI names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Phone.Shell;
using NdefLibrary.Ndef;
using NfcInteractor.Composer;
using NfcInteractor.Nfc;
using NfcInteractor.Resources;
using NfcInteractor.Tools;
using System.Windows;

namespace NfcInteractor.FileHandling
{
    public class NfcDataFileHandler
    {
        /// <summary>
        /// Each value has an entry in StorageDirectories, so the indexer lookups below always find
        /// a directory.
        /// </summary>
        public enum NdefStorageType
        {
            State,
            LiveTile,
            SaveTag
        }

        /// <summary>
        /// Paths start and end with '/', so a bare file name can be appended directly; the leading
        /// slash is trimmed where the path is used as a GetFileNames pattern.
        /// </summary>
        public static readonly Dictionary<NdefStorageType, string> StorageDirectories = new Dictionary<NdefStorageType, string>
        {
            {NdefStorageType.State, "/State/"},
            {NdefStorageType.LiveTile, "/LiveTile/"},
            {NdefStorageType.SaveTag, "/SaveTag/"}
        };

        public const string NfcRecordModelStorageFile = "nfccomposer.txt";

        /// <summary>
        /// The custom format writes 16 digits: four for the year, then two each for month, day,
        /// 24-hour hour, minute, second and hundredths. Names therefore sort in creation order, and
        /// two saves within the same hundredth of a second target the same file.
        /// </summary>
        public const string SaveTagDataFileTemplate = "SavedTagTile-{0:yyyyMMddHHmmssff}.txt";
        /// <summary>
        /// This wildcard matches every name produced by SaveTagDataFileTemplate.
        /// </summary>
        private const string SaveTagDataFileSearchPattern = "SavedTagTile-*.txt";

        public const string LiveTileDataFileTemplate = "LiveTile-{0:yyyyMMddHHmmssff}.txt";
        public const string LiveTileDataFileSearchPattern = "LiveTile-*.txt";

        /// <summary>
        /// Calls LoadFileToModel with notification on and turns any exception into an error
        /// display. The title and text of that display are chosen by storage type, with LiveTile
        /// and everything else handled separately.
        /// </summary>
        public static bool LoadDataFileToModel(string tagFileName, NdefStorageType storageType)
        {
            try
            {
                return LoadFileToModel(tagFileName, storageType, true);
            }
            catch (Exception ex)
            {
                if (storageType == NdefStorageType.LiveTile)
                {
                    NfcAppLogic.ShowErrorInInfoOrDialog(AppResources.ErrorLoadLiveTileFileTitle, AppResources.ErrorLoadLiveTileFile, ex);
                }
                else
                {
                    NfcAppLogic.ShowErrorInInfoOrDialog(AppResources.ErrorLoadSavedTagFileTitle, AppResources.ErrorLoadSavedTagFile, ex);
                }
            }
            // Reached only after an exception; non-exceptional failures return false directly from
            // LoadFileToModel.
            return false;
        }

        public static void StoreRecordModelToFile(string fileName, NdefStorageType storageType)
        {
            IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();
            string storageDirectory = StorageDirectories[storageType];
            if (!isoFile.DirectoryExists(storageDirectory))
            {
                isoFile.CreateDirectory(storageDirectory);
            }

            // FileMode.Create replaces an existing file of the same name.
            StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream(storageDirectory + fileName, FileMode.Create, FileAccess.Write, isoFile));
            // The version line comes first so that both readers can reject files written in
            // another format version before parsing anything else.
            writer.WriteLine(AppSettings.CurNdefDataVersion);
            // A null title is written as an empty line, so the header always has exactly three
            // lines before the XML starts.
            if (NfcAppLogic.NfcRecordModel.NdefMessageTitle != null)
            {
                writer.WriteLine(NfcAppLogic.NfcRecordModel.NdefMessageTitle.Trim());
            }
            else
            {
                writer.WriteLine();
            }
            writer.WriteLine(NfcAppLogic.NfcRecordModel.NdefMessageIconNum);
            // The record list follows the header as XML and runs to the end of the file.
            CreateXmlSerializer().Serialize(writer, NfcAppLogic.NfcRecordModel.RecordItems);
            writer.Close();

            isoFile.Dispose();
        }

        public static ObservableCollection<NfcDataFileInfo> LoadFilesBasicInfo(NdefStorageType storageType)
        {
            // Any storage type other than SaveTag throws ArgumentException.
            if (storageType != NdefStorageType.SaveTag)
            {
                throw new ArgumentException("Only the save tag state is supported so far.");
            }

            var fileList = new ObservableCollection<NfcDataFileInfo>();
            IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();
            if (!isoFile.DirectoryExists(StorageDirectories[storageType]))
            {
                // Returns null instead of an empty list when the directory is missing; LoadTagPage
                // checks for both.
                return null;
            }

            // The pattern is passed without its leading slash, and the returned names carry no
            // directory, so the directory is prepended again to form fullPath.
            foreach (String file in isoFile.GetFileNames((StorageDirectories[storageType] + SaveTagDataFileSearchPattern).TrimStart('/')).ToList())
            {
                var fullPath = StorageDirectories[storageType] + file;
                if (isoFile.FileExists(fullPath))
                {
                    StreamReader reader = new StreamReader(new IsolatedStorageFileStream(fullPath, FileMode.Open, FileAccess.Read, isoFile));
                    uint ndefVersion;
                    // Empty files, unparseable versions and any version other than the current one
                    // are skipped. LoadFileToModel still accepts version 1, but files in that
                    // version are not listed here.
                    if (!reader.EndOfStream && UInt32.TryParse(reader.ReadLine(), out ndefVersion) && ndefVersion == AppSettings.CurNdefDataVersion)
                    {
                        var tagTitle = reader.ReadLine();
                        int iconNum;
                        // An entry whose icon line is not an integer is left out of the list.
                        if (Int32.TryParse(reader.ReadLine(), out iconNum))
                        {
                            // The date shown comes from the store's creation time, not from the
                            // timestamp embedded in the file name.
                            DateTimeOffset date = isoFile.GetCreationTime(fullPath);
                            fileList.Add(new NfcDataFileInfo
                            {
                                FileName = file,
                                FullPath = fullPath,
                                TagTitle = tagTitle,
                                IconNum = iconNum,
                                DateCreated = date,
                                NdefVersion = ndefVersion
                            });
                        }
                    }
                    reader.Close();
                }
            }

            isoFile.Dispose();
            return fileList;
        }

        /// <summary>
        /// Returns false for an unparseable or unsupported version or a bad icon line, and true
        /// when the file is missing, empty or read. The model is updated later on the dispatcher,
        /// so true does not mean the model has already changed.
        /// </summary>
        public static bool LoadFileToModel(string fileName, NdefStorageType storageType, bool notifyWhenFinished)
        {
            IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();
            var fullPath = StorageDirectories[storageType] + fileName;
            if (isoFile.FileExists(fullPath))
            {
                StreamReader reader = new StreamReader(new IsolatedStorageFileStream(fullPath, FileMode.Open, FileAccess.Read, isoFile));
                if (!reader.EndOfStream)
                {
                    string messageTitle = null;
                    int tagIconNumber = -1;
                    uint ndefVersion;
                    // Accepts the current version and version 1; every other version returns
                    // false.
                    if (!UInt32.TryParse(reader.ReadLine(), out ndefVersion) || (ndefVersion != AppSettings.CurNdefDataVersion && ndefVersion != 1))
                    {
                        return false;
                    }
                    // Version 1 files have no title or icon lines, so the XML starts right after
                    // the version line, leaving the title null and the icon number -1.
                    if (ndefVersion != 1)
                    {
                        if (ndefVersion == AppSettings.CurNdefDataVersion)
                        {
                            messageTitle = reader.ReadLine();
                            if (!Int32.TryParse(reader.ReadLine(), out tagIconNumber))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }

                    var serializer = CreateXmlSerializer();
                    // Deserialization runs on the caller's thread and can throw on malformed XML;
                    // LoadDataFileToModel catches that exception.
                    ObservableCollection<NfcRecordItem> items = (ObservableCollection<NfcRecordItem>)serializer.Deserialize(reader);
                    // The model is changed only inside this queued action, which runs after this
                    // method has already returned.
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        // A file with no records leaves the current model untouched, including its
                        // title and icon.
                        if (NfcAppLogic.NfcRecordModel != null && items.Count > 0)
                        {
                            // Existing records are cleared before the copy, and notifyWhenFinished
                            // is passed on to CopyCompleteData.
                            NfcAppLogic.NfcRecordModel.RemoveAll(false);
                            NfcAppLogic.NfcRecordModel.NdefMessageTitle = messageTitle;
                            NfcAppLogic.NfcRecordModel.NdefMessageIconNum = tagIconNumber;
                            NfcAppLogic.NfcRecordModel.CopyCompleteData(items, notifyWhenFinished);
                        }
                    });
                }
                reader.Close();
                isoFile.Dispose();
            }
            return true;
        }

        /// <summary>
        /// A missing file is ignored rather than treated as an error.
        /// </summary>
        internal static void DeleteDataFile(string fileName, NdefStorageType storageType)
        {
            IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();
            var fullPath = StorageDirectories[storageType] + fileName;
            if (isoFile.FileExists(fullPath))
            {
                isoFile.DeleteFile(fullPath);
            }
        }

        public static void CleanUnusedTileFiles()
        {
            IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();
            if (!isoFile.DirectoryExists(StorageDirectories[NdefStorageType.LiveTile]))
            {
                return;
            }

            // The list starts with every LiveTile data file and is narrowed below to the files
            // that no tile references.
            var usedFileNames = isoFile.GetFileNames((StorageDirectories[NdefStorageType.LiveTile] + LiveTileDataFileSearchPattern).TrimStart('/')).ToList();
            foreach (var shellTile in ShellTile.ActiveTiles)
            {
                // Each active tile's navigation URI is parsed into key/value pairs to find which
                // data file it points to.
                foreach (var keyValuePair in UriExtensions.ParseQueryString(shellTile.NavigationUri))
                {
                    // A match needs the ConstLiveTileUriFile key and a value equal to a bare file
                    // name, without the directory.
                    if (keyValuePair.Key == AppResources.ConstLiveTileUriFile && usedFileNames.Contains(keyValuePair.Value))
                    {
                        usedFileNames.Remove(keyValuePair.Value);
                    }
                }
            }
            // Every name left in the list was not matched by any tile, so its file is deleted from
            // the LiveTile directory.
            foreach (var unusedFileName in usedFileNames)
            {
                DeleteDataFile(unusedFileName, NdefStorageType.LiveTile);
            }
        }

        private static XmlSerializer CreateXmlSerializer()
        {
            // Three Bluetooth pairing record types are registered as extra types beside the record
            // collection, and one factory serves both writing and reading.
            Type[] extraTypes = new Type[] { typeof(NdefBtSecureSimplePairingRecord.BtClassOfDevice.MinorDeviceClassType), typeof(NdefBtSecureSimplePairingRecord.BtServiceClasses), typeof(NdefBtSecureSimplePairingRecord.BtClassOfDevice) };
            return new XmlSerializer(typeof(ObservableCollection<NfcRecordItem>), extraTypes);
        }
    }
}
