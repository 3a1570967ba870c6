using Microsoft.Phone.Controls;
using NdefLibrary.Ndef;
using DalvoNor.FacebookViewModels;
using DalvoNor.FavouriteHistoryClasses;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Windows.Storage.Streams;

namespace DalvoNor.XML.SocialPages
{
    public partial class FacebookLikePageNew : PhoneApplicationPage
    {
        private FacebookViewModel m_FVM;
        public static readonly DependencyProperty SearchProgressVisibilityProperty =
           DependencyProperty.Register("SearchProgressVisibility", typeof(Visibility), typeof(FacebookLikePageNew), null);
        public Visibility SearchProgressVisibility
        {
            get { return (Visibility)GetValue(SearchProgressVisibilityProperty); }
            set { SetValue(SearchProgressVisibilityProperty, value); }
        }
        private FacebookListBoxItems m_FLBI = new FacebookListBoxItems();
        private string searchTerm = string.Empty;

        public FacebookLikePageNew()
        {
            InitializeComponent();
            // The view model is the instance declared in the page resources, the same one the
            // layout binds to, so events from it reach this page.
            m_FVM = (FacebookViewModel)Resources["FBviewModel"];
            resultListBox.ItemRealized += new EventHandler<ItemRealizationEventArgs>(resultListBox_ItemRealized);
            m_FVM.LoadedResults += new EventHandler(m_FVM_LoadedResults);
        }

        #region EventHandlers
        /// <summary>
        /// LoadedResults may be raised off the UI thread, so the progress bar is hidden through the
        /// Dispatcher.
        /// </summary>
        private void m_FVM_LoadedResults(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(() =>
            {
                SearchProgressVisibility = Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Hides the search progress whenever the page is shown.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            SearchProgressVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// This event is firing whenever we reach the end of the list box.
        /// The next page of results is then loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void resultListBox_ItemRealized(object sender, ItemRealizationEventArgs e)
        {
            // Loads the next page when the fifth item from the end is realized, so more results
            // arrive before the user reaches the bottom. With fewer than five items nothing more
            // is loaded, and IsLoading stops a second request while one is in flight.
            if (!m_FVM.IsLoading && resultListBox.ItemsSource != null && resultListBox.ItemsSource.Count >= 5
                    && e.ItemKind == LongListSelectorItemKind.Item
                    && (e.Container.Content as DalvoNor.FacebookModel.FacebookModelResult).Equals(resultListBox.ItemsSource[resultListBox.ItemsSource.Count - 5])
                    )
            {
                // Passes an empty search term because the paging URL already carries the query.
                m_FVM.LoadPage(m_FVM.m_FBR.Paging.Next, "");
            }
        }

        /// <summary>
        /// This event is firing whenever we tap on the button of in the list box
        /// using the tag string of the button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnListBoxItemLick(object sender, RoutedEventArgs e)
        {
            // The Tag is "id|name". Only the first "|" splits it, so the name may hold more of
            // them. A tag with no "|" gives pos -1, and the first Substring throws.
            Button b = (Button)sender;
            string s = b.Tag.ToString();
            int pos = s.IndexOf("|");
            m_FLBI.FacebookId = s.Substring(0, pos);
            m_FLBI.FacebookPageName = s.Substring(pos + 1, s.Length - (pos + 1));
            StartRecording();
        }

        /// <summary>
        /// Event fire when we press the magnifier button on the native keyboard.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Old results are cleared before the new term is read, so pages from the last
                // search do not mix with the new ones.
                ResetPageItems();
                searchTerm = this.SearchTextBox.Text.Trim();
                // close keyboard
                Focus();
                if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                {
                    MessageBoxResult messageBoxResult = MessageBox.Show(DalvoNor.Resources.AppResources.nointernetconnection, DalvoNor.Resources.AppResources.Oops, MessageBoxButton.OK);
                    if (messageBoxResult == MessageBoxResult.OK || messageBoxResult == MessageBoxResult.None)
                    {
                        NavigationService.GoBack();
                    }
                    return;
                }

                Dispatcher.BeginInvoke(() =>
                {
                    SearchProgressVisibility = Visibility.Visible;
                });
                // The {0} placeholder is filled by LoadPage with the URL-escaped searchTerm.
                m_FVM.LoadPage("http://graph.facebook.com/search?q={0}&type=page", Uri.EscapeDataString(searchTerm));
            }
        }
        #endregion

        /// <summary>
        /// For premiers UI user experience we put select all event on the texbox.
        /// Now we can write without press backspace or mouse selection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            SearchTextBox.SelectAll();
        }

        /// <summary>
        /// This is the method that is calling when we tap the write tag button.
        /// Here we store all necessary messages and push them to the write tag page.
        /// </summary>
        private void StartRecording()
        {
            Windows.Storage.Streams.DataWriter DataWriterObject = new Windows.Storage.Streams.DataWriter();
            DataWriterObject.UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding.Utf8;
            NdefLibrary.Ndef.NdefSocialRecord tempSocial = new NdefLibrary.Ndef.NdefSocialRecord();
            tempSocial.SocialType = NdefLibrary.Ndef.NdefSocialRecord.NfcSocialType.Facebook;
            tempSocial.SocialUserName = m_FLBI.FacebookId;
            tempSocial.NfcAction = NdefLibrary.Ndef.NdefSpActRecord.NfcActionType.DoAction;
            tempSocial.AddTitle(new NdefLibrary.Ndef.NdefTextRecord { LanguageCode = "en", Text = m_FLBI.FacebookPageName });
            NdefMessage tempMessage = new NdefMessage { tempSocial };
            string temp = Guid.NewGuid().ToString("n");
            (App.Current as App).m_AllFavoriteHistory.Add(new FavoriteHistoryClass("facebook", "/Assets/Image/icon.facebook.png", "social", m_FLBI.FacebookPageName, tempMessage.ToByteArray().Length.ToString(), temp));
            (App.Current as App).m_HistoryDictionary.Add(temp, tempMessage.ToByteArray());

            NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterToWitchIndex=1", UriKind.Relative));
        }

        /// <summary>
        /// This method reset all page items
        /// </summary>
        private void ResetPageItems()
        {
            Microsoft.Phone.Controls.LongListSelector t = new LongListSelector();
            t = resultListBox;
            m_FVM.ItemReset();
            resultListBox = new LongListSelector();
            resultListBox.ItemRealized += new EventHandler<ItemRealizationEventArgs>(resultListBox_ItemRealized);
            resultListBox.DataContext = t.DataContext;
            resultListBox.ItemTemplate = t.ItemTemplate;
            resultListBox.ItemsSource = t.ItemsSource;
        }
    }

    class FacebookListBoxItems
    {
        public string FacebookId
        {
            get;
            set;
        }

        public string FacebookPageName
        {
            get;
            set;
        }

        public string FacebookCategory
        {
            get;
            set;
        }
    }
}
