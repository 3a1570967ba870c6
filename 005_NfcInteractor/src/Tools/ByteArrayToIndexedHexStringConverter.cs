using System.Text;

namespace NfcInteractor.Tools
{
    /// <summary>
    /// Writes bytes as a hex table: each row starts with the index of its first byte, followed by
    /// tableWidth bytes, e.g. "[0000] D1 01 0F 55".
    /// </summary>
    public static class ByteArrayToIndexedHexStringConverter
    {
        public static string Convert(byte[] data, int tableWidth)
        {
            var sb = new StringBuilder();
            for (var i = 0; i < data.Length; i += tableWidth)
            {
                if (i > 0) sb.AppendLine();
                sb.AppendFormat("[{0:D4}]", i);
                for (var j = i; j < i + tableWidth && j < data.Length; j++)
                    sb.AppendFormat(" {0:X2}", data[j]);
            }
            return sb.ToString();
        }
    }
}
