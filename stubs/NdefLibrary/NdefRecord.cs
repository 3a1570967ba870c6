// Stand-in for the NDEF library used by the phone apps: the plain NDEF record and the detection of specialised record types.
using System;
using System.Text;

namespace NdefLibrary.Ndef
{
    public class NdefRecord
    {
        /// <summary>The three TNF bits of the record header; the values are the NFC Forum codes (int, as callers test a picker's index against it).</summary>
        public enum TypeNameFormatType
        {
            Empty = 0x00,
            NfcRtd = 0x01,
            Mime = 0x02,
            Uri = 0x03,
            ExtRtd = 0x04,
            Unknown = 0x05,
            Unchanged = 0x06,
            Reserved = 0x07
        }

        private byte[] _type;
        private byte[] _payload;

        public TypeNameFormatType TypeNameFormat { get; set; }

        public virtual byte[] Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public byte[] Id { get; set; }

        /// <summary>Specialised records build the payload from their fields and parse it back when it is set.</summary>
        public virtual byte[] Payload
        {
            get { return _payload; }
            set { _payload = value; }
        }

        public NdefRecord()
        {
            TypeNameFormat = TypeNameFormatType.Empty;
        }

        public NdefRecord(TypeNameFormatType tnf, byte[] type)
        {
            TypeNameFormat = tnf;
            _type = type;
        }

        /// <summary>Copies header, type, ID and payload of another record; the specialised records parse the payload.</summary>
        protected NdefRecord(NdefRecord other)
        {
            if (other == null) throw new NdefException("No record given.");
            TypeNameFormat = other.TypeNameFormat;
            _type = NdefTools.Copy(other.Type);
            Id = NdefTools.Copy(other.Id);
            _payload = NdefTools.Copy(other.Payload);
        }

        /// <summary>Checks the record header rules of the NFC Forum; throws NdefException when they are broken.</summary>
        public virtual bool CheckIfValid()
        {
            int typeLength = Type == null ? 0 : Type.Length;
            int idLength = Id == null ? 0 : Id.Length;
            byte[] payload = Payload;
            int payloadLength = payload == null ? 0 : payload.Length;

            switch (TypeNameFormat)
            {
                case TypeNameFormatType.Empty:
                    if (typeLength > 0 || idLength > 0 || payloadLength > 0)
                        throw new NdefException("An empty record must not have a type, an ID or a payload.");
                    break;
                case TypeNameFormatType.NfcRtd:
                case TypeNameFormatType.Mime:
                case TypeNameFormatType.Uri:
                case TypeNameFormatType.ExtRtd:
                    if (typeLength == 0)
                        throw new NdefException("The record type is missing.");
                    break;
                case TypeNameFormatType.Unknown:
                    if (typeLength > 0)
                        throw new NdefException("A record of unknown type must not have a type.");
                    break;
                case TypeNameFormatType.Unchanged:
                    throw new NdefException("The type name format Unchanged is only allowed in the chunks of a record.");
                default:
                    throw new NdefException("The type name format is reserved.");
            }
            if (typeLength > 255) throw new NdefException("The record type is longer than 255 bytes.");
            if (idLength > 255) throw new NdefException("The record ID is longer than 255 bytes.");
            return true;
        }

