/*
 * Holds one Facebook page for a bound list and tells the binding when a field changes. Each setter
 * raises PropertyChanged, with the property's own name, only when the new value differs, so
 * assigning the same string again causes no refresh.
 */
using System.ComponentModel;

namespace DalvoNor.FacebookModel
{
    /// <summary>
    /// One Facebook page in the search list; FacebookId holds "id|name".
    /// </summary>
    public class FacebookModelResult : INotifyPropertyChanged
    {
        private string _category;
        public string FacebookCategory
        {
            get { return _category; }
            // The event name must match the property name exactly, or bound controls miss the
            // change.
            set { if (_category != value) { _category = value; NotifyPropertyChanged("FacebookCategory"); } }
        }

        private string _name;
        public string FacebookPageName
        {
            get { return _name; }
            set { if (_name != value) { _name = value; NotifyPropertyChanged("FacebookPageName"); } }
        }

        private string _id;
        public string FacebookId
        {
            get { return _id; }
            set { if (_id != value) { _id = value; NotifyPropertyChanged("FacebookId"); } }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            // Copying the handler first means a subscriber removed between the null check and the
            // call cannot cause a call on null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
