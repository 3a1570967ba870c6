/*
 * Links the NFC message composer, the NFC hardware manager and the on-screen info log, and runs on
 * shared static state reached through lazily created static properties. The constructor wires
 * composer events so each edit rebuilds the NDEF message, and InitializeNfc connects the hardware
 * manager whose events feed the info log, haptic feedback and a one-shot rating reminder. Pages
 * hand results back through ParameterPassCache flags, which CheckAndAddItems applies to the record
 * model and then clears. Publishing converts the composer model to an NDEF message, then hands it
 * to NfcManager. Shutdown, PersistState and RestoreState save and reload the info log and
 * composer.
 */
using System;
using System.Device.Location;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Resources;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Devices;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using NdefLibrary.Ndef;
using NfcInteractor.Composer;
using NfcInteractor.Contacts;
using NfcInteractor.FileHandling;
using NfcInteractor.Info;
using NfcInteractor.Resources;
using NfcInteractor.Tools;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Reminders;


namespace NfcInteractor.Nfc
{
    public class NfcAppLogic
    {
        /// <summary>
        /// Holds the result of the last successful conversion of the composer model; a failed
        /// conversion leaves the previous message in place.
        /// </summary>
        public NdefMessage ComposedNdefMessage { get; set; }

        /// <summary>
        /// Key under which the info log's serializable data is kept in the phone application state
        /// dictionary.
        /// </summary>
        private const string NfcInfoModelSerializationKey = "NfcInfoData";

        private readonly object _thisLock = new object();
        /// <summary>
        /// Static, so once NFC is set up, later InitializeNfc calls on any instance return early
        /// until Shutdown resets it.
        /// </summary>
        private static bool _nfcInitialized;
        /// <summary>
        /// At most one pending rating reminder timer exists; it is null whenever no reminder is
        /// scheduled.
        /// </summary>
        private static Timer _ratingReminderTimer;

        private static NfcInfoModel _nfcInfoModel;
        private static AppSettings _appSettings;
        private static ParameterPassCache _parameterPassCache;
        public static NfcInfoModel NfcInfoModel
        {
            // Created on first access, so this getter never yields null.
            get { return _nfcInfoModel ?? (_nfcInfoModel = new NfcInfoModel()); }
        }
        public static NfcInteractor.Composer.NfcRecordModel NfcRecordModel { get; set; }
        public static NfcManager NfcManager { get; private set; }
        public static AppSettings AppSettings { get { return _appSettings ?? (_appSettings = new AppSettings()); } }
        public static ParameterPassCache ParameterPassCache { get { return _parameterPassCache ?? (_parameterPassCache = new ParameterPassCache()); } }
        public LiveTileCreator LiveTileCreator { get; private set; }

        /// <summary>
        /// Each new instance replaces the static NfcRecordModel and subscribes to its events.
        /// </summary>
        public NfcAppLogic()
        {
            // Set up records model
            NfcRecordModel = new NfcRecordModel();
            // Every composer change triggers a rebuild of ComposedNdefMessage and of the displayed
            // message size.
            NfcRecordModel.RecreateNdefMessage += HandleRecreateNdefMessage;
            NfcRecordModel.ImportedNdefMessage += HandleImportedNdefMessage;
            LiveTileCreator = new LiveTileCreator();
        }

        public void ScheduleStateRestore(bool settingRememberComposer)
        {
            // Only sets flags in the parameter cache; the actual restore is carried out later by
            // whoever reads them.
            ParameterPassCache.ScheduledStateRestore = true;
            ParameterPassCache.ScheduledStateRestoreIncludeComposer = settingRememberComposer;
        }

