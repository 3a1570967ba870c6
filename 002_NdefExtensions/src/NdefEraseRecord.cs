using NdefLibrary.Ndef;
using System;

namespace NdefExtensions
{
    /// <summary>
    /// This custom NDEF record is used to "erase" the data 
    /// (overwriting all data on the tag with such a record).
    /// </summary>
    public class NdefEraseRecord : NdefRecord
    {
        public NdefEraseRecord() : base(NdefLibrary.Ndef.NdefRecord.TypeNameFormatType.Unknown, null) { }

        public void FillPayloadWithRandomData(int targetDataSize, bool targetDataSizeIncludesNdefMsg)
        {
            int realSize = targetDataSize;
            if (targetDataSizeIncludesNdefMsg)
            {
                // Reduct the length of the target size by the header of the NDEF message.
                const int ndefMsgHeaderSize = 3; 
                // Above 261 bytes the message header is taken as twice the short size (6 bytes),
                // so 300 leaves a 294-byte payload.
                if (targetDataSize > 261)
                {
                    // Use "Long NDEF Message" (3 byte length)
                    realSize = targetDataSize - ndefMsgHeaderSize * 2;
                }
                else if (targetDataSize >= 259)
                {
                    throw new NdefException("Not possible to create a message with one record and a total size of 259, 260 or 261 bytes.");
                }
                else
                {
                    // Use "Short NDEF Message" (1 byte length)
                    realSize = targetDataSize - ndefMsgHeaderSize;
                } 
            }
            // Reached only when the target is below 3 bytes, or when the size already excluded the
            // header and was negative.
            if (realSize < 0)
            {
                throw new NdefException("Target size for erase record is too small.");
            }

            // Set the payload
            Payload = new byte[realSize];
            // The filler only needs to overwrite old tag data, so the non-cryptographic Random is
            // used.
            Random rand = new System.Random();
            rand.NextBytes(Payload);
        }
    }
}
