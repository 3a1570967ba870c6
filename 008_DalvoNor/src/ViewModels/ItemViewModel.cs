/*
 * Stores one item's name, image path and page path, and raises PropertyChanged with a property's
 * name whenever its setter receives a different value, letting bound views refresh.
 */
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DalvoNor.ViewModels
{
    public class ItemViewModel : INotifyPropertyChanged
    {

        private string _name;
        public string m_Name
        {
            get
            {
                return _name;
            }
            set
            {
                // A string equal by value returns without raising the event, so repeated
                // assignments cause no extra notifications.
                if (value != _name)
                {
                    _name = value;
                    // This string must match the property name exactly, or listeners bound to
                    // m_Name miss the change.
                    NotifyPropertyChanged("m_Name");
                }
            }
        }

        private string _imagePath;
        public string m_ImagePath
        {
            get
            {
                return _imagePath;
            }
            set
            {
                if (value != _imagePath)
                {
                    _imagePath = value;
                    NotifyPropertyChanged("m_ImagePath");
                }
            }
        }

        private string _pagePath;
        public string m_PagePath
        {
            get
            {
                return _pagePath;
            }
            set
            {
                if (value != _pagePath)
                {
                    _pagePath = value;
                    NotifyPropertyChanged("m_PagePath");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        // Used to notify that a property changed
        private void NotifyPropertyChanged(string propertyName)
        {
            // Copying the delegate first keeps the null check and the call on the same subscriber
            // list, even if another thread unsubscribes between them.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
