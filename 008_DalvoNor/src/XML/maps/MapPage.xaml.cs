/*
 * Shows the phone's position on a map, lets the user move one pushpin, and turns the chosen point
 * into an NFC tag message. Position fixes from a GeoCoordinateWatcher and map taps both write the
 * shared m_latitude and m_longitude strings, move the pin named m_PushPin and refill a two-row
 * coordinate list. Tapping the pin detaches the map tap handler and sends the point to the Google
 * geocoding service. The reply replaces the map with an address list until Back or OK restores the
 * map and reattaches the handler. The app bar button packs the coordinates into an NDEF geo
 * record, stores it and opens the tag writing page.
 */
using System;
using System.Globalization;
using System.Device.Location;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Maps.Toolkit;
using Microsoft.Phone.Shell;
using DalvoNor.GoogleInformation;
using DalvoNor.GoogleMapInformation;
using System.Net;
using System.Xml.Serialization;
using Microsoft.Phone.Tasks;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using DalvoNor.Resources;
using System.Linq;
using Microsoft.Phone.Controls;
using DalvoNor.FavouriteHistoryClasses;
using NdefLibrary.Ndef;
using Windows.Storage.Streams;



namespace DalvoNor.XML.maps
{
    public partial class MapPage : PhoneApplicationPage
    {
        #region variables

        string MAdrress = String.Empty;
        /// <summary>
        /// Checked in OnMapPageLoaded before the first app bar button is relabelled.
        /// </summary>
        private bool IsAppBarNameSet;
        /// <summary>
        /// Last parsed geocoding reply, replaced on each successful response in
        /// OnInfoFromMapStringCompleted.
        /// </summary>
        GoogleMapInformationResponce m_MIR = new GoogleMapInformationResponce();
        /// <summary>
        /// Current point as text with six decimals in invariant culture. Position fixes and map
        /// taps write it, and the coordinate list, the geocoding URL and the NFC record read it.
        /// </summary>
        string m_latitude = String.Empty;
        string m_longitude = String.Empty;

        /// <summary>
        /// Becomes true after the first position fix fills the coordinate list and enables the app
        /// bar, so that step runs once.
        /// </summary>
        bool coordinatesListed = false;
        /// <summary>
        /// When this or IsDirection is set, loading the page skips the permission check and does
        /// not start the watcher.
        /// </summary>
        bool IsSetFromMapAddress;
        bool IsDirection;
        /// <summary>
        /// Created by StartGeoWatcher and null until then, so CreatePushPin and the centring in
        /// OnMapPageLoaded need it started first.
        /// </summary>
        GeoCoordinateWatcher watcher;
        
        #endregion

        #region constructor

        public MapPage()
        {
            InitializeComponent();
            // Setup that touches the app bar, the map and its pushpin waits for Loaded rather than
            // running in the constructor.
            Loaded += OnMapPageLoaded;

        }
        #endregion
       
