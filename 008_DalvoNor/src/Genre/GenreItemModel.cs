/*
 * Holds the data for one list item (id, image path, country, display name and name) that a view
 * can bind to. Each setter stores the new value and raises PropertyChanged only when the value
 * differs from the current one, so assigning the same string again sends no notification.
 */
using System;
using System.ComponentModel;

namespace DalvoNor.Genre
{
    public class GenreItemModel : INotifyPropertyChanged
    {
        private string itemid;
        public string ItemID {  get{ return itemid;} set{ if(value != itemid) {itemid = value; NotifyPropertyChanged("ItemID");}} }

        private string urlimagepath;
        public string URLImagePath {  get{ return urlimagepath;} set{ if(value != urlimagepath) {urlimagepath = value; NotifyPropertyChanged("URLImagePath");}} }

        private string countryitem;
        public string CountryItem { get { return countryitem; } set { if (value != countryitem) { countryitem = value; NotifyPropertyChanged("CountryItem"); } } }

        private string displayname;
        public string DisplayName { get { return displayname; } set { if (value != displayname) { displayname = value; NotifyPropertyChanged("DisplayName"); } } }
        
        private string name;
        /// <summary>
        /// The change notification uses "m_Name", the property's own name, so any binding must use
        /// that exact path.
        /// </summary>
        public string m_Name { get { return name; } set { if (value != name) { name = value; NotifyPropertyChanged("m_Name"); } } }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no handler is attached; otherwise it passes the given name to
        /// subscribers.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
