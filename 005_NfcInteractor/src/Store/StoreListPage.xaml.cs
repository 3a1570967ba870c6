/*
 * Searches the phone app store catalog for a query from the navigation query string and lets the
 * user pick one app to send back. OnNavigatedTo stores the query and calls StartStoreSearch, which
 * first builds the request from the device's OS version, culture, region, name and manufacturer.
 * If that download fails, SearchResultsRequestCompleted retries once with fixed default
 * parameters. A successful Atom reply is turned into StoreApp objects with icon URLs and bound to
 * SelectionListBox. SetBusy and ShowError share _errorState to keep error text visible, and a
 * selection is passed back through NfcAppLogic.ParameterPassCache.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using NfcInteractor.Analytics;
using NfcInteractor.Nfc;
using NfcInteractor.Resources;
using NfcInteractor.Tools;

namespace NfcInteractor.Store
{
    public partial class StoreListPage
    {
        /// <summary>
        /// Every device parameter is fixed and only the escaped query is filled in; this form is
        /// used for the single retry after a failed device-specific request.
        /// </summary>
        private const string QueryUrlSearchDefaults =
@"http://marketplaceedgeservice.windowsphone.com/v9/catalog/apps?os=8.10.14234.0&cc=US&oc=&lang=en-US&hw=469838850&dm=Virtual&oemId=Microsoft&moId=&chunkSize=50&q={0}&cf=";

        /// <summary>
        /// Placeholders in order: OS version, cc, lang, device name, manufacturer, escaped query.
        /// </summary>
        private const string QueryUrlSearch =
@"http://marketplaceedgeservice.windowsphone.com/v9/catalog/apps?os={0}&cc={1}&oc=&lang={2}&hw=469838850&dm={3}&oemId={4}&moId=&chunkSize=50&q={5}&cf=";

        /// <summary>
        /// Small icon request; {0} is the ImageId taken from the catalog entry.
        /// </summary>
        private const string QueryUrlImage = @"http://cdn.marketplaceimages.windowsphone.com/v8/images/{0}?hw=469838850&imagetype=icon_small";

        private bool _errorState;
        private string _searchQuery;
        /// <summary>
        /// Set once the default-parameter request is sent, so a second failure is reported rather
        /// than retried; OnNavigatedTo does not reset it.
        /// </summary>
        private bool _usedDefaultSettings;

        public StoreListPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Reset on each navigation so an earlier error does not keep the list hidden.
            _errorState = false;
            SetBusy(true);

            string searchQuery;
            // Without a SearchQuery entry the page stays busy and no search starts.
            if (!NavigationContext.QueryString.TryGetValue("SearchQuery", out searchQuery))
                return;

            if (string.IsNullOrEmpty(searchQuery))
            {
                ShowError(AppResources.ErrorStoreNoSearchQuery);
                return;
            }

            // Kept in a field because the retry with default settings needs the same query.
            _searchQuery = searchQuery;
            StartStoreSearch(false);

            PageSettings.SwitchPageOrientation(((PhoneApplicationFrame) System.Windows.Application.Current.RootVisual).Orientation);
            PageSettings.ApplyBackgroundImage(Orientation);
            AnalyticsInsights.LogPageView("Phone/Page/StoreList");
        }

        private void StartStoreSearch(bool useDefaultSettings)
        {
            // Exceptions while reading device information or building the Uri are shown as a web
            // request error instead of leaving the navigation handler.
            try
            {
                string uriString;

                if (useDefaultSettings)
                {
                    uriString = string.Format(QueryUrlSearchDefaults, Uri.EscapeDataString(_searchQuery));
                    _usedDefaultSettings = true;
                }
                else
                {
                    string os = Environment.OSVersion.Version.ToString();
                    string cc = CultureInfo.CurrentUICulture.Name;
                    string lang = RegionInfo.CurrentRegion.TwoLetterISORegionName;
                    string dm = DeviceStatus.DeviceName;
                    string oemId = DeviceStatus.DeviceManufacturer;

                    // The region code fills the cc parameter and the culture name fills lang: with
                    // culture en-US in region US, the URL gets cc=US and lang=en-US.
                    uriString = string.Format(QueryUrlSearch, os, lang, cc, dm, oemId, Uri.EscapeDataString(_searchQuery));
                }

                var searchClient = new WebClient();
                searchClient.DownloadStringCompleted += SearchResultsRequestCompleted;
                searchClient.DownloadStringAsync(new Uri(uriString));
            }
            catch (Exception ex)
            {
                ShowError(string.Format(AppResources.ErrorStoreSearchWebRequest, ex.Message));
            }
        }

        private void SetBusy(bool isBusy)
        {
            // Posts the visibility switch to the UI thread; _errorState overrides isBusy so an
            // error message stays visible.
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
                // Set before SetBusy(false), so the visibility update that SetBusy posts keeps the
                // error text in place of the list.
                _errorState = true;
                SetBusy(false);
            });
        }

        private void SearchResultsRequestCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // A first failure retries through the dispatcher with default settings and leaves the
            // busy indicator on; only when the defaults request also fails does the code below
            // show an error.
            if (e.Error != null && !_usedDefaultSettings)
            {
                Deployment.Current.Dispatcher.BeginInvoke(() => StartStoreSearch(true));
                return;
            }

            SetBusy(false);

            if (e.Error == null)
            {
                try
                {
                    // In the query below, Id and ImageId take the third colon-separated part of
                    // their element's text, so "a:b:c" yields "c"; text with fewer than three
                    // parts throws, and the catch reports the whole reply as a parsing error.
                    XDocument itemcatalog = XDocument.Parse(e.Result);
                    XNamespace xNsAtom = "http://www.w3.org/2005/Atom";
                    XNamespace xNsZune = "http://schemas.zune.net/catalog/apps/2008/02";

                    // Entries lacking an Atom id, a Zune image with an id, or a Zune publisher are
                    // dropped; each Select wraps the previous anonymous object, hence the nested
                    // c.c.c.c paths back to the entry.
                    var storeAppItems = itemcatalog
                        .Elements(xNsAtom + "feed")
                        .Elements(xNsAtom + "entry")
                        .Select(query => new {query, itemId = query.Element(xNsAtom + "id")})
                        .Where(c => c.itemId != null)
                        .Select(c => new {c, imageElement = c.query.Element(xNsZune + "image")})
                        .Where(c => c.imageElement != null)
                        .Select(c => new {c, imageId = c.imageElement.Element(xNsZune + "id")})
                        .Where(c => c.imageId != null)
                        .Select(c => new {c, publisherName = c.c.c.query.Element(xNsZune + "publisher")})
                        .Where(c => c.publisherName != null)
                        .Select(c => new StoreApp
                        {
                            Title = (string) c.c.c.c.query.Element(xNsAtom + "title"),
                            Id = c.c.c.c.itemId.Value.Split(':')[2],
                            ImageId = c.c.imageId.Value.Split(':')[2],
                            Publisher = (string) c.publisherName.Element(xNsZune + "name"),
                        })
                        .ToList();

                    if (storeAppItems.Any())
                    {
                        // Get the image URL for all downloaded elements
                        foreach (StoreApp curElement in storeAppItems.Where(curElement => !string.IsNullOrEmpty(curElement.ImageId)))
                        {
                            // The ImageId becomes the path segment after images/, so ImageId "c"
                            // requests images/c with the fixed small-icon parameters.
                            curElement.ImageUrl = string.Format(QueryUrlImage, curElement.ImageId);
                        }

                        SelectionListBox.ItemsSource = storeAppItems;
                    }
                    else
                    {
                        ShowError(AppResources.ErrorStoreNoResults);
                    }
                }
                catch (Exception ex)
                {
                    // Covers malformed XML as well as the index errors from short ids.
                    ShowError(string.Format(AppResources.ErrorStoreXmlParsing, ex.Message));
                }
            }
            else
            {
                // Reached only after the default-settings retry has also failed.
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

            StoreApp selectionValue = SelectionListBox.SelectedValue as StoreApp;
            if (selectionValue == null)
                return;

            // Passes Id and Title through the shared NfcAppLogic.ParameterPassCache and sets
            // AddStoreAppIdToRecord to true before going back.
            NfcAppLogic.ParameterPassCache.SelectedStoreAppId = selectionValue.Id;
            NfcAppLogic.ParameterPassCache.SelectedStoreAppTitle = selectionValue.Title;
            NfcAppLogic.ParameterPassCache.AddStoreAppIdToRecord = true;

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
