using System.Globalization;
using System.Linq;

namespace DalvoNor
{
    public static class Checks
    {
        /// <summary>
        /// Regions the NFC tag shop ships to, by two-letter ISO code.
        /// </summary>
        private static readonly string[] ShippableRegions = { "AT", "BE", "DE", "DK", "ES", "FI", "FR", "GB", "IE", "IT", "NL", "NO", "PT", "SE", "US" };

        /// <summary>
        /// True when the phone's region is one the NFC tag shop ships to, so the Buy entry is shown.
        /// </summary>
        public static bool IsNFCTagShippableRegion()
        {
            return ShippableRegions.Contains(RegionInfo.CurrentRegion.TwoLetterISORegionName);
        }
    }
}
