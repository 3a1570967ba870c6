// Stand-in of the phone's own lasting state across app starts: its storage folder, clock, Wi-Fi, NFC and Bluetooth switches, set by the host.
using System;
using System.Globalization;
using System.IO;

namespace PhoneStandIn
{
    public static partial class Handset
    {
        /// <summary>The app's isolated storage (files and saved settings); kept while the same phone restarts the app or brings it back.</summary>
        public static string StorageFolder;
        /// <summary>How far the phone's clock is ahead of this machine's (days the user let pass).</summary>
        public static TimeSpan ClockAhead;
        /// <summary>NFC as switched in the phone's settings; off, the app finds no proximity device.</summary>
        public static bool NfcOn = true;
        /// <summary>Bluetooth as switched in the phone's settings.</summary>
        public static bool BluetoothOn = true;

        public static DateTime Now { get { return DateTime.Now + ClockAhead; } }

        /// <summary>The phone's region and language.</summary>
        public static string Region = "en-US";

        /// <summary>A fresh phone: empty storage and address book, no position, its clock right, Wi-Fi (its home network), NFC and Bluetooth on, its region the current culture.</summary>
        public static void NewPhone()
        {
            if (StorageFolder == null)
            {
                // One folder for the run, emptied for each new phone; the app's isolated store lies in it too (.NET reads
                // XDG_DATA_HOME before its first use). It goes when the host ends.
                StorageFolder = Path.Combine(Path.GetTempPath(), "phone-storage-" + Environment.ProcessId);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", StorageFolder);
                AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (Directory.Exists(StorageFolder)) Directory.Delete(StorageFolder, true); };
            }
            if (Directory.Exists(StorageFolder)) Directory.Delete(StorageFolder, true);
            Directory.CreateDirectory(StorageFolder);
            ClockAhead = TimeSpan.Zero;
            Latitude = Longitude = null;
            WifiEnabled = true;
            WifiName = "HomeWlan";
            NfcOn = true;
            BluetoothOn = true;
            AddressBook.Clear();
            CultureInfo culture = new CultureInfo(Region);
            // The phone writes times with a plain space before AM/PM, where this machine's ICU data has a narrow one.
            DateTimeFormatInfo f = culture.DateTimeFormat;
            f.LongTimePattern = f.LongTimePattern.Replace('\u202F', ' ');
            f.ShortTimePattern = f.ShortTimePattern.Replace('\u202F', ' ');
            f.FullDateTimePattern = f.FullDateTimePattern.Replace('\u202F', ' ');
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = culture;
        }
    }
}