        #region methods
        private void OnMapPageLoaded(object sender, RoutedEventArgs e)//Create a start geocoordinatewatcher and create the pushpin
        {

            if (!IsAppBarNameSet)
            {
                // The as-cast leaves the label untouched if the first button is not an icon
                // button.
                ApplicationBarIconButton appBarButton = ApplicationBar.Buttons[0] as ApplicationBarIconButton;
                if (appBarButton != null)
                {
                    appBarButton.Text = AppResources.write;
                }
                IsAppBarNameSet = false;
            }

            if (!IsSetFromMapAddress && !IsDirection)
            {
                // Without location permission in App.AllowGps, the page shows a message and goes
                // back once it is dismissed with OK.
                if (!(Application.Current as App).AllowGps)//check if location access is allowed
                {
                    MessageBoxResult result = MessageBox.Show(AppResources.noaccesslocationservice, AppResources.Oops, MessageBoxButton.OK);
                    if (result == MessageBoxResult.OK)
                    {
                        NavigationService.GoBack();
                        return;
                    }

                }
                else
                {
                    // Order matters: the watcher must exist before CreatePushPin and the centring
                    // read watcher.Position.
                    StartGeoWatcher();
                    CreatePushPin();
                    m_MapControl.ZoomLevel = 16;
                    m_MapControl.Center = watcher.Position.Location;
                }
            }
        }
        private void AddItemsToListBox()//Create a list of latitude and longitude 
        {
            // Clearing first makes repeated taps replace the latitude and longitude rows instead
            // of appending more.
            m_ListBoxGeo.Items.Clear();
            m_ListBoxGeo.Items.Add(new MapListBoxItems() { m_Parameter = AppResources.latitude + " ", m_Value = m_latitude });
            m_ListBoxGeo.Items.Add(new MapListBoxItems() { m_Parameter = AppResources.longitude + " ", m_Value = m_longitude });
        }
        private void CreatePushPin()//Create a pushpin
        {

            GeoCoordinate gc = new GeoCoordinate();
            gc = watcher.Position.Location;

            // First throws InvalidOperationException if the map has no Pushpin child named
            // m_PushPin, so that name must stay in the XAML.
            var pushpin = m_MapControl.GetChildren().OfType<Pushpin>().First(p => p.Name == "m_PushPin");
            pushpin.GeoCoordinate = gc;

        }
        private void StartGeoWatcher()//Create a geocoordinatewatcher. If there is a geocoordinatewatcher, start it
        {
            // Only the first call creates and starts the watcher; later calls do nothing, so its
            // handlers are never subscribed twice.
            if (watcher == null)
            {
                watcher = new GeoCoordinateWatcher(GeoPositionAccuracy.High);
                // MovementThreshold is in metres: PositionChanged fires only after the device
                // moves about 20 m from the last reported point.
                watcher.MovementThreshold = 20;
                watcher.StatusChanged += watcher_StatusChanged;
                watcher.PositionChanged += watcher_PositionChanged;
                watcher.Start();
            }
        }
        private void watcher_StatusChanged(object sender, GeoPositionStatusChangedEventArgs e)//Watch the status changes of geocoordinatewatcher
        {
            // Other statuses, such as Initializing and NoData, pass through without a message.
            switch (e.Status)
            {
                case GeoPositionStatus.Ready:
                    // Ready with Denied permission gets its own message instead of the working
                    // one.
                    if (watcher.Permission == GeoPositionPermission.Denied)
                    {
                        MessageBox.Show(AppResources.geowatchernoloaccess);
                    }
                    else
                    {
                        MessageBox.Show(AppResources.geowatcherfunction);
                    }
                    break;

                case GeoPositionStatus.Disabled:
                    MessageBox.Show(AppResources.geowatcherdata);
                    break;
            }



        }
        private void watcher_PositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)//If there is position change, show them
        {
            // Example: a latitude of 59.9138688 becomes "59.913869". Invariant culture keeps the
            // dot, so the text can be parsed back and placed in the request URL.
            m_latitude = e.Position.Location.Latitude.ToString("0.000000", CultureInfo.InvariantCulture);
            m_longitude = e.Position.Location.Longitude.ToString("0.000000", CultureInfo.InvariantCulture);
            CreatePushPin();
            m_MapControl.Center = e.Position.Location;
            // Only the first fix builds the list and enables the app bar. Later fixes update the
            // strings, pin and centre, but the rows keep the first values until a map tap rebuilds
            // them.
            if (coordinatesListed == false)
            {
                AddItemsToListBox();
                coordinatesListed = true;
                IsEnableItem(true);
                ApplicationBar.IsMenuEnabled = true;
            }
        }
        private void Onm_MapControlTap(object sender, System.Windows.Input.GestureEventArgs e)//If I tap the map, update the pushpin
        {                            //and adress


            // A tap also enables the menu and buttons, so writing is possible even before any
            // position fix arrives.
            IsEnableItem(true);

            Point XYTapCoordinates = e.GetPosition(this.m_MapControl);
            GeoCoordinate GeoCoordinates = new GeoCoordinate();


            // Converts the tap's pixel position, relative to the map control, into a geographic
            // coordinate at the current zoom and centre.
            GeoCoordinates = m_MapControl.ConvertViewportPointToGeoCoordinate(XYTapCoordinates);
            m_latitude = GeoCoordinates.Latitude.ToString("0.000000", CultureInfo.InvariantCulture);
            m_longitude = GeoCoordinates.Longitude.ToString("0.000000", CultureInfo.InvariantCulture);

            var pushpin = m_MapControl.GetChildren().OfType<Pushpin>().First(q => q.Name == "m_PushPin");
            pushpin.GeoCoordinate = GeoCoordinates;

            AddItemsToListBox();
        }
        private void OnAppBarButtonClick(object sender, EventArgs e)//On button write click start a recording
        {
            StartRecording();
        }

