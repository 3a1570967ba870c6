/*
 * Holds one country entry as a name and a code, both strings.
 */
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace NFCToolkit.Helpers
{
    public class CountriesListItem
    {
        public string CountryName { get; set; }
        public string CountryCode { get; set; }
    }
}
