/*
 * Maps an NDEF record to an NfcMessageTypes value. It first asks
 * NdefExtensionsTypeCheck.CheckSpecializedType for the record's specialized class, then matches
 * that class against a fixed list of record types. The result comes back through an out parameter,
 * and the return value tells whether a mapping was found.
 */
using NfcInteractor.Nfc;
using NdefExtensions;
using NdefLibrary.Ndef;

namespace NfcInteractor.Ndef
{
    public static class NdefExtensionsTypeConversion
    {
        /// <summary>
        /// Returns false, with msgType left at MsgEmpty, when no specialized type is found and also
        /// when the type is not in the list. Matching uses exact Type equality, so a class derived
        /// from a listed type maps only if the type check returns the listed type itself.
        /// checkForSubtypes is passed through unchanged.
        /// </summary>
        public static bool GetMessageTypeForRecord(this NdefRecord record, bool checkForSubtypes, out NfcMessageTypes msgType)
        {
            msgType = NfcMessageTypes.MsgEmpty;



            var recordType = NdefExtensionsTypeCheck.CheckSpecializedType(record, checkForSubtypes);
            if (recordType == null)
                return false;


            if (recordType == typeof(NdefSmsRecord))
                msgType = NfcMessageTypes.MsgSms;
            else if (recordType == typeof(NdefMailtoRecord))
                msgType = NfcMessageTypes.MsgMailto;
            else if (recordType == typeof(NdefTelRecord))
                msgType = NfcMessageTypes.MsgTel;

            else if (recordType == typeof(NdefWindowsSettingsRecord))
                msgType = NfcMessageTypes.MsgWindowsSettings;
            else if (recordType == typeof(NdefWpSettingsRecord))
                msgType = NfcMessageTypes.MsgWpSettings;
            else if (recordType == typeof(NdefSpotifyRecord))
                msgType = NfcMessageTypes.MsgSpotify;

            else if (recordType == typeof(NdefUriRecord))
                msgType = NfcMessageTypes.MsgUri;
            else if (recordType == typeof(NdefTextRecord))
                msgType = NfcMessageTypes.MsgText;
            else if (recordType == typeof(NdefSpRecord))
                msgType = NfcMessageTypes.MsgSmartPoster;

            else if (recordType == typeof(NdefLaunchAppRecord))
                msgType = NfcMessageTypes.MsgLaunchApp;
            else if (recordType == typeof(NdefAndroidAppRecord))
                msgType = NfcMessageTypes.MsgAndroidAppRecord;
            else if (recordType == typeof(NdefVcardRecord))
                msgType = NfcMessageTypes.MsgBusinessCard;

            else if (recordType == typeof(NdefBtSecureSimplePairingRecord))
                msgType = NfcMessageTypes.MsgBtSecureSimplePairing;
            else if (recordType == typeof(NdefHandoverSelectRecord))
                msgType = NfcMessageTypes.MsgHandoverSelect;

            else
                return false;


            return true;
        }

    }
}
