// Stand-in of the phone's storage across app starts: the app's isolated store (files) lives in a folder of this run, emptied at each start; a restart the host asks for keeps the store and the saved settings.
using System;
using System.IO;

namespace PhoneStandIn
{
    public static partial class Driver
    {
        private static string storageRoot;

        /// <summary>True while an app restarts with what it stored.</summary>
        internal static bool KeepStorage { get; private set; }

        /// <summary>Points the isolated store at this run's folder (once, before its first use) and empties it unless kept.</summary>
        private static void PrepareStorage()
        {
            if (storageRoot == null)
            {
                storageRoot = Path.Combine(Path.GetTempPath(), "phone-storage-" + Environment.ProcessId);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", storageRoot);
                AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (Directory.Exists(storageRoot)) Directory.Delete(storageRoot, true); };
            }
            if (!KeepStorage && Directory.Exists(storageRoot)) Directory.Delete(storageRoot, true);
        }

        /// <summary>The app starts again after it was closed: its files and saved settings stay.</summary>
        public static void Restart(Type appType, Uri launchUri)
        {
            KeepStorage = true;
            try { Launch(appType, launchUri); }
            finally { KeepStorage = false; }
        }
    }
}
