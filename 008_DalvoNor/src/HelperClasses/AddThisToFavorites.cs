using System;
using System.Windows;

namespace DalvoNor.HelperClasses
{
    /// <summary>
    /// Saves a written tag as a favourite.
    /// </summary>
    public class AddThisToFavorites
    {
        /// <summary>
        /// Adds the message under a key of id, icon, action, colour and description. The id is the
        /// time of saving; a vCard or a note gets "vcard" or "reminder" in front of it, which the
        /// write page reads to publish them as their MIME types.
        /// </summary>
        public void SaveThisTag(byte[] message, string iconPath, string colour, string act, string description)
        {
            string kind = act == "contact" ? "vcard " : act == "sharenote" ? "reminder " : string.Empty;
            string id = kind + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            (Application.Current as App).m_FavoritesDictionary.Add(new string[] { id, iconPath, act, colour, description }, message);
        }
    }
}
