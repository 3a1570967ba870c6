/*
 * A bindable list item that pairs an image with text and a help flag. Each setter ignores
 * unchanged values and otherwise raises PropertyChanged. Changing ImageId also announces ImageUrl,
 * which is computed from ImageId and the current theme rather than stored.
 */
using NfcInteractor.Nfc;
using System.ComponentModel;

namespace NfcInteractor.SelectionPage
{
    public class ImageTextItem : INotifyPropertyChanged
    {
        #region Fields

        private int _imageId;
        private string _itemText;
        private bool _helpVisible;
        #endregion

        #region Properties

        public int ImageId
        {
            get { return _imageId; }
            set
            {
                if (value == _imageId) return;
                _imageId = value;
                NotifyPropertyChanged("ImageId");
                // ImageUrl has no backing field, so it must be announced here for bindings to read
                // it again.
                NotifyPropertyChanged("ImageUrl");
            }
        }

        public string ImageUrl
        {
            get
            {
                // An ImageId of -1 selects a default image. Any other id is inserted into the
                // theme's icon template by string.Format. The theme is checked on every get, and a
                // theme change raises no notification.
                if (ImageId != -1)
                {
                    return string.Format(AppSettings.IsDarkTheme() ? NfcDefinitions.NfcTileIconSmallUri : NfcDefinitions.NfcTileIconSmallBlackUri, ImageId);
                }
                else
                {
                    return AppSettings.IsDarkTheme() ? NfcDefinitions.DefaultDetailImageUri : NfcDefinitions.DefaultDetailImageBlackUri;
                }
            }
        }

        public string ItemText
        {
            get { return _itemText; }
            set
            {
                if (value == _itemText) return;
                _itemText = value;
                NotifyPropertyChanged("ItemText");
            }
        }

        public bool HelpVisible
        {
            get { return _helpVisible; }
            set
            {
                if (value == _helpVisible) return;
                _helpVisible = value;
                NotifyPropertyChanged("HelpVisible");
            }
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null reference.
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

    }
}
