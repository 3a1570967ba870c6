/*
 * Carries an NFC event's text, its event type and an optional attached NDEF message to handlers;
 * the message is null when omitted.
 */
using System;
using NdefLibrary.Ndef;

namespace NfcInteractor.Nfc
{
    public class NfcMsgEventArgs : EventArgs
    {
        public NfcMsgEventArgs(string s, NfcEventType et, NdefMessage ndefMessage=null)
        {
            Message = s;
            EventType = et;
            AttachedNdefMessage = ndefMessage;
        }

        public string Message { get; set; }
        public NfcEventType EventType { get; set; }
        public NdefMessage AttachedNdefMessage { get; set; }
    }
}
