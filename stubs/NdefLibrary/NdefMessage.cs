// Stand-in for the NDEF library used by the phone apps: the NDEF message (a list of records) and its byte layout.
using System;
using System.Collections.Generic;
using System.IO;

namespace NdefLibrary.Ndef
{
    [Serializable]
    public class NdefException : Exception
    {
        public NdefException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// NFC Forum NDEF message. Each record starts with a header byte: MB (0x80) on the first record,
    /// ME (0x40) on the last, CF (0x20) on every chunk but the last, SR (0x10) when the payload length
    /// fits one byte, IL (0x08) when an ID length byte follows, and the TNF in the low three bits.
    /// Then: type length (1 byte), payload length (1 byte if SR, else 4 bytes big-endian),
    /// ID length (1 byte if IL), type, ID, payload.
    /// </summary>
    public class NdefMessage : List<NdefRecord>
    {
        private const byte FlagMb = 0x80, FlagMe = 0x40, FlagCf = 0x20, FlagSr = 0x10, FlagIl = 0x08;

        public byte[] ToByteArray()
        {
            // An empty message is written as one empty record, as the NFC Forum asks.
            if (Count == 0) return new byte[] { FlagMb | FlagMe | FlagSr, 0, 0 };

            using (var stream = new MemoryStream())
            {
                for (int i = 0; i < Count; i++)
                {
                    NdefRecord record = this[i];
                    if (record == null) throw new NdefException("The message contains a null record.");
                    byte[] type = record.Type ?? new byte[0];
                    byte[] id = record.Id ?? new byte[0];
                    byte[] payload = record.Payload ?? new byte[0];
                    if (type.Length > 255) throw new NdefException("The record type is longer than 255 bytes.");
                    if (id.Length > 255) throw new NdefException("The record ID is longer than 255 bytes.");

                    byte header = (byte)((byte)record.TypeNameFormat & 0x07);
                    if (i == 0) header |= FlagMb;
                    if (i == Count - 1) header |= FlagMe;
                    bool shortRecord = payload.Length < 256;
                    if (shortRecord) header |= FlagSr;
                    if (id.Length > 0) header |= FlagIl;

                    stream.WriteByte(header);
                    stream.WriteByte((byte)type.Length);
                    if (shortRecord)
                    {
                        stream.WriteByte((byte)payload.Length);
                    }
                    else
                    {
                        stream.WriteByte((byte)(payload.Length >> 24));
                        stream.WriteByte((byte)(payload.Length >> 16));
                        stream.WriteByte((byte)(payload.Length >> 8));
                        stream.WriteByte((byte)payload.Length);
                    }
                    if (id.Length > 0) stream.WriteByte((byte)id.Length);
                    stream.Write(type, 0, type.Length);
                    stream.Write(id, 0, id.Length);
                    stream.Write(payload, 0, payload.Length);
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads records up to the one with the ME flag (or the end of the data). Chunked records
        /// (CF) are joined into one record: the first chunk gives type and ID, the following chunks
        /// have TNF Unchanged and add their payload.
        /// </summary>
        public static NdefMessage FromByteArray(byte[] rawMessage)
        {
            if (rawMessage == null || rawMessage.Length == 0) throw new NdefException("The NDEF message is empty.");

            var message = new NdefMessage();
            int pos = 0;
            NdefRecord chunked = null;
            MemoryStream chunkPayload = null;
            bool first = true;

            while (pos < rawMessage.Length)
            {
                byte header = rawMessage[pos++];
                if (first && (header & FlagMb) == 0) throw new NdefException("The first record has no message begin flag.");
                var tnf = (NdefRecord.TypeNameFormatType)(header & 0x07);
                bool cf = (header & FlagCf) != 0, sr = (header & FlagSr) != 0, il = (header & FlagIl) != 0, me = (header & FlagMe) != 0;

                int typeLength = ReadByte(rawMessage, ref pos);
                long payloadLength;
                if (sr)
                {
                    payloadLength = ReadByte(rawMessage, ref pos);
                }
                else
                {
                    payloadLength = 0;
                    for (int i = 0; i < 4; i++) payloadLength = (payloadLength << 8) | (uint)ReadByte(rawMessage, ref pos);
                }
                int idLength = il ? ReadByte(rawMessage, ref pos) : 0;
                if (pos + typeLength + idLength + payloadLength > rawMessage.Length)
                    throw new NdefException("The NDEF message ends inside a record.");

                byte[] type = Slice(rawMessage, ref pos, typeLength);
                byte[] id = Slice(rawMessage, ref pos, idLength);
                byte[] payload = Slice(rawMessage, ref pos, (int)payloadLength);

                if (chunked == null)
                {
                    if (tnf == NdefRecord.TypeNameFormatType.Unchanged)
                        throw new NdefException("A record with TNF Unchanged must follow a chunked record.");
                    var record = new NdefRecord
                    {
                        TypeNameFormat = tnf,
                        Type = type.Length > 0 ? type : null,
                        Id = id.Length > 0 ? id : null,
                        Payload = payload
                    };
                    if (cf)
                    {
                        chunked = record;
                        chunkPayload = new MemoryStream();
                        chunkPayload.Write(payload, 0, payload.Length);
                    }
                    else
                    {
                        message.Add(record);
                    }
                }
                else
                {
                    if (tnf != NdefRecord.TypeNameFormatType.Unchanged || typeLength != 0 || idLength != 0)
                        throw new NdefException("A following chunk must have TNF Unchanged and no type or ID.");
                    chunkPayload.Write(payload, 0, payload.Length);
                    if (!cf)
                    {
                        chunked.Payload = chunkPayload.ToArray();
                        message.Add(chunked);
                        chunked = null;
                        chunkPayload = null;
                    }
                }
                first = false;
                if (me) break;
            }
            if (chunked != null) throw new NdefException("The NDEF message ends inside a chunked record.");
            return message;
        }

        private static int ReadByte(byte[] data, ref int pos)
        {
            if (pos >= data.Length) throw new NdefException("The NDEF message ends inside a record header.");
            return data[pos++];
        }

        private static byte[] Slice(byte[] data, ref int pos, int length)
        {
            var result = new byte[length];
            Array.Copy(data, pos, result, 0, length);
            pos += length;
            return result;
        }
    }
}
