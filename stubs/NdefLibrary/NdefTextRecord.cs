// Stand-in for the NDEF library used by the phone apps: the NFC Forum Text record ("T").
using System;
using System.Runtime.Serialization;
using System.Text;

namespace NdefLibrary.Ndef
{
    /// <summary>
    /// Text record, TNF NfcRtd, type "T". Payload: a status byte (bit 7 set for UTF-16, bits 5..0 the
    /// length of the language code), the language code in US-ASCII, then the text in UTF-8 or
    /// UTF-16. UTF-16 text is written big-endian without byte order mark; a mark is honoured on reading.
    /// </summary>
    public class NdefTextRecord : NdefRecord
    {
        public enum TextEncodingType
        {
            Utf8,
            Utf16
        }

        private static readonly byte[] TextTypeBytes = { (byte)'T' };

        public static byte[] TextType
        {
            get { return NdefTools.Copy(TextTypeBytes); }
        }

        private string _text;
        private string _languageCode = "en";
        private TextEncodingType _textEncoding = TextEncodingType.Utf8;

        public NdefTextRecord() : base(TypeNameFormatType.NfcRtd, NdefTools.Copy(TextTypeBytes))
        {
        }

        public NdefTextRecord(NdefRecord other) : base(other)
        {
            if (!IsTextType(other)) throw new NdefException("The record is not a text record.");
            Decode(other.Payload);
        }

        [IgnoreDataMember]
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        [IgnoreDataMember]
        public string LanguageCode
        {
            get { return _languageCode; }
            set { _languageCode = value; }
        }

        [IgnoreDataMember]
        public TextEncodingType TextEncoding
        {
            get { return _textEncoding; }
            set { _textEncoding = value; }
        }

        [IgnoreDataMember]
        public override byte[] Payload
        {
            get { return Encode(); }
            set { Decode(value); }
        }

        internal static bool IsTextType(NdefRecord record)
        {
            return NdefTools.HasType(record, TypeNameFormatType.NfcRtd, TextTypeBytes);
        }

        public override bool CheckIfValid()
        {
            if (_text == null) throw new NdefException("The text is missing.");
            if (string.IsNullOrEmpty(_languageCode)) throw new NdefException("The language code is missing.");
            return base.CheckIfValid();
        }

        private byte[] Encode()
        {
            byte[] language = Encoding.ASCII.GetBytes(_languageCode ?? string.Empty);
            if (language.Length > 63) throw new NdefException("The language code is longer than 63 characters.");
            bool utf16 = _textEncoding == TextEncodingType.Utf16;
            byte[] text = (utf16 ? Encoding.BigEndianUnicode : Encoding.UTF8).GetBytes(_text ?? string.Empty);

            var payload = new byte[1 + language.Length + text.Length];
            payload[0] = (byte)((utf16 ? 0x80 : 0x00) | language.Length);
            Array.Copy(language, 0, payload, 1, language.Length);
            Array.Copy(text, 0, payload, 1 + language.Length, text.Length);
            return payload;
        }

        private void Decode(byte[] payload)
        {
            if (payload == null || payload.Length == 0)
            {
                _text = null;
                return;
            }
            bool utf16 = (payload[0] & 0x80) != 0;
            int languageLength = payload[0] & 0x3F;
            if (1 + languageLength > payload.Length) throw new NdefException("The language code is longer than the text record.");

            _textEncoding = utf16 ? TextEncodingType.Utf16 : TextEncodingType.Utf8;
            _languageCode = Encoding.ASCII.GetString(payload, 1, languageLength);
            int start = 1 + languageLength, length = payload.Length - start;
            if (!utf16)
            {
                _text = Encoding.UTF8.GetString(payload, start, length);
            }
            else if (length >= 2 && payload[start] == 0xFF && payload[start + 1] == 0xFE)
            {
                _text = Encoding.Unicode.GetString(payload, start + 2, length - 2);
            }
            else if (length >= 2 && payload[start] == 0xFE && payload[start + 1] == 0xFF)
            {
                _text = Encoding.BigEndianUnicode.GetString(payload, start + 2, length - 2);
            }
            else
            {
                _text = Encoding.BigEndianUnicode.GetString(payload, start, length);
            }
        }
    }
}
