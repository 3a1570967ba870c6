/*
 * Holds one search result (display name, object type, id and image path) for data binding. Each
 * setter compares the new value with the stored one and raises PropertyChanged with its own
 * property name only when they differ, so repeated assignments of an equal string send no update.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DalvoNor.GoogleModel
{
    public class GoogleItemResult : INotifyPropertyChanged
    {
        private string _dname;
        public string GoogleDisplayName
        {
            get
            {
                return _dname;
            }
            set
            {
                // The != check on strings compares contents, so a different string instance with
                // the same text does not trigger a notification.
                if (_dname != value)
                {
                    _dname = value;
                    NotifyPropertyChanged("GoogleDisplayName");
                }
            }
        }
        private string _object;
        public string GoogleObjectType
        {
            get
            {
                return _object;
            }
            set
            {
                if (_object != value)
                {
                    _object = value;
                    NotifyPropertyChanged("GoogleObjectType");
                }
            }
        }
        private string _Id;
        public string GoogleID
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    _Id = value;
                    NotifyPropertyChanged("GoogleID");
                }
            }
        }
        private string _imgUrl;
        public string GoogleImagePath
        {
            get
            {
                return _imgUrl;
            }
            set
            {
                if (_imgUrl != value)
                {
                    _imgUrl = value;
                    NotifyPropertyChanged("GoogleImagePath");
                }
            }
        }


        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every setter here passes its property name explicitly; if a setter called this with no
        /// argument, CallerMemberName would make the compiler supply that property's name instead
        /// of the empty default.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The null check lets items be created and filled before any view has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion


    }
}
