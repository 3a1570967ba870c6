using NdefLibrary.Ndef;

namespace nfc_Commander
{
    /// <summary>
    /// A tag as read: the records of its NDEF message.
    /// </summary>
    public class NFCtag
    {
        public NdefMessage records;
    }
}