        /// <summary>
        /// Runs on the UI dispatcher because it publishes and then navigates the root frame.
        /// </summary>
        private void HandleImportedNdefMessage(object sender, EventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(async () =>
            {
                // The live tile mode decides whether publishing targets a tag or another device;
                // the publish is awaited before navigating.
                await PublishNdefFromComposer(NfcInteractor.FileHandling.LiveTileCreator.PublishToTagOrDevice(ParameterPassCache.LiveTileMode));

                // Navigate to the Publish Page including the required buffered parameters.	
                var c = (Application.Current.RootVisual as PhoneApplicationFrame);
                // Navigation needs both the mode and the icon number, since both become query
                // string parameters of the publish page.
                if (c != null && ParameterPassCache.LiveTileMode != null && ParameterPassCache.LiveTileIconNumber != null)
                {
                    c.Navigate(new Uri(string.Format("/Pages/PublishPage.xaml?publishMode={0}&iconNumber={1}",
                        ParameterPassCache.LiveTileMode, ParameterPassCache.LiveTileIconNumber), UriKind.Relative));
                }

                // Reset values that are serialized to Query String.
                ParameterPassCache.LiveTileMode = null;
                // Cleared after the navigation attempt, whether or not navigation took place, so a
                // later import does not reuse stale values.
                ParameterPassCache.LiveTileIconNumber = string.Empty;
            });
        }

        /// <summary>
        /// Rebuilds the NDEF message silently (no error dialog) because it runs on every edit of
        /// the composer.
        /// </summary>
        private void HandleRecreateNdefMessage(object sender, EventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(async () =>
            {
                var sucessfulConvert = await ConvertModelToNdef(false);
                // Update ndefMessageSize after successful convert (or set it to 0).
                if (sucessfulConvert && ComposedNdefMessage != null)
                {
                    // Size is the byte length of the serialized message; a failed or empty
                    // conversion shows 0 instead.
                    NfcRecordModel.NdefMessageSize = ComposedNdefMessage.ToByteArray().Length;
                }
                else
                {
                    NfcRecordModel.NdefMessageSize = 0;
                }
            });
        }

        /// <summary>
        /// Sets up the hardware manager once: create, subscribe to its events, initialize,
        /// activate, then mark as initialized.
        /// </summary>
        public void InitializeNfc()
        {
            // The lock keeps two calls on this instance from creating two managers at once.
            lock (_thisLock)
            {
                if (_nfcInitialized)
                    return;
                try
                {
                    NfcManager = new NfcManager();
                    NfcManager.NfcMsgEvent += HandleNfcMsgEvent;
                    NfcManager.Initialize();
                    NfcManager.Activate();
                    // Reached only when all earlier steps succeeded, so a failure leaves the flag
                    // false and a later call retries.
                    _nfcInitialized = true;
                }
                catch (Exception ex)
                {
                    // Errors go to the info log, or to a dialog if no log is available.
                    ShowErrorInInfoOrDialog(AppResources.ErrorInitNfcTitle, AppResources.ErrorInitNfc, ex);
                }
            }
        }

