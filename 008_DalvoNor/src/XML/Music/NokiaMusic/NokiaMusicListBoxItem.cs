/*
 * Plain holder of settable strings for one music list entry: an ID, image path, GengerItem,
 * CountryItem, display name and m_Name.
 */
using Microsoft.Phone.Controls;

namespace DalvoNor.XML.Music.NokiaMusic
{
    public class NokiaMusicListBoxItem
    {
        public NokiaMusicListBoxItem()
        {
        }

        public string ItemID { get; set; }
        public string URLImagePath { get; set; }
        public string GengerItem { get; set; }
        public string CountryItem { get; set; }
        public string DisplayName { get; set; }
        public string m_Name { get; set; }
    }
}
