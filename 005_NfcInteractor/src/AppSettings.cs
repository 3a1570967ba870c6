/*
 * Wraps the application's isolated storage settings dictionary as typed properties, each pairing a
 * string key with a default value. Every getter goes through GetValueOrDefault, which returns the
 * stored value cast to the property type, or the default when the key is absent, so reading never
 * writes anything. Every setter goes through AddOrUpdateValue and calls Save when that returns
 * true, so an assignment is persisted immediately. Instances created outside the design tool all
 * use the same ApplicationSettings store, so a value set through one instance is visible through
 * any other.
 */
using Microsoft.Phone.Info;
using System;
using System.ComponentModel;
using System.Device.Location;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;

namespace NfcInteractor
{
    public class AppSettings
    {
        /// <summary>
        /// Three-state result for tag locking. NotTested is what reads back until a value is
        /// stored, so callers can tell an untested device from one recorded as NoSupport or
        /// Supported.
        /// </summary>
        public enum LockTagsSupportedOptions
        {
            NotTested,
            NoSupport,
            Supported
        };

        /// <summary>
        /// Also the fallback that SettingsVersion returns when no version key is stored, so a
        /// missing key reads as 18. IsVersionDefined is the only way here to tell that case apart
        /// from a stored 18.
        /// </summary>
        private const int SettingsVersionDefault = 18;
        /// <summary>
        /// Stays null in the design tool because the constructor assigns it only at runtime, and
        /// every accessor below dereferences it.
        /// </summary>
        private IsolatedStorageSettings _settings;
	

	/// <summary>
	/// Publishes the same value as a static, so it can be compared with the stored SettingsVersion
	/// without an instance.
	/// </summary>
	public static readonly int CurSettingsVersion = SettingsVersionDefault;
	public static readonly int CurNdefDataVersion = 4;

        /// <summary>
        /// These strings are the dictionary keys. Renaming one leaves any previously stored value
        /// unreachable, and its property falls back to its default.
        /// </summary>
        const string SettingMultiRecordKeyName = "SettingMultiRecord";
        const string SettingRememberComposerKeyName = "SettingRememberComposer";
        const string SettingShowHeaderButtonsKeyName = "SettingHeaderButtons";
        const string SettingEndlessWriteKeyName = "SettingEndlessWrite";
        const string SettingShowInstructionsAtStartKeyName = "SettingShowInstructionsAtStart";
        const string SettingCopyToClipboardKeyName = "SettingCopyToClipboard";
        const string SettingShowRecordIdKeyName = "SettingShowRecordId";
        const string SettingShowHelpKeyName = "ShowHelp";
        const string SettingHapticFeedbackKeyName = "SettingHapticFeedback";
        const string SettingUseLocationKeyName = "SettingUseLocation";
        const string CountTagsWrittenKeyName = "CountTagsWritten";
        const string CountTagsReadKeyName = "CountTagsRead";
        const string LastMapPositionKeyName = "LastMapPosition";
        const string SettingsVersionKeyName = "SettingsVersion";
        const string SettingLockTagsByDefaultKeyName = "SettingLockTagsByDefault";
        const string SettingLockTagsSupportedKeyName = "LockTagsSupported";

        // Defaults
        const bool SettingMultiRecordDefault = false;
        const bool SettingRememberComposerDefault = true;
        const bool SettingShowHeaderButtonsDefault = false;
        const bool SettingEndlessWriteDefault = true;
        const bool SettingShowInstructionsAtStartDefault = true;
        const bool SettingCopyToClipboardDefault = false;
        const bool SettingShowRecordIdDefault = false;
        const bool SettingShowHelpDefault = true;
        const bool SettingHapticFeedbackDefault = true;
        const bool SettingUseLocationDefault = true;
        const int CountTagsWrittenDefault = 0;
        const int CountTagsReadDefault = 0;
        /// <summary>
        /// A null default means LastMapPosition reads null until a position has been stored.
        /// </summary>
        GeoCoordinate LastMapPositionDefault = null;
        const bool SettingLockTagsByDefaultDefault = false;
        const LockTagsSupportedOptions SettingLockTagsSupportedDefault = LockTagsSupportedOptions.NotTested;

        /// <summary>
        /// Public limits exposed as constants. Nothing in this class checks them against
        /// CountTagsRead or CountTagsWritten.
        /// </summary>
        public const int TrialMaxReadTags = 20;
        public const int TrialMaxWriteTags = 10;

