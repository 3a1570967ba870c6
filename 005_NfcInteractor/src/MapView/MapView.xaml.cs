/*
 * Lets the user pick a map location and passes it back to the previous page. A map tap, a tap on
 * the user-position pin, a chosen search suggestion or a location fix each move the single red
 * selected pin through SetSelectedPinPosition. That method can also center the map and start a
 * reverse geocode, whose result writes a place title into the search box. Typing in the search box
 * runs a forward geocode near the known position, and its results return to the autocomplete
 * provider as MapPinInfo suggestions. The OK button stores the selection in shared app state and
 * navigates back.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Maps.Controls;
using Microsoft.Phone.Maps.Services;
using Microsoft.Phone.Shell;
using NfcInteractor.Analytics;
using NfcInteractor.Nfc;
using NfcInteractor.Resources;
using NfcInteractor.Tools;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.PhoneTextBox;
using Windows.Devices.Geolocation;

using PhoneApplicationPage = Microsoft.Phone.Controls.PhoneApplicationPage;
using PhoneApplicationFrame = Microsoft.Phone.Controls.PhoneApplicationFrame;
using OrientationChangedEventArgs = Microsoft.Phone.Controls.OrientationChangedEventArgs;

namespace NfcInteractor.MapView
{
    public partial class MapView : PhoneApplicationPage
    {
        #region Private members

        private ApplicationBar _applicationBar;
        private ApplicationBarIconButton _appBarMapCenterButton;
        private ApplicationBarIconButton _appBarOkButton;
        private ApplicationBarIconButton _appBarSearchButton;
        private string _selectedPlaceTitle;

        private GeoCoordinate _userCoordinate;
        private GeoCoordinate _selectedCoordinate;
        /// <summary>
        /// Set just before the page itself writes SearchTextBox.Text. The TextChanged that follows
        /// then records the text as the previous query and clears the flag without searching, so a
        /// title from a suggestion or a reverse geocode does not start a new geocode query.
        /// </summary>
        private bool _searchTextBoxContentsJustSetFromApp;
        private string _previousSearchQuery;
        private bool _reverseGeocodeQueryActive;
        /// <summary>
        /// Holds the suggestion list for SearchTextBox; its InputString is checked when geocode
        /// results arrive so that results for an emptied box are dropped.
        /// </summary>
        private readonly WebServiceAutoCompleteProvider _autoCompleteProvider;
        private MapLayer _pinLayer;
        private MapOverlay _selectedPin;
        private MapOverlay _userPin;
        private bool _justSetPinToUserPos; // flag to prevent pinning if we tap on the user position pin 

        /// <summary>
        /// Zoom level used whenever SetSelectedPinPosition centers the map on the selected pin.
        /// </summary>
        private const int DefaultCloseupZoomLevel = 15;

        /// <summary>
        /// Suggestion item for the autocomplete box; it carries the coordinate along with the
        /// title, so choosing a suggestion places the pin without a second lookup.
        /// </summary>
        private class MapPinInfo
        {
            public string PlaceTitle { get; set; }
            public GeoCoordinate PlaceCoordinate { get; set; }
        }

        #endregion

        public MapView()
        {
            InitializeComponent();

            // Must run before any pin is set, because SetSelectedPinPosition writes
            // _appBarOkButton.IsEnabled.
            BuildApplicationBar();

            SystemTrayHandler.SetBusy(false, this);

            _autoCompleteProvider = new WebServiceAutoCompleteProvider();
            SearchTextBox.InitSuggestionsProvider(_autoCompleteProvider);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // reset parameters
            NfcAppLogic.ParameterPassCache.SelectedMapCoordinate = default(GeoCoordinate);
            // Only CmdOk fills these again, so leaving the page any other way passes back no
            // selection.
            NfcAppLogic.ParameterPassCache.SelectedMapPlaceTitle = null;

            // Must come before the pin calls below, since both pin setters add their overlays to
            // _pinLayer.
            InitializeMapLayer();
            PageSettings.SwitchPageOrientation(((PhoneApplicationFrame)Application.Current.RootVisual).Orientation);
            PageSettings.ApplyBackgroundImage(Orientation);

            // With a saved position, the red pin is centered there and its title is reverse
            // geocoded; the user pin is then moved from a possibly cached fix without changing the
            // selection. Without one, the location fix itself becomes the centered, reverse
            // geocoded selection.
            if (NfcAppLogic.AppSettings.LastMapPosition != default(GeoCoordinate))
            {
                SetSelectedPinPosition(NfcAppLogic.AppSettings.LastMapPosition, true, true);
                UpdateUserPos(true, false, false);
            }
            else
            {
                UpdateUserPos(true, true, true);
            }

            AnalyticsInsights.LogPageView("Phone/Page/MapView");
        }

        /// <summary>
        /// Removes the previous layer on each visit so layers do not pile up, then creates fresh
        /// overlays. The red pin's origin (0.5, 1) puts its bottom-center tip on the coordinate,
        /// while the blue dot is centered on it. Pins are added to the layer only when first
        /// positioned.
        /// </summary>
        private void InitializeMapLayer()
        {
            if (_pinLayer != null)
            {
                MapControl.Layers.Remove(_pinLayer);
            }
            var imageCustomRedPin = new Image { Source = new BitmapImage { UriSource = new Uri("/Assets/Images/MapPinRed.png", UriKind.Relative) }, MaxWidth = 30, Stretch = Stretch.Uniform };
            _selectedPin = new MapOverlay { Content = imageCustomRedPin, PositionOrigin = new Point(0.5, 1) };

            var imageCustomBluePin = new Image { Source = new BitmapImage { UriSource = new Uri("/Assets/Images/MapUserPosition.png", UriKind.Relative) }, MaxWidth = 32, Stretch = Stretch.Uniform };
            _userPin = new MapOverlay { Content = imageCustomBluePin, PositionOrigin = new Point(0.5, 0.5) };
            // ManipulationStarted is used as the tap event for the user pin; see UserPin_Tapped
            // for how it interacts with MapControl_Tap.
            imageCustomBluePin.ManipulationStarted += UserPin_Tapped;

            _pinLayer = new MapLayer();
            MapControl.Layers.Add(_pinLayer);
        }

        #region Application Bar

        private void BuildApplicationBar()
        {
            _applicationBar = new ApplicationBar();
            _applicationBar.Mode = ApplicationBarMode.Default;
            PageSettings.ApplyCustomStyleToAppBar(_applicationBar);

            _appBarOkButton = new ApplicationBarIconButton(new Uri("/Assets/Icons/appbar.check.rest.png", UriKind.Relative)) { Text = AppResources.AppBarUseMarkedPosition };
            _applicationBar.Buttons.Add(_appBarOkButton);
            _appBarOkButton.Click += CmdOk;
            // _selectedCoordinate is still null at construction, so OK starts disabled until a pin
            // is set.
            _appBarOkButton.IsEnabled = _selectedCoordinate != null;

            _appBarSearchButton = new ApplicationBarIconButton(new Uri("/Assets/Icons/feature.search.png", UriKind.Relative)) { Text = AppResources.AppBarSearch };
            _applicationBar.Buttons.Add(_appBarSearchButton);
            _appBarSearchButton.Click += CmdSearch;

            _appBarMapCenterButton = new ApplicationBarIconButton(new Uri("/Assets/Icons/mapcenter.png", UriKind.Relative)) { Text = AppResources.AppBarMapCenter };
            _applicationBar.Buttons.Add(_appBarMapCenterButton);
            _appBarMapCenterButton.Click += CmdMapCenter;

            ApplicationBar = _applicationBar;
        }

        void CmdSearch(object sender, EventArgs e)
        {
            // Shows the search box, clears any earlier validation error, selects the old text so
            // typing replaces it, and gives it focus.
            Dispatcher.BeginInvoke(() =>
            {
                SearchTextBox.SelectAll();
                SearchTextBox.ChangeValidationState(ValidationState.Normal, null);
                SearchTextBox.Visibility = Visibility.Visible;
                SearchTextBox.Focus();
            });
        }
        #endregion
        #region Search

        /// <summary>
        /// The order of the checks matters. First, text written by the page is absorbed. Next,
        /// offline input shows an error without updating _previousSearchQuery. Then unchanged text
        /// is ignored, so two events with the same text send one query. Finally, an empty box
        /// clears the suggestions and the busy indicator.
        /// </summary>
        private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_searchTextBoxContentsJustSetFromApp)
            {
                _previousSearchQuery = SearchTextBox.Text;
                _searchTextBoxContentsJustSetFromApp = false;
                return;
            }

            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                SearchTextBox.ChangeValidationState(ValidationState.Invalid, AppResources.MapsSearchErrorNoInternet);
                return;
            }

            var searchTerm = SearchTextBox.Text;
            if (searchTerm.Equals(_previousSearchQuery))
            {
                return;
            }

            _previousSearchQuery = searchTerm;
            if (!string.IsNullOrEmpty(searchTerm))
            {
                SystemTrayHandler.SetBusy(true, this);
                
                SearchForTerm(SearchTextBox.Text);
            }
            else
            {
                SystemTrayHandler.SetBusy(false, this);
                _autoCompleteProvider.LoadSuggestions(new List<string>());
            }
        }


        /// <summary>
        /// A suggestion already has a title, so the map is centered without a reverse geocode. The
        /// flag is set before Text is written so that TextChanged does not search for the chosen
        /// title.
        /// </summary>
        private void SearchTextBox_OnSuggestionSelected(object sender, SuggestionSelectedEventArgs e)
        {
            if (e.SelectedSuggestion == null)
                return;

            var pin = e.SelectedSuggestion as MapPinInfo;
            if (pin != null)
            {
                SetSelectedPinPosition(pin.PlaceCoordinate, true, false);
                _selectedPlaceTitle = pin.PlaceTitle;
                _searchTextBoxContentsJustSetFromApp = true;
                SearchTextBox.Text = pin.PlaceTitle;
            }
        }

        private void SearchForTerm(string searchTerm)
        {
            // Biases the search toward the user's position, then the selected pin, and falls back
            // to 0,0 when neither is known yet.
            var near = _userCoordinate ?? _selectedCoordinate ?? new GeoCoordinate(0, 0);

            SystemTrayHandler.SetBusy(true, this);

            var myQuery = new GeocodeQuery
            {
                SearchTerm = searchTerm,
                GeoCoordinate = near,
                MaxResultCount = 5
            };
            myQuery.QueryCompleted += GeocodeQuery_QueryCompleted;
            myQuery.QueryAsync();
        }

        /// <summary>
        /// Clears the busy indicator set by the search, and detaches the handler from the finished
        /// query object. On error or cancellation the current suggestions are left as they are.
        /// </summary>
        private void GeocodeQuery_QueryCompleted(object sender, QueryCompletedEventArgs<IList<MapLocation>> e)
        {
            SystemTrayHandler.SetBusy(false, this);

            var myQuery = sender as GeocodeQuery;
            if (myQuery != null)
            {
                myQuery.QueryCompleted -= GeocodeQuery_QueryCompleted;
            }

            if (e.Error == null && !e.Cancelled)
            {
                if (e.Result.Count > 0)
                {
                    var pins = e.Result.Select(mapLocation => new MapPinInfo
                    {
                        PlaceCoordinate = mapLocation.GeoCoordinate,
                        PlaceTitle = LocationInformationToString(mapLocation.Information)
                    }).ToList();
                    // If the box was emptied while the query ran, InputString is empty and an
                    // empty list replaces the stale results.
                    _autoCompleteProvider.LoadSuggestions(!string.IsNullOrEmpty(_autoCompleteProvider.InputString) ? pins : new List<MapPinInfo>());
                }
                else
                {
                    _autoCompleteProvider.LoadSuggestions(new List<MapPinInfo>());
                }
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Joins the non-empty parts with ", " in a fixed order. For example, empty Name and
        /// Description, Street "A", HouseNumber "5", City "B" and Country "C" give "A, 5, B, C".
        /// The parts come from locInfo.Address.
        /// </summary>
        private static string LocationInformationToString(LocationInformation locInfo)
        {
            var sb = new System.Text.StringBuilder();
            AddToStringBuilder(sb, locInfo.Name);
            AddToStringBuilder(sb, locInfo.Description);
            AddToStringBuilder(sb, locInfo.Address.Street);
            AddToStringBuilder(sb, locInfo.Address.HouseNumber);
            AddToStringBuilder(sb, locInfo.Address.City);
            AddToStringBuilder(sb, locInfo.Address.Country);
            return sb.ToString();
        }

        private static void AddToStringBuilder(System.Text.StringBuilder sb, string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            if (sb.Length > 0)
                sb.Append(", ");

            sb.Append(text);
        }

        /// <summary>
        /// Looks up a place title for the coordinate; the result is handled in
        /// ReverseGeocodeQuery_QueryCompleted. Exceptions thrown while starting the query are
        /// caught and dropped.
        /// </summary>
        private void StartReverseGeocodeQuery(GeoCoordinate coordinate)
        {
            try
            {
                ReverseGeocodeQuery myQuery = new ReverseGeocodeQuery();
                myQuery.GeoCoordinate = coordinate;
                myQuery.QueryCompleted += ReverseGeocodeQuery_QueryCompleted;

                _reverseGeocodeQueryActive = true;
                myQuery.QueryAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears the busy indicator that was set by MapControl_Tap or kept on by UpdateUserPos.
        /// Only the first result is used, and its title is written with the app flag set so that no
        /// forward search follows. An error with the one HResult checked below opens the
        /// location-service dialog; other errors show nothing.
        /// </summary>
        private void ReverseGeocodeQuery_QueryCompleted(object sender, QueryCompletedEventArgs<IList<MapLocation>> e)
        {
            SystemTrayHandler.SetBusy(false, this);

            var myQuery = sender as ReverseGeocodeQuery;
            if (myQuery != null)
            {
                myQuery.QueryCompleted -= ReverseGeocodeQuery_QueryCompleted;
            }

            if (e.Error == null && !e.Cancelled)
            {
                if (e.Result.Any())
                {
                    var placeString = LocationInformationToString(e.Result[0].Information);
                    _selectedPlaceTitle = placeString;

                    _searchTextBoxContentsJustSetFromApp = true;
                    SearchTextBox.Text = placeString;
                }
            }
            else if (e.Error != null)
            {
                if (e.Error.HResult == -2147467260)
                {
                    ShowLocationException(e.Error);
                }
            }
            _reverseGeocodeQueryActive = false;
        }

        private void SetUserPinPosition(GeoCoordinate userGeoCoordinate)
        {
            // Returns when the overlays do not exist yet. Otherwise the pin is added to the layer
            // only once and is just moved afterwards.
            if (_userPin == null)
            {
                return;
            }

            _userCoordinate = userGeoCoordinate;

            _userPin.GeoCoordinate = _userCoordinate;
            if (!_pinLayer.Contains(_userPin))
            {
                _pinLayer.Add(_userPin);
            }
        }

        // User pin tapping
        private void UserPin_Tapped(object sender, ManipulationStartedEventArgs e)
        {
            // ManipulationStarted on the pin image arrives before the map's Tap, so this flag
            // makes the next MapControl_Tap return without placing a pin at the raw tap point. The
            // selection snaps to the user position without centering, and its title is reverse
            // geocoded.
            _justSetPinToUserPos = true;

            SetSelectedPinPosition(_userCoordinate, false, true);

            e.Handled = true;
            e.Complete();
        }
        #endregion
        #region button handler

        private void CmdMapCenter(object sender, EventArgs e)
        {
            // The location setting is honored: the user is told instead of a fix being requested.
            // When allowed, a fresh fix becomes the centered selection.
            if (NfcAppLogic.AppSettings.SettingUseLocation)
            {
                UpdateUserPos(false, true, true);
            }
            else
            {
                MessageBox.Show(AppResources.MapsPrivacyError, AppResources.MapsPrivacyErrorTitle, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// The flags are passed as given by the callers: OnNavigatedTo passes (true, false, false)
        /// to only move the user pin, or (true, true, true) to also select, center and geocode;
        /// CmdMapCenter passes (false, true, true). The work runs on the dispatcher in an async
        /// lambda, so callers return before the fix arrives.
        /// </summary>
        private void UpdateUserPos(bool allowCachedPosition, bool setAsSelectedPos, bool startReverseGeocodeQuery)
        {
            if (!NfcAppLogic.AppSettings.SettingUseLocation)
            {
                return;
            }

            Dispatcher.BeginInvoke(async () =>
            {
                SystemTrayHandler.SetBusy(true, this);
                var reverseGeocodeStarted = false;

                try
                {
                    Geocoordinate pos = await GetSinglePositionAsync(allowCachedPosition);
                    SetUserPinPosition(pos.ToGeoCoordinate());

                    // A fix also becomes the selection when nothing is selected yet. centerMap
                    // follows setAsSelectedPos, so that fallback selection is not centered.
                    if (setAsSelectedPos || _selectedCoordinate == null)
                    {
                        SetSelectedPinPosition(_userCoordinate, setAsSelectedPos, startReverseGeocodeQuery);
                        reverseGeocodeStarted = startReverseGeocodeQuery;
                    }
                }
                catch (UnauthorizedAccessException unauthorizedEx)
                {
                    ShowLocationException(unauthorizedEx);
                }
                catch (TaskCanceledException)
                {
                    // ignore location timeout exception
                }
                catch (Exception ex)
                {
                    ShowLocationException(ex);
                }

                // When a reverse geocode was started, its completion handler clears the busy
                // indicator instead.
                if (!reverseGeocodeStarted)
                {
                    SystemTrayHandler.SetBusy(false, this);
                }
            });
        }

        /// <summary>
        /// With allowCachedPosition, a fix up to 30 minutes old is accepted and the request is
        /// limited to 15 seconds; otherwise the geolocator's default request is used. Failures
        /// reach UpdateUserPos as exceptions.
        /// </summary>
        public async Task<Geocoordinate> GetSinglePositionAsync(bool allowCachedPosition)
        {
            var geolocator = new Geolocator();
            geolocator.DesiredAccuracy = PositionAccuracy.High;

            if (allowCachedPosition)
            {
                var cachedGeoposition = await geolocator.GetGeopositionAsync(TimeSpan.FromMinutes(30), TimeSpan.FromSeconds(15));
                return cachedGeoposition.Coordinate;
            }
            
            var geoposition = await geolocator.GetGeopositionAsync();
            return geoposition.Coordinate;
        }

        private void ShowLocationException(Exception ex)
        {
            // For this one HResult the user gets OK/Cancel; OK opens the system location settings
            // through the ms-settings-location: URI. Every other error gets a plain message.
            if (ex.HResult == -2147467260)
            {
                if (MessageBox.Show(AppResources.MapsLocationErrorServiceOff, AppResources.MapsLocationErrorTitle, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    Dispatcher.BeginInvoke(async () =>
                        await Windows.System.Launcher.LaunchUriAsync(new Uri("ms-settings-location:")));
                }
            }
            else
            {
                MessageBox.Show(AppResources.MapsLocationError, AppResources.MapsLocationErrorTitle, MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// The one place where the selection changes. It stores the coordinate, enables OK, moves
        /// or adds the red pin, and can center the map. The reverse geocode is posted to the
        /// dispatcher. _selectedPlaceTitle is not changed here; only a chosen suggestion or a
        /// returned reverse geocode replaces it.
        /// </summary>
        private void SetSelectedPinPosition(GeoCoordinate coordinate, bool centerMap, bool startReverseGeocodeQuery)
        {
            _selectedCoordinate = coordinate;
            _appBarOkButton.IsEnabled = _selectedCoordinate != null;

            _selectedPin.GeoCoordinate = coordinate;
            if (!_pinLayer.Contains(_selectedPin))
            {
                _pinLayer.Add(_selectedPin);
            }

            if (centerMap)
                MapControl.SetView(_selectedCoordinate, DefaultCloseupZoomLevel, MapAnimationKind.Parabolic);

            if (startReverseGeocodeQuery)
            {
                Dispatcher.BeginInvoke(() => StartReverseGeocodeQuery(coordinate));
            }
        }

        private void MapControl_Tap(object sender, GestureEventArgs e)
        {
            // Skips the Tap that follows a tap on the user pin, and clears the flag so later taps
            // work normally.
            if (_justSetPinToUserPos)
            {
                _justSetPinToUserPos = false;
                return;
            }

            // Turned off again by ReverseGeocodeQuery_QueryCompleted, because the pin call below
            // always starts a reverse geocode.
            SystemTrayHandler.SetBusy(true, this);

            // The tap point is taken relative to the map, so ConvertViewportPointToGeoCoordinate
            // maps it straight to a coordinate.
            var tapPosition = e.GetPosition((UIElement)sender);
            var tapCoordinate = MapControl.ConvertViewportPointToGeoCoordinate(tapPosition);
            SetSelectedPinPosition(tapCoordinate, false, true);
        }

        private void CmdOk(object sender, EventArgs e)
        {
            if (_selectedCoordinate != null)
            {
                // Stored in settings so the next visit opens at this position (see OnNavigatedTo).
                // The title falls back to the search box text when no title was set.
                NfcAppLogic.AppSettings.LastMapPosition = _selectedCoordinate;
                NfcAppLogic.ParameterPassCache.SelectedMapCoordinate = _selectedCoordinate;
                NfcAppLogic.ParameterPassCache.SelectedMapPlaceTitle = _selectedPlaceTitle ?? SearchTextBox.Text;
                NfcAppLogic.ParameterPassCache.AddMapPositionToRecord = true;
                NavigationService.GoBack();
            }
        }
        #endregion

        protected override void OnOrientationChanged(OrientationChangedEventArgs e)
        {
            base.OnOrientationChanged(e);
            // Keeps the page layout in step with rotation; OnNavigatedTo applies the same call for
            // the starting orientation.
            PageSettings.SwitchPageOrientation(e.Orientation);
        }

        private void MapControl_Loaded(object sender, RoutedEventArgs e)
        {
            // API key for MapControl
            Microsoft.Phone.Maps.MapsSettings.ApplicationContext.ApplicationId = "YOUR_MAPS_APPLICATION_ID";
            Microsoft.Phone.Maps.MapsSettings.ApplicationContext.AuthenticationToken = "YOUR_MAPS_AUTHENTICATION_TOKEN";
        }

        private void SearchTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting everything on focus lets new typing replace the current place title.
            var textBox = sender as RadAutoCompleteBox;
            if (textBox != null)
                textBox.SelectAll();
        }
    }
}