        private void StartRecording()//start recording
        {
            DataWriter dataWriter = new DataWriter { UnicodeEncoding = UnicodeEncoding.Utf8 };
            // The same uid keys both the favourites entry and the history dictionary entry, which
            // links the two.
            string uid = Guid.NewGuid().ToString("n"); // "n" provides for 32digit allocation only. 



            NdefGeoRecord geoRecord = new NdefGeoRecord
            {
                Latitude = Convert.ToDouble(m_latitude, CultureInfo.InvariantCulture),
                Longitude = Convert.ToDouble(m_longitude, CultureInfo.InvariantCulture),
                NfcAction = NdefSpActRecord.NfcActionType.DoAction,

            };
            // The title record carries the same lat/long text that the favourites entry shows.
            geoRecord.GeoType = NdefGeoRecord.NfcGeoType.NokiaMapsUri;
            geoRecord.AddTitle(new NdefTextRecord
            {
                LanguageCode = "en",
                Text = "lat: " + m_latitude + " long: " + m_longitude
            });

            // The favourites entry stores the serialized byte count as text, and the history
            // dictionary stores the bytes themselves. Dictionary.Add throws if the uid is already
            // a key.
            var message = new NdefMessage { geoRecord };

            ((App.Current as App).m_AllFavoriteHistory).Add(new FavoriteHistoryClass("locationmap", "/Assets/Image/icon.map.png", "map",  "lat: " + m_latitude + " long: "+ m_longitude, message.ToByteArray().Length.ToString(), uid));

            // Add the message to the app's history
            (App.Current as App).m_HistoryDictionary.Add(uid, message.ToByteArray());

            // Hands control to the tag writing page with parameterToWitchIndex=3 in the query
            // string.
            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=3", UriKind.Relative));
        }
        private void IsEnableItem(bool t)//can enable or disable the point on the title and application bar
        {
            // One flag drives both the menu and every icon button; the foreach cast expects every
            // button to be an ApplicationBarIconButton.
            ApplicationBar.IsMenuEnabled = t;

            foreach (ApplicationBarIconButton item in ApplicationBar.Buttons)
            {
                item.IsEnabled = t;
            }


        }
        private void CreateRequest()//Create a http request to get more informations about the point on the map
        {
            // A new WebClient serves each request. The reply arrives later in
            // OnInfoFromMapStringCompleted, and the map tap stays detached until it is handled.
            WebClient proxy = new WebClient();

            proxy.DownloadStringCompleted += OnInfoFromMapStringCompleted;
            // The coordinates go in as the latlng pair, for example latlng=59.913869,10.752245,
            // using the invariant-culture strings.
            proxy.DownloadStringAsync(new Uri("http://maps.googleapis.com/maps/api/geocode/json?latlng=" + m_latitude + "," + m_longitude + "&sensor=true"));
        }
        private void OnInfoFromMapStringCompleted(object sender, DownloadStringCompletedEventArgs e)//Shows a list of information from the http request
        {
            // Every error path reattaches the map tap handler that OnPushPinTap removed, then
            // shows a message.
            if (e.Error != null)
            {
                m_MapControl.Tap += Onm_MapControlTap;
                // A 404 is recognised by the exact exception message text and shown as no result;
                // any other error shows its own message.
                if (e.Error.Message == "The remote server returned an error: NotFound.")
                {
                    MessageBox.Show(AppResources.Noresult, AppResources.Oops, System.Windows.MessageBoxButton.OK);
                    return;
                }
                else
                {
                    MessageBox.Show(e.Error.Message);
                    return;
                }

            }
            if (e.Error == null)
            {
                m_MIR = JsonConvert.DeserializeObject<GoogleMapInformationResponce>(e.Result);
                // An empty result list keeps the map visible and reattaches the tap handler.
                if (m_MIR.Results.Count < 1)
                {
                    MessageBox.Show(AppResources.Noresult, AppResources.Oops, MessageBoxButton.OK);
                    m_MapControl.Tap += Onm_MapControlTap;
                    return;
                }
                // Swaps the map, pin and coordinate list for the information list; OK or Back
                // swaps them back.
                m_MapControl.Visibility = Visibility.Collapsed;
                var pushpin = m_MapControl.GetChildren().OfType<Pushpin>().First(c => c.Name == "m_PushPin");
                pushpin.Visibility = Visibility.Collapsed;
                m_ListBoxGeo.Visibility = Visibility.Collapsed;
                m_ListBoxLocationInformation.Visibility = Visibility.Visible;
                foreach (var item in m_MIR.Results)
                {
                    var result = string.Empty;

                    try
                    {
                        // Each row sits in its own try with an empty catch, so a reply with fewer
                        // components loses only the rows whose index fails. With three components,
                        // only the address and locality rows appear.
                        if (item.AddressComponents[1] == null)
                        {
                            result = AppResources.unknown;
                        }
                        else
                        {
                            // The address joins the long names of the first two components with a
                            // space.
                            result = item.AddressComponents[0].LongName + " " + item.AddressComponents[1].LongName;
                        }
                        m_ListBoxLocationInformation.Items.Add(new MapListBoxItems() { m_Parameter = AppResources.address, m_Value = result });
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        // Rows go in the order address, district (index 3), country (4), locality
                        // (2), postal code (5), not in index order.
                        if (item.AddressComponents[3] != null)
                        {

                            m_ListBoxLocationInformation.Items.Add(new MapListBoxItems() { m_Parameter = AppResources.administrationdistrict, m_Value = item.AddressComponents[3].LongName });
                        }

                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        if (item.AddressComponents[4] != null)
                        {

                            m_ListBoxLocationInformation.Items.Add(new MapListBoxItems() { m_Parameter = AppResources.country, m_Value = item.AddressComponents[4].LongName });
                        }

                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        if (item.AddressComponents[2] != null)
                        {

                            m_ListBoxLocationInformation.Items.Add(new MapListBoxItems() { m_Parameter = AppResources.locality, m_Value = item.AddressComponents[2].LongName });
                        }

                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        if (item.AddressComponents[5] != null)
                        {

                            m_ListBoxLocationInformation.Items.Add(new MapListBoxItems() { m_Parameter = AppResources.postalcode, m_Value = item.AddressComponents[5].LongName });
                        }

                    }
                    catch (Exception)
                    {
                    }
                    // The break leaves after the first result, so any later results in the reply
                    // are ignored.
                    break;
                }


            }


        }
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)//If I push the back key to close the list
        {                                                                               //of information about the point
            // A collapsed map means the information list is open; otherwise Back navigates as
            // usual.
            if (m_MapControl.Visibility == Visibility.Collapsed)
            {
                m_ListBoxLocationInformation.Items.Clear();
                m_ListBoxLocationInformation.Visibility = Visibility.Collapsed;
                m_MapControl.Tap += Onm_MapControlTap;
                m_MapControl.Visibility = Visibility.Visible;
                var pushpin = m_MapControl.GetChildren().OfType<Pushpin>().First(v => v.Name == "m_PushPin");
                pushpin.Visibility = Visibility.Visible;
                m_ListBoxGeo.Visibility = Visibility.Visible;
                // Cancelling keeps the page open, so this Back press only closes the list.
                e.Cancel = true;

            }
        }

        #endregion
        #region buttons
        /// <summary>
        /// This attaches the tap handler again, like the Back key path.
        /// </summary>
        private void OnButtonOkClick(object sender, RoutedEventArgs e)//On button ok click close the list of information
        {                                                              //about the point
            // Follows the same restore steps as OnBackKeyPress, but reaches the pin through its
            // named field instead of searching the map's children.
            m_ListBoxLocationInformation.Items.Clear();
            m_ListBoxLocationInformation.Visibility = Visibility.Collapsed;
            m_MapControl.Tap += Onm_MapControlTap;
            m_MapControl.Visibility = Visibility.Visible;
            m_PushPin.Visibility = Visibility.Visible;
            this.m_ListBoxGeo.Visibility = Visibility.Visible;

        }
        private void OnPushPinTap(object sender, System.Windows.Input.GestureEventArgs e)//On pushpin tap send request about 
        {                                                                                 //information about the point
            // Detached before the request so map taps cannot move the pin while it runs or while
            // results are shown. The no-network path, request errors, empty replies and closing
            // the list reattach it.
            m_MapControl.Tap -= Onm_MapControlTap;
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBox.Show(AppResources.nointernetconnection, AppResources.Oops, MessageBoxButton.OK);
                m_MapControl.Tap += Onm_MapControlTap;
                return;
            }
            CreateRequest();
        }

        #endregion
    }
}
