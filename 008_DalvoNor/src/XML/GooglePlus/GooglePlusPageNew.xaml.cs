/*
 * Searches Google+ people through the view model and loads further result pages as the user
 * scrolls near the end of the list. Tapping a result builds an NDEF social record from the
 * person's id and display name. It stores the record's bytes in the app's shared history under a
 * new GUID and opens the tag-writing page. searchTerm ties paging to the last search, and m_ILGP
 * carries the tapped person from the click handler into StartRecording.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using NdefLibrary.Ndef;
using DalvoNor.GoogleViewModel;
using DalvoNor.XML.TagRecording;
using System;
using System.IO.IsolatedStorage;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalvoNor.FavouriteHistoryClasses;
using DalvoNor.Resources;
using Windows.Storage.Streams;

namespace DalvoNor.XML.GooglePlus
{
    public partial class GooglePlusPageNew : PhoneApplicationPage
    {
        private DalvoNor.GoogleViewModel.GoogleViewModel _viewModel;
        private ItemsListBoxGooglePlus m_ILGP = new ItemsListBoxGooglePlus();
        /// <summary>
        /// Trimmed text from the last Enter; paging queries reuse it.
        /// </summary>
        private string searchTerm = string.Empty;

        public GooglePlusPageNew()
        {
            InitializeComponent();

            // The view model must be declared in the page resources under "viewModel", or this
            // cast fails.
            _viewModel = (DalvoNor.GoogleViewModel.GoogleViewModel)Resources["viewModel"];

            resultListBox.ItemRealized += resultListBox_ItemRealized;
        }

        void resultListBox_ItemRealized(object sender, ItemRealizationEventArgs e)
        {
            // Fetches the next page when the realized item is the fifth from the end, with at
            // least five items loaded and no load in progress. With 20 items, realizing the item
            // at index 15 requests the page for NextPageToken.
            if (!_viewModel.IsLoading && resultListBox.ItemsSource != null && resultListBox.ItemsSource.Count >= 5 && e.ItemKind == LongListSelectorItemKind.Item && ((e.Container.Content) as DalvoNor.GoogleModel.GoogleItemResult).Equals(resultListBox.ItemsSource[resultListBox.ItemsSource.Count - 5]))
            {
                // The search term goes into the query URL-escaped, and the page token fills
                // the {0} slot.
                _viewModel.LoadPage("https://www.googleapis.com/plus/v1/people?query=" + Uri.EscapeDataString(searchTerm) + "&pageToken={0}&maxResults=20&key=YOUR_API_KEY", _viewModel.m_GPR.NextPageToken);
            }
        }

        private void OnListBoxItemClick(object sender, RoutedEventArgs e)
        {
            Button b = (Button)sender;
            string temp = b.Tag.ToString();
            // Tag holds "id|name", split at the first '|': "123|Ann Lee" gives id "123" and name
            // "Ann Lee". A tag without '|' makes IndexOf return -1, and Substring then throws
            // ArgumentOutOfRangeException.
            int index = temp.IndexOf("|");
            m_ILGP.GoogleID = temp.Substring(0, index);
            m_ILGP.GoogleDisplayName = temp.Substring(index + 1, temp.Length - (index + 1));
            StartRecording();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ResetPageItems();

                searchTerm = SearchTextBox.Text.Trim();
                // Moves focus off the search box.
                this.Focus();

                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    MessageBoxResult m = MessageBox.Show(AppResources.nointernetconnection, AppResources.Oops, MessageBoxButton.OK);
                    // Either result leads back, and the return skips the search.
                    if (m == MessageBoxResult.OK || m == MessageBoxResult.None)
                    {
                        NavigateBack();
                    }
                    return;
                }
                // Here the escaped term is passed as the argument for the {0} slot, where paging
                // passes the page token instead.
                _viewModel.LoadPage("https://www.googleapis.com/plus/v1/people?query={0}&maxResults=20&key=YOUR_API_KEY", Uri.EscapeDataString(searchTerm));
            }
        }

        private void NavigateBack()
        {
            this.NavigationService.GoBack();
        }

        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all lets typing replace the previous term.
            SearchTextBox.SelectAll();
        }

        private void StartRecording()
        {
            DataWriter dataWriter = new DataWriter();
            dataWriter.UnicodeEncoding = UnicodeEncoding.Utf8;

            NdefSocialRecord socialRecord = new NdefSocialRecord()
            {
                SocialType = NdefSocialRecord.NfcSocialType.GooglePlus,
                SocialUserName = m_ILGP.GoogleID,
                NfcAction = NdefSpActRecord.NfcActionType.DoAction,
            };
            // The display name becomes an English title record attached to the social record.
            socialRecord.AddTitle(new NdefTextRecord()
            {
                LanguageCode = "en",
                Text = m_ILGP.GoogleDisplayName,
            });

            NdefMessage m = new NdefMessage { socialRecord };

            string id = Guid.NewGuid().ToString("n");
            App app = Application.Current as App;
            // The size shown is the byte length of the same message stored in the dictionary
            // below.
            app.m_AllFavoriteHistory.Add(new FavoriteHistoryClass("google", "/Assets/Image/icon.googleplus.png", "social", m_ILGP.GoogleDisplayName, m.ToByteArray().Length.ToString(), id));
            app.m_HistoryDictionary.Add(id, m.ToByteArray());
            NavigationService.Navigate(new Uri(string.Format("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex={0}", 1), UriKind.Relative));
        }


        private void ResetPageItems()
        {
            // Clears the view model's items and points the resultListBox field at a new selector.
            // That selector takes the old one's DataContext, template and ItemsSource, and it must
            // be subscribed to ItemRealized again for paging to keep working.
            LongListSelector current = new LongListSelector();
            current = resultListBox;
            _viewModel.ItemsReset();
            resultListBox = new LongListSelector();
            resultListBox.ItemRealized += resultListBox_ItemRealized;
            resultListBox.DataContext = current.DataContext;
            resultListBox.ItemTemplate = current.ItemTemplate;
            resultListBox.ItemsSource = current.ItemsSource;
        }
    }
}
