/*
 * Two enums: NfcEventType lists the status, device arrival and departure, tag, message,
 * parse-error and write-outcome events, and NfcMessageTypes gives each composable message kind a
 * fixed integer.
 */
namespace NfcInteractor.Nfc
{
    public enum NfcEventType
    {
        NfcStatusInitialized,
        NfcStatusUpdate,
        NfcStatusError,
        NfcErrorHelp,
        NfcDeviceArrived,
        NfcDeviceDeparted,
        NfcTag,
        NfcMessage,
        NfcMessageRawBytes,
        NfcMessageParseError,
        NfcMessageWritten,
        NfcMessageWriteError,
    }

    /// <summary>
    /// The values are explicit because the help page is opened with (int)MessageType in its query
    /// string, so renumbering a member changes which help it shows.
    /// </summary>
    public enum NfcMessageTypes
    {
        MsgSmartPoster = 0,
        MsgUri = 1,
        MsgText = 2,
        MsgSms = 3,
        MsgTel = 4,
        MsgBusinessCard = 5,
        MsgSocialNetwork = 6,
        MsgGeo = 7,
        MsgStore = 8,
        MsgImage = 9,
        MsgCustom = 10,
        MsgAnnotatedUrl = 11,
        MsgCombination = 12,
        MsgNfcAutostart = 13,
        MsgLaunchApp = 14,
        MsgAndroidAppRecord = 15,
        MsgNokiaAccessories = 16,
        MsgNearSpeak = 17,
        MsgWpSettings = 18,
        MsgMailto = 19,
        MsgLaunchSystemApp = 20,
        MsgNdefImporter = 21,
        MsgSpotify = 22,
        MsgNokiaMusic = 23,
        MsgEmpty = 24,
        MsgVoiceBusinessCard = 25,
        MsgBtSecureSimplePairing = 26,
        MsgHandoverSelect = 27,
        MsgHandoverError = 28,
        MsgHandoverAlternativeCarrier = 29,
        MsgBluetoothWizard = 30,
        MsgWindowsSettings = 31,
    }
}
