/*
 * Collects the server's data key names in one place, one static string per key, and each value
 * spells the same text as its field name.
 */
namespace NFCAppLauncher
{
    /// <summary>
    /// The server keys used with the server.
    /// </summary>
    public static class ServerKeyStrings
    {
        public static string LastUpdatedTicks = "LastUpdatedTicks";
        public static string LastUpdated = "LastUpdated";
        public static string NFCAppList = "NFCAppList";
        public static string NFCSystemList = "NFCSystemList";
        public static string EbayUrl = "EbayUrl";
        public static string AmazonUrl = "AmazonUrl";
        public static string BuyUrl = "BuyUrl";
        public static string UpdateFrequency = "UpdateFrequency";
    }
}
