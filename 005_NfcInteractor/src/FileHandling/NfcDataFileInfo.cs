using System;

namespace NfcInteractor.FileHandling
{
    /// <summary>
    /// What the list of saved tags shows of one saved file, read from its first lines.
    /// </summary>
    public class NfcDataFileInfo
    {
        public string FileName { get; set; }
        public string FullPath { get; set; }
        public string TagTitle { get; set; }
        public int IconNum { get; set; }
        public DateTimeOffset DateCreated { get; set; }
        public uint NdefVersion { get; set; }
    }
}
