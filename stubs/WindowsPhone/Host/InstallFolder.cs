// Stand-in of the app's install folder: the app runs in a folder of this run holding its manifest (WMAppManifest.xml), as the phone's app folder does.
using System;
using System.IO;

namespace PhoneStandIn
{
    public static partial class Driver
    {
        /// <summary>Makes a folder holding the app's manifest (from its resources) the current one.</summary>
        private static void EnterInstallFolder(Type appType)
        {
            string folder = Path.Combine(Path.GetTempPath(), "phone-install-" + Environment.ProcessId, appType.Assembly.GetName().Name);
            Directory.CreateDirectory(folder);
            using (Stream manifest = appType.Assembly.GetManifestResourceStream("WMAppManifest.xml"))
            {
                if (manifest != null)
                    using (FileStream copy = File.Create(Path.Combine(folder, "WMAppManifest.xml"))) manifest.CopyTo(copy);
            }
            Directory.SetCurrentDirectory(folder);
        }
    }
}
