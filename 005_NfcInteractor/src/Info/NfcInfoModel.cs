/*
 * Keeps a log of NFC events for display, appended in call order, where each entry holds an event
 * kind, a text and an optional NDEF message. NfcInfoItem maps its event kind to a category icon
 * path and raises change notices for its settable properties. NfcInfoModel owns the collection: it
 * appends and clears entries and raises an "Items" notice after each change. The collection can be
 * handed out as a plain object for serialization, and later swapped back in whole by
 * RestoreSerializedData, which replaces Items rather than merging.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Linq;
using NdefExtensions;
using NdefLibrary.Ndef;
using NfcInteractor.Nfc;


namespace NfcInteractor.Info
{
    /// <summary>
    /// The KnownType list lets a data contract serializer accept these NDEF record and exception
    /// types wherever AttachedNdefMessage's declared NdefMessage type appears, so a log returned by
    /// SerializableData can carry them.
    /// </summary>
    [KnownType(typeof(NdefMessage))]
    [KnownType(typeof(NdefRecord))]
    [KnownType(typeof(NdefUriRecord))]
    [KnownType(typeof(NdefSpRecord))]
    [KnownType(typeof(NdefSmartUriRecord))]
    [KnownType(typeof(NdefAndroidAppRecord))]
    [KnownType(typeof(NdefException))]
    [KnownType(typeof(NdefGeoRecord))]
    [KnownType(typeof(NdefLaunchAppRecord))]
    [KnownType(typeof(NdefMailtoRecord))]
    [KnownType(typeof(NdefNearSpeakRecord))]
    [KnownType(typeof(NdefNokiaAccessoriesRecord))]
    [KnownType(typeof(NdefSmsRecord))]
    [KnownType(typeof(NdefSocialRecord))]
    [KnownType(typeof(NdefTelRecord))]
    [KnownType(typeof(NdefTextRecord))]
    [KnownType(typeof(NdefWpSettingsRecord))]
    [KnownType(typeof(NdefWindowsSettingsRecord))]
    [KnownType(typeof(NdefEraseRecord))]
    [KnownType(typeof(NdefSpotifyRecord))]
    [KnownType(typeof(NdefVcardRecord))]
    public class NfcInfoItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Each icon name in CategoryImageUrl is appended to this root-relative folder, so NfcTag
        /// gives /Assets/Images/nfcSymbolTag.png.
        /// </summary>
        private const string ImgFolder = "/Assets/Images/";
        
        private NfcEventType _eventType;
        private string _infoText;
        private NdefMessage _ndefMessage;

        public NdefMessage AttachedNdefMessage
        {
            get { return _ndefMessage; } 
            set
            {
                // Casting both sides to object forces a reference comparison that ignores any ==
                // overload, so a different instance with equal content still raises a notice.
                if ((object)value != (object)_ndefMessage)
                {
                    _ndefMessage = value;
                    NotifyPropertyChanged("AttachedNdefMessage");
                }
            }
        }

        public NfcEventType EventType
        {
            get {return _eventType;}
            set
            {
                if (value != _eventType)
                {
                    _eventType = value;
                    NotifyPropertyChanged("EventType");
                }
            }
        }

        /// <summary>
        /// This value is computed from _eventType, and EventType's setter announces only EventType,
        /// so a binding to this path is not told when the kind changes.
        /// </summary>
        public string CategoryImageUrl
        {
            get
            {
                switch (_eventType)
                {
                    case NfcEventType.NfcStatusInitialized:
                    case NfcEventType.NfcStatusUpdate:
                        return ImgFolder + "nfcSymbolInfo.png";
                    case NfcEventType.NfcDeviceArrived:
                    case NfcEventType.NfcDeviceDeparted:
                        return ImgFolder + "nfcSymbolNfc.png";
                    case NfcEventType.NfcTag:
                        return ImgFolder + "nfcSymbolTag.png";
                    case NfcEventType.NfcMessage:
                    case NfcEventType.NfcMessageRawBytes:
                        return ImgFolder + "nfcSymbolMsg.png";
                    case NfcEventType.NfcMessageWritten:
                        return ImgFolder + "nfcSymbolSuccess.png";
                    case NfcEventType.NfcStatusError:
                    case NfcEventType.NfcErrorHelp:
                    case NfcEventType.NfcMessageParseError:
                    case NfcEventType.NfcMessageWriteError:
                        return ImgFolder + "nfcSymbolError.png";
                }
                // Event kinds not listed above give no image.
                return null;
            }
        }

        public string InfoText
        {
            get { return _infoText; }
            set
            {
                if (value != _infoText)
                {
                    _infoText = value;
                    NotifyPropertyChanged("InfoText");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class NfcInfoModel : INotifyPropertyChanged
    {
        public ObservableCollection<NfcInfoItem> Items { get; set; }

        public NfcInfoModel()
        {
            Items = new ObservableCollection<NfcInfoItem>();
        }

        public bool IsDataLoaded
        {
            get { return Items.Count != 0; }
        }

        public void AddInfoItem(NfcEventType eventType, string infoText, NdefMessage ndefMessage = null)
        {
            // The initializer's setters run before anything subscribes to the new item, so they
            // raise nothing. The collection raises its own add notice, and the extra Items notice
            // serves bindings to the property itself.
            Items.Add(new NfcInfoItem() { EventType = eventType, InfoText = infoText, AttachedNdefMessage = ndefMessage});
            NotifyPropertyChanged("Items");
        }

        public void RemoveAll()
        {
            Items.Clear();
            NotifyPropertyChanged("Items");
        }

        public bool ContainsItemWithType(NfcEventType nfcEventType)
        {
            // This matches on event kind only, so an empty log gives false.
            return Items.Any(nfcInfoItem => nfcInfoItem.EventType == nfcEventType);
        }

        public object SerializableData()
        {
            // This returns the live collection, not a copy, so entries added later are included in
            // any serialization done afterwards.
            return Items;
        }

        public void RestoreSerializedData(object serializableData)
        {
            // A null argument keeps the current log. Called off the UI thread, so the bound list
            // hears of the new collection through the dispatcher.
            if(serializableData != null)
            {
                Items = serializableData as ObservableCollection<NfcInfoItem>;
                // Items is replaced at once, while the notice is queued and reaches listeners
                // later.
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() => NotifyPropertyChanged("Items"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
