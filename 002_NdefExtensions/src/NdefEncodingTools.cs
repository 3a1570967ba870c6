/*
 * Stores text on a stream behind a length prefix that is itself written as text, in one of two
 * forms: a single character from a 64-character digit alphabet for lengths below 64 bytes, or four
 * Base64 characters that carry a 24-bit big-endian length. Each writer emits the prefix first and
 * then the UTF-8 text bytes. Its matching reader must start at that same stream position to
 * consume them in the same order.
 */
using System;
using System.IO;
using System.Text;

namespace NdefExtensions
{
    internal class NdefEncodingTools
    {
        /// <summary>
        /// UTF-8 encodes both the text and the prefix characters; every prefix character is ASCII,
        /// so each one takes exactly one byte on the stream.
        /// </summary>
        private static readonly Encoding EncodingToUse = Encoding.UTF8;
        private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz-_";
        /// <summary>
        /// Radix is 64, the count of characters in Digits; a character's position in that string is
        /// its digit value.
        /// </summary>
        internal static readonly int Radix = Digits.Length;

        #region Helper Methods to Read and Write
        internal static string Read1ByteLengthTextFromStream(BinaryReader mr)
        {
            // One byte is read and turned into one character whose digit value is the length, e.g.
            // 'G' sits at position 16, so 16 text bytes are then read.
            int length = (int)Own64ToDecimalSystem((EncodingToUse.GetString(new byte[]{mr.ReadByte()}, 0, 1)));
            byte[] textBytes = mr.ReadBytes(length);
            return EncodingToUse.GetString(textBytes, 0, textBytes.Length);
        }
        internal static void Write1ByteLengthTextToStream(string text, Stream m)
        {
            byte[] textBytes = EncodingToUse.GetBytes(text);
            // Lengths of 64 bytes or more would produce two or more digits, which the one-byte reader
            // cannot read back (e.g. 70 bytes gives "16"), so they are rejected.
            if (textBytes.Length >= Radix)
            {
                throw new ArgumentException("Text is too long for a one-byte length prefix.", "text");
            }
            // For lengths 1 to 63 this gives a single character, and a length of 0 gives "0", so
            // the prefix is always one byte here.
            string encodedLength = DecimalToOwn64System(textBytes.Length);
            byte[] encodedLengthBytes = EncodingToUse.GetBytes(encodedLength);
            m.Write(encodedLengthBytes, 0, encodedLengthBytes.Length);
            m.Write(textBytes, 0, textBytes.Length);
        }
        internal static string Read4ByteLengthTextFromStream(BinaryReader mr)
        {
            // These 4 characters are in fact 3 bytes converted to Base64 encoding:
            byte[] lengthTriple = Convert.FromBase64String(EncodingToUse.GetString(mr.ReadBytes(4), 0, 4).Replace('_', '+').Replace('-', '/'));
            // The three decoded bytes are joined high byte first, so "AAEs" decodes to 0x00, 0x01,
            // 0x2C, i.e. 300; the largest length that can be expressed is 16,777,215.
            uint length = (uint)lengthTriple[0] << 16;
            length |= (uint)lengthTriple[1] << 8;
            length |= (uint)lengthTriple[2];

            byte[] textBytes = mr.ReadBytes((int)length);
            return EncodingToUse.GetString(textBytes, 0, textBytes.Length);
        }
        internal static void Write4ByteLengthTextToStream(string text, Stream m)
        {
            byte[] textBytes = EncodingToUse.GetBytes(text);
            uint length = (uint)textBytes.Length;
            byte[] lengthTriple = new byte[3];
            // The length is split high byte first to match the reader's shifts; three bytes encode
            // to exactly four Base64 characters with no '=' padding, which keeps the prefix at
            // four bytes.
            lengthTriple[0] = (byte)(length >> 16);
            lengthTriple[1] = (byte)(length >> 8);
            lengthTriple[2] = (byte)(length & 0xff);
            // encode those 3 bytes to base64 using the url encoding save characters, but the '+' and '/' -> '_' and '-'
            string encodedLength = Convert.ToBase64String(lengthTriple).Replace('+', '_').Replace('/', '-');
            byte[] encodedLengthBytes = EncodingToUse.GetBytes(encodedLength);

            m.Write(encodedLengthBytes, 0, encodedLengthBytes.Length);
            m.Write(textBytes, 0, textBytes.Length);
        }
        #endregion
        #region Helper Methods for 64 Character System
        internal static string DecimalToOwn64System(long decimalNumber)
        {
            if (decimalNumber == 0)
            {
                return "0";
            }
            // Digits are filled from the end of the buffer, least significant first, e.g. 80 gives
            // 80 % 64 = 16 ('G'), then 1 ('1'), read out as "1G".
            const int bufferSize = 65;
            var index = bufferSize - 1;
            // The sign is dropped, so a negative number is written as its magnitude.
            var i = Math.Abs(decimalNumber);
            var charBuffer = new char[bufferSize];

            while (i != 0)
            {
                int targetIndex = (int)(i % Radix);
                charBuffer[index--] = Digits[targetIndex];
                i /= Radix;
            }
            return new string(charBuffer, index + 1, bufferSize - index - 1);
        }

        /// <summary>
        /// Walks from the rightmost character, multiplying the weight by 64 at each step, so "1G"
        /// gives 16 + 1 * 64 = 80; null or empty input yields 0, and any character outside Digits
        /// throws.
        /// </summary>
        internal static long Own64ToDecimalSystem(string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return 0;
            }
            long result = 0;
            long multiplier = 1;
            for (int i = number.Length - 1; i >= 0; i--)
            {
                char c = number[i];
                int index = Digits.IndexOf(c);
                if (index == -1)
                {
                    throw new ArgumentException(NdefExtensionsExceptionMessages.ExNearSpeakConversionIllegalCharacter, "number");
                }
                result += index * multiplier;
                multiplier *= Radix;
            }
            return result;
        }
        #endregion
    }
}