        /// <summary>
        /// Returns the class that reads this record, or null when none does. With checkForSubtypes,
        /// URI and smart poster records are looked at more closely: SMS, mailto and tel URIs, and in
        /// URI records NearSpeak and the settings URIs, give their own classes.
        /// </summary>
        public Type CheckSpecializedType(bool checkForSubtypes)
        {
            switch (TypeNameFormat)
            {
                case TypeNameFormatType.NfcRtd:
                    if (NdefUriRecord.IsRecordType(this))
                    {
                        if (checkForSubtypes)
                        {
                            string uri = TryDecodeUri();
                            if (NdefNearSpeakRecord.IsNearSpeakUri(uri)) return typeof(NdefNearSpeakRecord);
                            if (NdefWindowsSettingsRecord.IsSettingsUri(uri)) return typeof(NdefWindowsSettingsRecord);
                            if (NdefWpSettingsRecord.IsSettingsUri(uri)) return typeof(NdefWpSettingsRecord);
                            Type smartType = SmartUriSubtype(uri);
                            if (smartType != null) return smartType;
                        }
                        return typeof(NdefUriRecord);
                    }
                    if (NdefSpRecord.IsSpType(this))
                    {
                        if (checkForSubtypes)
                        {
                            string uri = null;
                            try { uri = new NdefSpRecord(this).Uri; }
                            catch (NdefException) { }
                            Type smartType = SmartUriSubtype(uri);
                            if (smartType != null) return smartType;
                        }
                        return typeof(NdefSpRecord);
                    }
                    if (NdefTextRecord.IsTextType(this)) return typeof(NdefTextRecord);
                    if (NdefSpActRecord.IsActType(this)) return typeof(NdefSpActRecord);
                    if (NdefSpSizeRecord.IsSizeType(this)) return typeof(NdefSpSizeRecord);
                    if (NdefSpMimeTypeRecord.IsMimeTypeType(this)) return typeof(NdefSpMimeTypeRecord);
                    if (NdefHandoverSelectRecord.IsHandoverSelectType(this)) return typeof(NdefHandoverSelectRecord);
                    return null;
                case TypeNameFormatType.Mime:
                    if (NdefVcardRecord.IsRecordType(this)) return typeof(NdefVcardRecord);
                    if (NdefBtSecureSimplePairingRecord.IsBtOobType(this)) return typeof(NdefBtSecureSimplePairingRecord);
                    return null;
                case TypeNameFormatType.ExtRtd:
                    if (NdefLaunchAppRecord.IsLaunchAppType(this)) return typeof(NdefLaunchAppRecord);
                    if (NdefAndroidAppRecord.IsAndroidAppType(this)) return typeof(NdefAndroidAppRecord);
                    if (NdefNokiaAccessoriesRecord.IsNokiaAccessoriesType(this)) return typeof(NdefNokiaAccessoriesRecord);
                    return null;
                default:
                    return null;
            }
        }

        private string TryDecodeUri()
        {
            try { return NdefUriRecord.DecodeUri(Payload); }
            catch (NdefException) { return null; }
        }

        private static Type SmartUriSubtype(string uri)
        {
            if (NdefSmsRecord.IsSmsUri(uri)) return typeof(NdefSmsRecord);
            if (NdefMailtoRecord.IsMailtoUri(uri)) return typeof(NdefMailtoRecord);
            if (NdefTelRecord.IsTelUri(uri)) return typeof(NdefTelRecord);
            return null;
        }
    }

    internal static class NdefTools
    {
        public static byte[] Ascii(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }

        public static byte[] Copy(byte[] data)
        {
            return data == null ? null : (byte[])data.Clone();
        }

        public static bool SameBytes(byte[] a, byte[] b)
        {
            if (a == null || b == null) return a == b;
            if (a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++) if (a[i] != b[i]) return false;
            return true;
        }

        public static bool HasType(NdefRecord record, NdefRecord.TypeNameFormatType tnf, byte[] type)
        {
            return record != null && record.TypeNameFormat == tnf && SameBytes(record.Type, type);
        }

        /// <summary>MIME and external type names compare without regard to case.</summary>
        public static bool HasTypeIgnoreCase(NdefRecord record, NdefRecord.TypeNameFormatType tnf, string type)
        {
            if (record == null || record.TypeNameFormat != tnf || record.Type == null) return false;
            return string.Equals(Encoding.ASCII.GetString(record.Type), type, StringComparison.OrdinalIgnoreCase);
        }

        public static bool StartsWithScheme(string uri, string scheme)
        {
            return uri != null && uri.StartsWith(scheme, StringComparison.OrdinalIgnoreCase);
        }

        public static string Unescape(string text)
        {
            return text == null ? null : Uri.UnescapeDataString(text);
        }

        public static string Escape(string text)
        {
            return string.IsNullOrEmpty(text) ? string.Empty : Uri.EscapeDataString(text);
        }
    }
}
