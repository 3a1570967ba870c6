namespace NFCAppLauncher
{
    /// <summary>
    /// The local storage keys used persisting various information.
    /// </summary>
    public static class LocalStorageKeys
    {
        /// <summary>
        /// These names are the keys for stored settings; changing one loses the value already saved
        /// under the old key.
        /// </summary>
        public static string lastUpdateCheck = "LastUpdateCheck"; // Storage location for when the data was last updated.
        public static string serversLastUpdate = "ServersLastUpdate";
        public static string serverEbayLink = "ServerEBayLink";
        public static string serverAmazonLink = "ServerAmazonLink";
        public static string serverBuyLink = "ServerBuyLink";
        public static string serverUpdatedMarketPlaceApps = "ServerUpdatedMarketPlaceApps";
        public static string serverUpdatedSystemApps = "ServerUpdatedSystemApps";
        public static string serverUpdateFrequency = "ServerUpdateFrequency";
        public static string accessibilityEnabled = "AccessibilityEnabled";
    }
}