        public const string MapServiceApplicationId = "YOUR_MAP_SERVICE_APPLICATION_ID";
        public const string MapServiceAuthenticationToken = "YOUR_MAP_SERVICE_AUTHENTICATION_TOKEN";

        /// <summary>
        /// In the design tool the store is never opened, so _settings stays null there.
        /// </summary>
        public AppSettings()
        {
            // Get the settings for this application on this device.
            if (!DesignerProperties.IsInDesignTool)
            {
                _settings = IsolatedStorageSettings.ApplicationSettings;
            }

        }

        /// <summary>
        /// Update a setting value for our application. If the setting does not
        /// exist, then add the setting.
        /// </summary>
        /// <returns>true if the value is changed</returns>
        public bool AddOrUpdateValue(string key, Object value)
        {
            // Starts false, so an existing key whose stored value compares equal returns false and
            // the calling setter skips Save.
            bool valueChanged = false;
            // If the key exists
            if (_settings.Contains(key))
            {
                // If the value has changed
                if (_settings[key] != value)
                {
                    // Store the new value
                    _settings[key] = value;
                    valueChanged = true;
                }
            }
            // Otherwise create the key.
            else
            {
                // A missing key is added and reported as a change. For example, the first
                // assignment CountTagsRead = 1 on a fresh store creates the key and triggers Save.
                _settings.Add(key, value);
                valueChanged = true;
            }
            return valueChanged;
        }

        /// <summary>
        /// Get the current value of the setting, or if it is not found, return the 
        /// default value.
        /// </summary>
        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            T value;

            // If the key exists, retrieve the value.
            if (_settings.Contains(key))
            {
                // This is an unboxing cast, so a stored value of another type throws
                // InvalidCastException instead of falling back to the default. For example, a key
                // holding an int that is read as bool throws.
                value = (T)_settings[key];
            }
            // Otherwise, use the default value.
            else
            {
                // Only an absent key yields the default. A present key holding null comes back as
                // null for reference types such as GeoCoordinate.
                value = defaultValue;
            }

            return value;
        }

        private bool IsKeyDefined(string key)
        {
            return _settings.Contains(key);
        }

        /// <summary>
        /// Checks only whether the key exists, not its value. The SettingsVersion getter cannot
        /// tell a stored 18 from a missing key.
        /// </summary>
        public bool IsVersionDefined()
        {
            return IsKeyDefined(SettingsVersionKeyName);
        }

        /// <summary>
        /// Save the settings.
        /// </summary>
        public void Save()
        {
            // Writes the whole dictionary to isolated storage. The property setters already call
            // this after each change, but direct callers of AddOrUpdateValue must call it
            // themselves to persist.
            _settings.Save();
        }

        /// <summary>
        /// Each property below follows the same pattern. The getter reads with its own default, and
        /// the setter stores the value and saves when AddOrUpdateValue returns true.
        /// </summary>
        public bool SettingMultiRecord
        {
            get
            {
                return GetValueOrDefault<bool>(SettingMultiRecordKeyName, SettingMultiRecordDefault);
            }
            set
            {
                if (AddOrUpdateValue(SettingMultiRecordKeyName, value))
                {
                    Save();
                }
            }
        }

        public bool SettingRememberComposer
        {
            get
            {
                return GetValueOrDefault<bool>(SettingRememberComposerKeyName, SettingRememberComposerDefault);
            }
            set
            {
                if (AddOrUpdateValue(SettingRememberComposerKeyName, value))
                {
                    Save();
                }
            }
        }

        public bool SettingShowHeaderButtons
        {
            get
            {
                return GetValueOrDefault<bool>(SettingShowHeaderButtonsKeyName, SettingShowHeaderButtonsDefault);
            }
            set
            {
                if (AddOrUpdateValue(SettingShowHeaderButtonsKeyName, value))
                {
                    Save();
                }
            }
        }

        public bool SettingEndlessWrite
        {
            get
            {
                return GetValueOrDefault<bool>(SettingEndlessWriteKeyName, SettingEndlessWriteDefault);
            }
            set
            {
                if (AddOrUpdateValue(SettingEndlessWriteKeyName, value))
                {
                    Save();
                }
            }
        }

        public bool SettingShowInstructionsAtStart
        {
            get
            {
                return GetValueOrDefault<bool>(SettingShowInstructionsAtStartKeyName, SettingShowInstructionsAtStartDefault);
            }
            set
            {
                if (AddOrUpdateValue(SettingShowInstructionsAtStartKeyName, value))
                {
                    Save();
                }
            }
        }

