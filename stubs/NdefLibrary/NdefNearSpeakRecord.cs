// Stand-in for the NDEF library used by the phone apps: the NearSpeak voice message, a URI record that the apps tell apart from others.
namespace NdefLibrary.Ndef
{
    /// <summary>
    /// NearSpeak voice message as a URI record. The URI form is chosen here: "nearspeak:" and the
    /// message. The apps only detect it and list its kinds; reading it is left to the NearSpeak app.
    /// </summary>
    public class NdefNearSpeakRecord : NdefUriRecord
    {
        public enum NfcNearSpeakType
        {
            Cloud,
            Offline,
            OfflineMulti,
            CloudOfflinePreferCloud,
            CloudOfflinePreferOffline,
            BusinessCard
        }

        private const string Scheme = "nearspeak:";

        public static bool IsRecordType(NdefRecord record)
        {
            return NdefUriRecord.IsRecordType(record) && IsNearSpeakUri(DecodeUri(record.Payload));
        }

        internal static bool IsNearSpeakUri(string uri)
        {
            return NdefTools.StartsWithScheme(uri, Scheme);
        }
    }
}
