/*
 * Searches Spotify for a query passed in the navigation query string and lets the user pick one
 * result to send back. OnNavigatedTo checks the query and a numeric search type, then starts an
 * asynchronous download. SearchResultsRequestCompleted parses the XML reply into SpotifyItem
 * objects and binds them to SelectionListBox. SetBusy and ShowError share _errorState to decide
 * whether BusyText or the list is visible, and both post their UI changes through the dispatcher.
 * Picking an item writes its Id and Name into NfcAppLogic.ParameterPassCache and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using NdefExtensions;
using NfcInteractor.Analytics;
using NfcInteractor.Nfc;
using NfcInteractor.Resources;
using NfcInteractor.Tools;

namespace NfcInteractor.Spotify
{
    public partial class SpotifyListPage
    {
        // Query URL format: http://api.spotify.com/v1/search?query={search_String}&type={type}
        private const string QueryUrlSearch = "http://api.spotify.com/v1/search?query={1}&type={0}";

        /// <summary>
        /// The search type as text, used both in the request URL and as the element name of each
        /// result in the reply; it is left unset when SearchTypeInt is missing or invalid.
        /// </summary>
        private string _spotifySearchTypeString;
        private NdefSpotifyRecord.SpotifyUriType _spotifySearchType;
        /// <summary>
        /// Set by ShowError; while true, SetBusy keeps BusyText visible and the list hidden even
        /// after busy is cleared.
        /// </summary>
        private bool _errorState;

        public SpotifyListPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Reset on each navigation so an earlier error does not keep the list hidden.
            _errorState = false;
            SetBusy(true);

            // Get the search query
            string searchQuery;
            // When SearchQuery or SearchTypeInt is absent, the method returns with the page still
            // busy and no request started.
            if (NavigationContext.QueryString.TryGetValue("SearchQuery", out searchQuery))
            {
                if (string.IsNullOrEmpty(searchQuery))
                {
                    ShowError(AppResources.ErrorSpotifyNoSearchQuery);
                    return;
                }

                // Get the search type
                string searchTypeAsInt;
                if (NavigationContext.QueryString.TryGetValue("SearchTypeInt", out searchTypeAsInt))
                {
                    int tempInt;
                    // Text such as "abc", or a number that is not a defined SpotifyUriType value,
                    // fails this check and leads to the search type error below.
                    if (!string.IsNullOrEmpty(searchTypeAsInt) && int.TryParse(searchTypeAsInt, out tempInt) &&
                        Enum.IsDefined(typeof (NdefSpotifyRecord.SpotifyUriType), tempInt))
                    {
                        _spotifySearchType = (NdefSpotifyRecord.SpotifyUriType) tempInt;
                        _spotifySearchTypeString = NdefSpotifyRecord.ConvertTypeToString(_spotifySearchType);
                    }

                    if (string.IsNullOrEmpty(_spotifySearchTypeString))
                    {
                        ShowError(AppResources.ErrorSpotifyNoSearchType);
                        return;
                    }

                    // The type fills {0} and the escaped query fills {1}; for query "a b" and type
                    // "t", the URL ends in query=a%20b&type=t.
                    string uriString = string.Format(QueryUrlSearch, _spotifySearchTypeString, Uri.EscapeDataString(searchQuery));

                    var searchClient = new WebClient();
                    // The handler is attached before the download starts, so the completion event
                    // cannot be missed.
                    searchClient.DownloadStringCompleted += SearchResultsRequestCompleted;
                    searchClient.DownloadStringAsync(new Uri(uriString));
                    // Orientation, background and the analytics page view are applied only once
                    // the search has started; the error paths above skip them.
                    PageSettings.SwitchPageOrientation(((PhoneApplicationFrame) System.Windows.Application.Current.RootVisual).Orientation);
                    PageSettings.ApplyBackgroundImage(Orientation);
                    AnalyticsInsights.LogPageView("Phone/Page/Spotify");
                }
            }
        }

        private void SetBusy(bool isBusy)
        {
            // Visibility changes are posted to the UI dispatcher, while the system tray indicator
            // is set directly on the calling thread.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                BusyText.Visibility = isBusy || _errorState ? Visibility.Visible : Visibility.Collapsed;
                SelectionListBox.Visibility = isBusy || _errorState ? Visibility.Collapsed : Visibility.Visible;
            });
            SystemTrayHandler.SetBusy(isBusy, this);
        }

        private void ShowError(string errorText)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                BusyText.Text = errorText;
                BusyText.Visibility = Visibility.Visible;
                SelectionListBox.Visibility = Visibility.Collapsed;
                // _errorState is set before SetBusy(false), so the visibility update that SetBusy
                // posts sees it and keeps the error text in place of the list.
                _errorState = true;
                SetBusy(false);
            });
        }

        private void SearchResultsRequestCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // Busy is cleared first; any error below then calls ShowError, which sets _errorState
            // and hides the list again.
            SetBusy(false);

            if (e.Error == null)
            {
                try
                {
                    XDocument itemcatalog = XDocument.Parse(e.Result);

                    // A document without a root ends the method here, without binding results or
                    // showing an error.
                    if (itemcatalog.Document == null || itemcatalog.Document.Root == null)
                        return;

                    // Result elements are looked up in the root's default namespace, so the
                    // reply's namespace need not be known in advance.
                    XNamespace spotifyNs = itemcatalog.Document.Root.GetDefaultNamespace();

                    if (itemcatalog.Root != null)
                    {
                        // Each root child named after the search type becomes one item; a missing
                        // href or name gives null, and Artist is empty when there is no artist
                        // element, otherwise it takes the text of that element's name child.
                        List<SpotifyItem> storeAppItems = itemcatalog.Root.Elements(spotifyNs + _spotifySearchTypeString)
                            .Select(query => new SpotifyItem
                            {
                                Url = (string) query.Attribute("href"),
                                Name = (string) query.Element(spotifyNs + "name"),
                                Artist = query.Element(spotifyNs + "artist") == null ? string.Empty : (string)query.Element(spotifyNs + "artist").Element(spotifyNs + "name"),
                            })
                            .ToList();

                        if (storeAppItems.Any())
                        {
                            foreach (SpotifyItem curElement in storeAppItems)
                            {
                                // Id is the third colon-separated part of Url: "x:y:z" yields "z",
                                // while a Url with fewer than three parts leaves Id null.
                                if (!string.IsNullOrEmpty(curElement.Url))
                                {
                                    string[] urlSplit = curElement.Url.Split(':');
                                    if (urlSplit.Length > 2)
                                    {
                                        curElement.Id = urlSplit[2];
                                    }
                                }
                            }

                            SelectionListBox.ItemsSource = storeAppItems;
                        }
                        else
                        {
                            ShowError(AppResources.ErrorSearchNoResults);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Malformed XML or any other exception during parsing is shown with its
                    // message inside the parsing error text.
                    ShowError(string.Format(AppResources.ErrorStoreXmlParsing, ex.Message));
                }
            }
            else
            {
                // Any download failure shows the general internet error; no retry is made.
                ShowError(AppResources.ErrorStoreInternetGeneral);
            }
        }

        private void SelectionListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (SelectionListBox == null || SelectionListBox.SelectedValue == null)
                return;

            // The choice is returned by going back, so without a previous page the selection is
            // ignored.
            if (!NavigationService.CanGoBack)
                return;

            SpotifyItem selectionValue = SelectionListBox.SelectedValue as SpotifyItem;
            if (selectionValue == null)
                return;

            // The selection is handed on through the shared NfcAppLogic.ParameterPassCache, with
            // AddSpotifyIdToRecord set to true alongside the Id and Name.
            NfcAppLogic.ParameterPassCache.SelectedSpotifyId = selectionValue.Id;
            NfcAppLogic.ParameterPassCache.SelectedSpotifyTitle = selectionValue.Name;
            NfcAppLogic.ParameterPassCache.AddSpotifyIdToRecord = true;

            NavigationService.GoBack();
        }

        protected override void OnOrientationChanged(OrientationChangedEventArgs e)
        {
            base.OnOrientationChanged(e);
            // Re-applies the page layout for the new orientation.
            PageSettings.SwitchPageOrientation(e.Orientation);
        }
    }
}