        public bool SettingCopyToClipboard
        {
            get
            {
                return GetValueOrDefault<bool>(SettingCopyToClipboardKeyName, SettingCopyToClipboardDefault);
            }
            set
            {
                if (AddOrUpdateValue(SettingCopyToClipboardKeyName, value))
                {
                    Save();
                }
            }
        }

        public bool SettingShowRecordId
        {
            get
            {
                return GetValueOrDefault<bool>(SettingShowRecordIdKeyName, SettingShowRecordIdDefault);
            }
            set
            {
                if (AddOrUpdateValue(SettingShowRecordIdKeyName, value))
                {
                    Save();
                }
            }
        }

        public bool SettingShowHelp
        {
            get
            {
                return GetValueOrDefault<bool>(SettingShowHelpKeyName, SettingShowHelpDefault);
            }
            set
            {
                if (AddOrUpdateValue(SettingShowHelpKeyName, value))
                {
                    Save();
                }
            }
        }

        public bool SettingHapticFeedback
        {
            get
            {
                return GetValueOrDefault<bool>(SettingHapticFeedbackKeyName, SettingHapticFeedbackDefault);
            }
            set
            {
                if (AddOrUpdateValue(SettingHapticFeedbackKeyName, value))
                {
                    Save();
                }
            }
        }

        public bool SettingUseLocation
        {
            get
            {
                return GetValueOrDefault<bool>(SettingUseLocationKeyName, SettingUseLocationDefault);
            }
            set
            {
                if (AddOrUpdateValue(SettingUseLocationKeyName, value))
                {
                    Save();
                }
            }
        }

        public bool SettingLockTagsByDefault
        {
            get
            {
                return GetValueOrDefault<bool>(SettingLockTagsByDefaultKeyName, SettingLockTagsByDefaultDefault);
            }
            set
            {
                if (AddOrUpdateValue(SettingLockTagsByDefaultKeyName, value))
                {
                    Save();
                }
            }
        }

        /// <summary>
        /// The enum value itself is stored, so reading it back uses the enum type. NotTested is
        /// returned until a result has been stored.
        /// </summary>
        public LockTagsSupportedOptions SettingLockTagsSupported
        {
            get
            {
                return GetValueOrDefault<LockTagsSupportedOptions>(SettingLockTagsSupportedKeyName, SettingLockTagsSupportedDefault);
            }
            set
            {
                if (AddOrUpdateValue(SettingLockTagsSupportedKeyName, value))
                {
                    Save();
                }
            }
        }

        /// <summary>
        /// A caller that increments this on a fresh store reads 0, assigns 1, and the setter adds
        /// the key and saves.
        /// </summary>
        public int CountTagsWritten
        {
            get
            {
                return GetValueOrDefault<int>(CountTagsWrittenKeyName, CountTagsWrittenDefault);
            }
            set
            {
                if (AddOrUpdateValue(CountTagsWrittenKeyName, value))
                {
                    Save();
                }
            }
        }

        /// <summary>
        /// Works like CountTagsWritten: 0 until the first assignment, and each assignment goes
        /// through AddOrUpdateValue and Save.
        /// </summary>
        public int CountTagsRead
        {
            get
            {
                return GetValueOrDefault<int>(CountTagsReadKeyName, CountTagsReadDefault);
            }
            set
            {
                if (AddOrUpdateValue(CountTagsReadKeyName, value))
                {
                    Save();
                }
            }
        }

        public GeoCoordinate LastMapPosition
        {
            get
            {
                return GetValueOrDefault<System.Device.Location.GeoCoordinate>(LastMapPositionKeyName, LastMapPositionDefault);
            }
            set
            {
                if (AddOrUpdateValue(LastMapPositionKeyName, value))
                {
                    Save();
                }
            }
        }

        /// <summary>
        /// Reads 18 both when the key is absent and when 18 is stored. Use IsVersionDefined first,
        /// then compare with CurSettingsVersion.
        /// </summary>
        public int SettingsVersion
        {
            get
            {
                return GetValueOrDefault<int>(SettingsVersionKeyName, SettingsVersionDefault);
            }
            set
            {
                if (AddOrUpdateValue(SettingsVersionKeyName, value))
                {
                    Save();
                }
            }
        }

        public static bool IsDarkTheme()
        {
            return true;
        }
    }
}