        /// <summary>
        /// Receives every message from NfcManager, and also the raw byte dumps that
        /// ConvertToRawByteString sends.
        /// </summary>
        public void HandleNfcMsgEvent(object sender, NfcMsgEventArgs e)
        {
            // The info log is changed on the UI thread; the counting and vibration below run right
            // away on the calling thread.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (NfcInfoModel == null)
                    return;
                // Do not create a new message if there is a NfcStatusInitialized in the model
                if (e.EventType == NfcEventType.NfcStatusInitialized && NfcInfoModel.ContainsItemWithType(NfcEventType.NfcStatusInitialized))
                    return;
                    
                // Status-initialized messages are kept to one in the log; all other event types
                // are always appended.
                NfcInfoModel.AddInfoItem(e.EventType, e.Message, e.AttachedNdefMessage);
            });
            // Only tag reads and completed writes give haptic feedback and count toward the rating
            // reminder.
            if (e.EventType == NfcEventType.NfcMessage || e.EventType == NfcEventType.NfcMessageWritten)
            {
                HapticFeedback();

                // Show RatingReminder after <Rating reminder every X reads or writes> reads or writes    
                var tagsAffected = AppSettings.CountTagsRead + AppSettings.CountTagsWritten;
                // Fires on each multiple of ten combined reads and writes, e.g. 7 reads plus 3
                // writes gives 10, so the timer starts; 11 does not.
                if (tagsAffected > 0 && (tagsAffected %
                    10) == 0)
                {
                    StartRatingReminderTimer();
                }

            }
        }

        /// <summary>
        /// Vibrates for 200 ms when the setting is on; any vibration failure is swallowed so it
        /// never disturbs NFC handling.
        /// </summary>
        private void HapticFeedback()
        {
            if (AppSettings.SettingHapticFeedback)
            {
                try
                {
                    VibrateController.Default.Start(TimeSpan.FromMilliseconds(200));
                }
                catch (Exception)
                {  
                    // ignored
                }
            }
        }

        /// <summary>
        /// Tests tag locking only while the stored result is NotTested, so the hardware test runs
        /// once and its outcome is kept in settings.
        /// </summary>
        public void CheckLockTagsSupport()
        {
            if (AppSettings.SettingLockTagsSupported == AppSettings.LockTagsSupportedOptions.NotTested && NfcManager != null)
            {
                var supported = NfcManager.TestIfLockingTagsIsSupported();
                AppSettings.SettingLockTagsSupported = supported ? AppSettings.LockTagsSupportedOptions.Supported : AppSettings.LockTagsSupportedOptions.NoSupport;
                // If locking is not supported, set SettingLockTagsByDefault to false.
                if (AppSettings.SettingLockTagsSupported == AppSettings.LockTagsSupportedOptions.NoSupport)
                { 
                    // Keeps the default consistent: locking by default cannot stay enabled on
                    // hardware that cannot lock tags.
                    if (AppSettings.SettingLockTagsByDefault)
                    {
                        AppSettings.SettingLockTagsByDefault = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the settings were missing or older than the current version, after
        /// showing an upgrade note and migrating.
        /// </summary>
        public static bool CheckVersionUpgraded()
        {
            if (AppSettings != null)
            {
                if (!AppSettings.IsVersionDefined() || AppSettings.SettingsVersion < AppSettings.CurSettingsVersion)
                {
                    // Show information about version the upgrade
                    var rm = new ResourceManager("NfcInteractor.Resources.AppResources", typeof(AppResources).Assembly);
                    // The resource key is built from the version number; if no such resource
                    // exists GetString yields null and no info item is added.
                    string versionText = rm.GetString(string.Format(AppResources.VersionUpgradeScheme, AppSettings.CurSettingsVersion));
                    if (!string.IsNullOrEmpty(versionText))
                    {
                        NfcInfoModel.AddInfoItem(NfcEventType.NfcStatusUpdate, versionText, null);
                    }

                    // Migration has to run before the stored version is overwritten, because it
                    // decides what to change from the old version.
                    MigrateSettings(AppSettings.SettingsVersion, AppSettings.CurSettingsVersion);
                    AppSettings.SettingsVersion = AppSettings.CurSettingsVersion;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each threshold applies on its own: an old version of 5 turns on both endless write and
        /// help, 8 only help, 11 neither.
        /// </summary>
        static void MigrateSettings(int oldSettingsVersion, int newSettingsVersion)
        {
            // SettingEndlessWrite
            if (oldSettingsVersion <= 6)
            {
                AppSettings.SettingEndlessWrite = true;
            }
            // SettingsShowHelp
            if (oldSettingsVersion <= 10)
            {
                AppSettings.SettingShowHelp = true;
            }
        }

        /// <summary>
        /// Schedules the reminder once: the due time is 3000 ms and Timeout.Infinite as period
        /// means no repeat.
        /// </summary>
        private void StartRatingReminderTimer()
        {
            // While a reminder is pending, further multiples of ten are ignored.
            if (_ratingReminderTimer == null)
            {
                _ratingReminderTimer = new Timer(RatingReminderTimerCallback, null, 3000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Runs on a thread pool thread, so the reminder UI is built on the dispatcher.
        /// </summary>
        private void RatingReminderTimerCallback(object state)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                var ratingReminder = new RadRateApplicationReminder
                {
                    MessageBoxInfo = new MessageBoxInfoModel
                    {
                        Buttons = MessageBoxButtons.OKCancel,
                        Title = AppResources.RatingReminderTitle,
                        Content = AppResources.RatingReminderText,
                        SkipFurtherRemindersMessage = AppResources.RatingReminderSkip
                    },
                    AllowUsersToSkipFurtherReminders = true,
                    RecurrencePerUsageCount = 1
                };
                ratingReminder.Notify();
            });
            // Disposing and nulling the timer allows the next multiple of ten to schedule a new
            // reminder.
            StopRatingReminderTimer();
        }

        private static void StopRatingReminderTimer()
        {
            if (_ratingReminderTimer == null)
                return;
            _ratingReminderTimer.Dispose();
            _ratingReminderTimer = null;
        }
        /// <summary>
        /// Saves state first, then turns the hardware off and clears the flag so InitializeNfc sets
        /// things up again later.
        /// </summary>
        internal void Shutdown()
        {
            PersistState();
            if (NfcManager != null)
                NfcManager.Deactivate();
            _nfcInitialized = false;
        }

        /// <summary>
        /// The info log goes into the transient application state; the composer is written to a
        /// storage file. Any failure is swallowed, so saving never throws.
        /// </summary>
        public void PersistState()
        {
            try
            {
                PhoneApplicationService.Current.State[NfcInfoModelSerializationKey] = NfcInfoModel.SerializableData();
                // Save NFC Message composer to file.
                NfcDataFileHandler.StoreRecordModelToFile(NfcDataFileHandler.NfcRecordModelStorageFile,NfcDataFileHandler.NdefStorageType.State);
            }
            catch (Exception)
            {
                // ignored  
            }
        }
        /// <summary>
        /// Returns at once; the restore runs on a new background thread and callers cannot wait for
        /// it to finish.
        /// </summary>
        public void RestoreStateAsync(bool restoreComposer)
        {
            new Thread(() => RestoreState(restoreComposer)).Start();
        }

        /// <summary>
        /// The info log is restored only if a saved copy exists, and the composer only when asked;
        /// errors are swallowed.
        /// </summary>
        private void RestoreState(bool restoreComposer)
        {
            try
            {
                if (PhoneApplicationService.Current.State.ContainsKey(NfcInfoModelSerializationKey))
                {
                    NfcInfoModel.RestoreSerializedData(PhoneApplicationService.Current.State[NfcInfoModelSerializationKey]);
                }
                if (restoreComposer)
                {
                    // Restore NFC Message composer from file.
                    NfcDataFileHandler.LoadFileToModel(NfcDataFileHandler.NfcRecordModelStorageFile, NfcDataFileHandler.NdefStorageType.State, false);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Applies results that other pages left in ParameterPassCache; each block resets its own
        /// flag so a second call does not apply the same result twice.
        /// </summary>
        public async Task CheckAndAddItems()
        {
            if (ParameterPassCache.AddMessageToModel)
            {
                NfcRecordModel.AddCompleteRecordWithDefault(ParameterPassCache.AddMessageTypeToModel);
                ParameterPassCache.AddMessageToModel = false;

                // After adding a whole record, the remove buttons on record headers are refreshed
                // to match the multi-record setting.
                AdaptRecordHeaderRemoveVisibleToSettings();
            }
            if (ParameterPassCache.AddChildItemToRecord)
            {
                NfcRecordModel.AddChildItemWithDefault(ParameterPassCache.AddChildItemToRecordIndex, ParameterPassCache.AddChildItemTypeToRecord, false);
                ParameterPassCache.AddChildItemToRecord = false;
            }
            if (ParameterPassCache.AddStoreAppIdToRecord)
            {
                NfcRecordModel.SetTextOfItemIndex(ParameterPassCache.AddStoreAppIdToRecordIndex, NfcMessageTypes.MsgLaunchApp, NfcRecordContents.RecordLaunchAppSearchButton, ParameterPassCache.SelectedStoreAppTitle);
                // The store app ID goes into the item just before the search button item, and the
                // title into the button item itself.
                NfcRecordModel.SetTextOfItemIndex(ParameterPassCache.AddStoreAppIdToRecordIndex - 1, NfcMessageTypes.MsgLaunchApp, NfcRecordContents.RecordLaunchAppWindowsPhone, ParameterPassCache.SelectedStoreAppId);
                ParameterPassCache.AddStoreAppIdToRecord = false;
            }
            if (ParameterPassCache.AddSpotifyIdToRecord)
            {
                NfcRecordModel.SetTextOfItemIndex(ParameterPassCache.AddSpotifyIdToRecordIndex, NfcMessageTypes.MsgSpotify, NfcRecordContents.RecordSpotifySearchText, ParameterPassCache.SelectedSpotifyTitle);
                // For Spotify the order is reversed: the title is at the stored index and the ID
                // in the item right after it.
                NfcRecordModel.SetTextOfItemIndex(ParameterPassCache.AddSpotifyIdToRecordIndex + 1, NfcMessageTypes.MsgSpotify, NfcRecordContents.RecordSpotifyId, ParameterPassCache.SelectedSpotifyId);
                ParameterPassCache.AddSpotifyIdToRecord = false;
            }
            if (ParameterPassCache.SelectedContact != null)
            {
                try
                {
                    Windows.Phone.PersonalInformation.ContactInformation contactInformation = await ContactTools.ConvertContactToInformation(ParameterPassCache.SelectedContact);
                    // The contact is cleared only after conversion succeeds; if conversion throws,
                    // it stays selected and is tried again on the next call.
                    ParameterPassCache.SelectedContact = null;
                    NdefRecord ndefRecord = await ContactTools.CreateNdefFromContactInformation(contactInformation, ParameterPassCache.ContactImportTargetMessageType);
                    NdefMessage ndefMessage = new NdefMessage { ndefRecord };
                    // The contact becomes a one-record NDEF message that is parsed into the
                    // composer like any imported message.
                    await ParseNdefToModel(ndefMessage);
                }
                catch (Exception e)
                {
                    ShowErrorDialog(AppResources.ErrorImportingContactTitle, AppResources.ErrorImportingContact, e);
                }
            }
            if (ParameterPassCache.AddMapPositionToRecord && ParameterPassCache.SelectedMapCoordinate != null)
            {
                // A fixed English culture makes the decimal separator a dot, e.g. 48.2 rather than
                // 48,2, whatever the phone's region is.
                var cultureInfo = new CultureInfo("en");
                NfcRecordModel.SetTextOfItemIndex(ParameterPassCache.AddMapPositionToRecordIndex, NfcMessageTypes.MsgGeo, NfcRecordContents.RecordGeoLatitude, ParameterPassCache.SelectedMapCoordinate.Latitude.ToString(cultureInfo));
                NfcRecordModel.SetTextOfItemIndex(ParameterPassCache.AddMapPositionToRecordIndex + 1, NfcMessageTypes.MsgGeo, NfcRecordContents.RecordGeoLongitude, ParameterPassCache.SelectedMapCoordinate.Longitude.ToString(cultureInfo));
                if (!string.IsNullOrEmpty(ParameterPassCache.SelectedMapPlaceTitle))
                {
                    // Put title into second record
                    if (NfcRecordModel.RecordItems != null)
                    {
                        // The place title is looked up within the record at the stored index and
                        // set only if that record has a string place title item.
                        var item = NfcRecordModel.RecordItems[ParameterPassCache.AddMapPositionToRecordIndex];
                        var childItem = NfcRecordModel.GetItemInRecord(item, NfcRecordContents.RecordGeoPlaceTitle);
                        if (childItem != null)
                        {
                            var nfcRecordItemString = childItem as NfcRecordItemString;
                            if (nfcRecordItemString != null)
                                nfcRecordItemString.Text = ParameterPassCache.SelectedMapPlaceTitle;
                        }
                    }
                    // The title is only cleared when a place title was given.
                    ParameterPassCache.SelectedMapPlaceTitle = null;
                }
                // The map flag is reset only when a coordinate was present; with a null coordinate
                // the flag stays set.
                ParameterPassCache.AddMapPositionToRecord = false;
            }
            if (ParameterPassCache.AddSelectedBluetoothDevice && ParameterPassCache.SelectedBluetoothDevice != null)
            {
                // Only leading and trailing parentheses are trimmed, e.g. "(00:11:22:33:44:55)"
                // becomes "00:11:22:33:44:55".
                NfcRecordModel.SetTextOfItemIndex(ParameterPassCache.AddBluetoothDeviceAddressToRecordIndex, ParameterPassCache.AddBluetoothMessageType, NfcRecordContents.RecordBtDeviceAddress, ParameterPassCache.SelectedBluetoothDevice.HostName.CanonicalName.Trim(new [] {'(', ')' }));
                NfcRecordModel.SetTextOfItemIndex(ParameterPassCache.AddBluetoothCompleteLocalNameRecordIndex, ParameterPassCache.AddBluetoothMessageType, NfcRecordContents.RecordBtCompleteLocalName, ParameterPassCache.SelectedBluetoothDevice.DisplayName);
                ParameterPassCache.AddSelectedBluetoothDevice = false;
                ParameterPassCache.SelectedBluetoothDevice = null;
            }
        }

        /// <summary>
        /// Static, so pages can call it after the multi-record setting changes; it does nothing
        /// before a record model exists.
        /// </summary>
        public static void AdaptRecordHeaderRemoveVisibleToSettings()
        {
            if (NfcRecordModel != null)
            {
                NfcRecordModel.ModifyRemoveVisibleForHeaderItems(AppSettings.SettingMultiRecord);
            }
        }
        
        /// <summary>
        /// Stores the target record first, because the chooser's result comes back in a separate
        /// callback.
        /// </summary>
        public void StartPhoneNumberChooserTask(int recordItemIndex)
        {
            if (!PrepareChooserTask(recordItemIndex)) 
                return;

            var phoneNumberChooserTask = new PhoneNumberChooserTask();
            phoneNumberChooserTask.Completed += PhoneNumberChooserTask_Completed;
            phoneNumberChooserTask.Show();
        }

        private void PhoneNumberChooserTask_Completed(object sender, PhoneNumberResult e)
        {
            // A cancelled chooser or an empty number leaves the record untouched.
            if(e.TaskResult == TaskResult.OK && !string.IsNullOrEmpty(e.PhoneNumber))
            {
                // The number is written to the item after the chosen header, e.g. header index 2
                // fills index 3.
                NfcRecordModel.SetTextOfItemIndex(ParameterPassCache.AddPhoneOrEmailToRecordIndex + 1, ParameterPassCache.AddPhoneOrEmailToMsgType, NfcRecordContents.RecordTelephone, e.PhoneNumber);
            }
        }

        public void StartEmailAddressChooserTask(int recordItemIndex)
        {
            if (!PrepareChooserTask(recordItemIndex))
                return;

            var emailAddressChooserTask = new EmailAddressChooserTask();
            emailAddressChooserTask.Completed += EmailAddressChooserTask_Completed;
            emailAddressChooserTask.Show();
        }

        /// <summary>
        /// An out-of-range index returns false and no chooser is shown; otherwise the index and the
        /// record's message type are kept for the callback.
        /// </summary>
        private bool PrepareChooserTask(int recordItemIndex)
        {
            if (recordItemIndex < 0 || recordItemIndex >= NfcRecordModel.RecordItems.Count)
                return false;
            ParameterPassCache.AddPhoneOrEmailToRecordIndex = recordItemIndex;
            ParameterPassCache.AddPhoneOrEmailToMsgType = NfcRecordModel.RecordItems[recordItemIndex].MessageType;
            return true;
        }

        private void EmailAddressChooserTask_Completed(object sender, EmailResult e)
        {
            if (e.TaskResult == TaskResult.OK && !string.IsNullOrEmpty(e.Email))
            {
                // Like the phone callback, the address goes into the item following the chosen
                // header.
                NfcRecordModel.SetTextOfItemIndex(ParameterPassCache.AddPhoneOrEmailToRecordIndex + 1, ParameterPassCache.AddPhoneOrEmailToMsgType, NfcRecordContents.RecordMailtoAddress, e.Email);
            }
        }

        /// <summary>
        /// All three removal helpers post their work to the dispatcher, so the models they change
        /// are only touched on the UI thread.
        /// </summary>
        public static void ClearInfoModel()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                NfcInfoModel.RemoveAll();
            });
         }
        public void RemoveFirstRecordFromModel()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                NfcRecordModel.RemoveFirstRecord();
            });
        }
        public void RemoveItemFromModel(NfcRecordItem item)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                NfcRecordModel.RemoveItem(item, true);
            });
        }
        /// <summary>
        /// Returns false and clears the cached list when the record has no content left to add, so
        /// the caller can skip the selection page.
        /// </summary>
        public bool QueryAddChildItemToRecord(NfcRecordItem recordItem)
        {
            // IndexOf gives -1 if the item is not in the model, and that value is passed on as is.
            ParameterPassCache.AddChildItemToRecordIndex = NfcRecordModel.RecordItems.IndexOf(recordItem);
            ParameterPassCache.PossibleChildItemsForRecord = NfcRecordModel.PossibleContentForRecord(ParameterPassCache.AddChildItemToRecordIndex);
            if (!ParameterPassCache.PossibleChildItemsForRecord.Any())
            {
                ParameterPassCache.PossibleChildItemsForRecord = null;
                return false;
            }
            return true;
        }

    #region NFC <-> NFC Model Conversion
        /// <summary>
        /// Returns true only when a message was handed to NfcManager; conversion and publish errors
        /// are reported in dialogs and give false.
        /// </summary>
        public async Task<bool> PublishNdefFromComposer(bool publishToTag)
        {
            try
            {
                // An erase checkbox in the composer replaces the normal message: erasing works
                // only on tags and sends a null message with erase on and lock off.
                if (NfcRecordModelToNdef.ModelContainsEraseTagCheckbox(NfcRecordModel.RecordItems))
                {
                    if (!publishToTag)
                    {
                        ShowErrorDialog(AppResources.ErrorCantPublishTitle, AppResources.ErrorEraseOnlyForTag, null);
                        return false;
                    }
                    return PublishNdef(null, true, true, false);
                }
            }
            catch (Exception e)
            {
                ShowErrorDialog(AppResources.ErrorCantCreateNdefTitle, AppResources.ErrorCantCreateNdef, e);
                return false;
            }
            var sucessfulConvert = await ConvertModelToNdef(true);
            if (sucessfulConvert)
            {
                // SettingsLockTags false sets LockTags always to false (only if the option lock tags was known not to be supported)
                var lockTags = publishToTag && AppSettings.SettingLockTagsByDefault;
                return PublishNdef(ComposedNdefMessage, publishToTag, false, lockTags);
            }
            return false;
        }
        /// <summary>
        /// Gives false without an error when no NfcManager exists yet, e.g. before InitializeNfc
        /// succeeded.
        /// </summary>
        public bool PublishNdef(NdefMessage ndefMessage, bool publishToTag, bool eraseTag, bool lockTag)
        {
            try
            {
                if (NfcManager != null)
                {
                    NfcManager.PublishMessage(ndefMessage, publishToTag, eraseTag, lockTag);
                    return true;
                }
            }
            catch (Exception e)
            {
                ShowErrorDialog(AppResources.ErrorCantPublishTitle, AppResources.ErrorCantPublish, e);
            }
            return false;
        }

        /// <summary>
        /// On success it updates the composed message and the summary; on failure both keep their
        /// earlier values and false is returned.
        /// </summary>
        async Task<bool> ConvertModelToNdef(bool showNdefCreationError)
        {
            try
            {
                var conversionResult = await NfcRecordModelToNdef.ConvertToNdefMessage(NfcRecordModel.RecordItems);
                ComposedNdefMessage = conversionResult.CreatedNdefMessage;
                NfcRecordModel.MessageSummary = conversionResult.MessageSummary;
                return true;
            }
            catch (Exception e)
            {
                if (showNdefCreationError)
                {
                    ShowErrorDialog(AppResources.ErrorCantCreateNdefTitle, AppResources.ErrorCantCreateNdef, e);
                }
            }
            return false;
        }
        /// <summary>
        /// Parses the message into the shared composer model; a null message or a missing model
        /// makes it do nothing.
        /// </summary>
        public static async Task ParseNdefToModel(NdefMessage ndefMessage)
        {
            try
            {
                if (NfcRecordModel != null && ndefMessage != null)
                {
                    var ndefConverter = new NdefParser
                                        {
                                            RecordModel = NfcRecordModel
                                        };
                    await ndefConverter.ParseNdefMessage(ndefMessage, false);
                }
            }
            catch (Exception ex)
            {
                ShowErrorDialog(AppResources.ErrorCantCreateNdefTitle, AppResources.ErrorCantCreateNdef, ex);
            }
        }

        /// <summary>
        /// Being async void, callers cannot await it, so every error, including bad hex input, is
        /// caught and shown in a dialog here.
        /// </summary>
        public static async void ParseNdefHexStringToModel(string ndefAsHex)
        {
            try
            {
                if (!string.IsNullOrEmpty(ndefAsHex))
                {
                    await ParseNdefToModel(NdefMessage.FromByteArray(NfcRecordModelToNdef.HexStringToByteArray(ndefAsHex)));
                }
            }
            catch (Exception ex)
            {
                ShowErrorDialog(AppResources.ErrorCantCreateNdefTitle, AppResources.ErrorCantCreateNdef, ex);
            }
        }
        /// <summary>
        /// Returns either an indexed table with the given number of bytes per row or a flat hex
        /// string, e.g. bytes D1 01 give "D1 01".
        /// </summary>
        public string ConvertToRawByteString(NdefMessage msg, bool tableFormat, bool showOnUi, int tableWidth = 4)
        {
            var byteArray = msg.ToByteArray();
            var ret = tableFormat
                              ? ByteArrayToIndexedHexStringConverter.Convert(byteArray, tableWidth)
                              : BitConverter.ToString(byteArray).Replace("-", " ");
            if (showOnUi)
            {
                // Reuses the NFC event path with a null sender; the raw-bytes event type adds to
                // the log without vibration or reminder counting.
                HandleNfcMsgEvent(null, 
                    new NfcMsgEventArgs(string.Format(AppResources.MsgRawNdefBytes, ret), NfcEventType.NfcMessageRawBytes, msg));
            }

            return ret;
        }
        #endregion

        #region Error Handling

        /// <summary>
        /// The message acts as a format string, and the exception text, if any, fills its {0}
        /// placeholder.
        /// </summary>
        public static void ShowErrorInInfoOrDialog(string title, string message, Exception ex)
        {
            var msgText = ex == null ? message : string.Format(message, ex.Message);
            if (NfcInfoModel == null)
            {
                ShowErrorDialog(title, msgText, null);
                return;
            }
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                NfcInfoModel.AddInfoItem(NfcEventType.NfcStatusError, msgText, null);
            });
        }

        /// <summary>
        /// Builds the text like ShowErrorInInfoOrDialog, and shows the message box on the UI thread
        /// so it can be called from any thread.
        /// </summary>
        public static void ShowErrorDialog(string title, string message, Exception ex)
        {
            var msgText = ex == null ? message : string.Format(message, ex.Message);
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show(msgText, title, MessageBoxButton.OK);
            });
        }
        #endregion

    }
}
