/*
 * Builds the start panorama from state held on the App instance. Each load relabels the two menu
 * items, may run a flight-mode check, and refills the history and favorites lists with the newest
 * entries. Taps on favorites, history rows and idea items become relative page URIs passed to
 * NavigationService. Choosing a favorite copies its stored bytes into m_HistoryDictionary under a
 * fresh GUID. It also adds a matching entry to m_AllFavoriteHistory before opening the write-tag
 * page, so the two App collections move together. The view model is loaded at most once, from
 * OnNavigatedTo.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Collections.Generic;
using Windows.System;
using System.Threading;
using System.Windows.Threading;
using System.IO.IsolatedStorage;
using DalvoNor.Resources;
using DalvoNor.HelperClasses;

namespace DalvoNor
{
    public partial class MainPage : PhoneApplicationPage
    {
        // Constructor
        public MainPage()
        {
            InitializeComponent();
            // Set the data context of the page
            DataContext = App.ViewModel;
            // MainPageLoaded clears both lists before filling them, so repeated Loaded events do
            // not duplicate rows.
            Loaded += MainPageLoaded;
        }

        private void MainPageLoaded(object sender, RoutedEventArgs e)
        {
            // Menu items are picked by position. Item 0 gets the about text and item 1 gets the
            // settings text, so reordering the menu in XAML changes which label each one shows.
            // The as-cast with its null check skips an item that is not an ApplicationBarMenuItem.
            var appBarSetting = ApplicationBar.MenuItems[0] as ApplicationBarMenuItem;
            if (appBarSetting != null)
            {
                appBarSetting.Text = AppResources.about;
            }

            var appBarAbout = ApplicationBar.MenuItems[1] as ApplicationBarMenuItem;
            if (appBarAbout != null)
            {
                appBarAbout.Text = AppResources.settings;
            }

            // AskForFlightMode is set to true after the first pass whichever branch runs, so the
            // network and Bluetooth check happens once for the App instance and later loads skip
            // it.
            if ((Application.Current as App).AskForFlightMode == false)
            {
                CheckForFlightMode mFlightMode = new CheckForFlightMode();

                // Bluetooth is only checked when CheckNetwork reports false.
                if (CheckForFlightMode.CheckNetwork() == false)
                {
                    // checkBlueTooth runs on a worker thread while the UI thread spins on IsAlive.
                    // That way bth is read only after the worker has finished, and the page stays
                    // blocked until then.
                    Thread thread = new Thread(mFlightMode.checkBlueTooth);
                    thread.Start();

                    while (thread.IsAlive == true) { }

                    if (mFlightMode.bth == false)
                    {
                        // OK opens the airplane-mode settings page through the ms-settings URI;
                        // Cancel just carries on loading.
                        MessageBoxResult result = MessageBox.Show(AppResources.FlightModeOFF, AppResources.Oops, MessageBoxButton.OKCancel);

                        if (result == MessageBoxResult.OK)
                        {
                            Launcher.LaunchUriAsync(new Uri("ms-settings-airplanemode:"));
                        }
                    }
                }
                (Application.Current as App).AskForFlightMode = true;
            }
            
            // Shows up to four of the newest history entries, walking m_AllFavoriteHistory from
            // its end because new entries are appended. With six entries, indices 5, 4, 3 and 2
            // are shown, and historyIndex reaches 4 before index 1 is read. With no entries, both
            // history controls are collapsed.
            if ((Application.Current as App).m_AllFavoriteHistory.Count > 0)
            {
                m_TextBlockMoreHistory.Visibility = Visibility.Visible;
                m_PanItemHistory.Visibility = Visibility.Visible;
                m_ListBoxHis.Items.Clear();

                int historyIndex = 0;

                for (int i = (Application.Current as App).m_AllFavoriteHistory.Count() - 1; i >= 0; i--)
                {
                    historyIndex++;

                    var item = (Application.Current as App).m_AllFavoriteHistory[i];

                    m_ListBoxHis.Items.Add(new ListItemFavHist
                    {
                        m_ImagePath = item.m_IconPath,
                        m_Action = item.m_Action,
                        m_Description = item.m_Description,
                        m_ID = item.m_TagID
                    });

                    if (historyIndex == 4)
                    {
                        break;
                    }
                }
            }
            else
            {
                m_TextBlockMoreHistory.Visibility = Visibility.Collapsed;
                m_PanItemHistory.Visibility = Visibility.Collapsed;
            }

            // Favorites are rebuilt on every load as well, after history.
            AddingFavoritesItems();
        }

        // Handle navigation when the page is opened
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // LoadData runs only while IsMainPageDataLoaded is false, but IsDataLoaded is set on
            // every navigation regardless.
            if (!App.ViewModel.IsMainPageDataLoaded)
            {
                App.ViewModel.LoadData();
            }

            App.ViewModel.IsDataLoaded = true;
        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            // The button's Tag is compared with Key[0] of each favorites entry; a null Tag makes
            // the click do nothing.
            var m_FromPageButton = ((Button)sender);

            if (m_FromPageButton.Tag != null)
            {
                var tempDic = (Application.Current as App).m_FavoritesDictionary;

                // The "n" format gives 32 hex digits with no hyphens. The same id becomes the
                // history entry's last argument and the m_HistoryDictionary key, which ties the
                // entry to its bytes.
                var idOfTheFavoriteData = Guid.NewGuid().ToString("n");

                foreach (var item in tempDic)
                {
                    // Only the first match is copied. Key[2], Key[1], the colour that
                    // WitchColorToUse derives from Key[3], and Key[4] fill the entry's first four
                    // slots, and Value.Length supplies the size string.
                    if (item.Key[0] == m_FromPageButton.Tag.ToString())
                    {
                        (Application.Current as App).m_AllFavoriteHistory.Add(new FavouriteHistoryClasses.FavoriteHistoryClass(item.Key[2], item.Key[1],
                            HelperClasses.WitchColorToUse.WhitchCategotyForIsThisColor(item.Key[3]), item.Key[4],
                            item.Value.Length.ToString(), idOfTheFavoriteData));

                        (Application.Current as App).m_HistoryDictionary.Add(idOfTheFavoriteData, item.Value);
                        break;
                    }
                }

                // If no key matched, the page still navigates with nothing added to history. The
                // Tag goes in parameterTL, and the trailing PARAMETERFAVORITES segment carries no
                // value.
                NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterTL=" + m_FromPageButton.Tag.ToString() + "&PARAMETERFAVORITES", UriKind.Relative));
            }
        }

        private void OnItemSelectNavigation(object sender, RoutedEventArgs e)
        {
            var m_FromPageButton = ((Button)sender);
            // The sender's Tag must hold a relative page URI; a null Tag throws on ToString.
            NavigationService.Navigate(new Uri(m_FromPageButton.Tag.ToString(), UriKind.Relative));
        }

        private void OnImageTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            var m_FromPageImage = ((Image)sender);
            NavigationService.Navigate(new Uri(m_FromPageImage.Tag.ToString(), UriKind.Relative));
        }

        private void OnTextBlockTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            var m_FromPageImage = ((TextBlock)sender);

            // The empty-history message appears only when the tapped text equals the m_History
            // resource; any other text block navigates to its Tag even when history is empty.
            if ((Application.Current as App).m_AllFavoriteHistory.Count < 1 && m_FromPageImage.Text == AppResources.m_History)
            {
                MessageBox.Show(AppResources.Thishistoryisempty, AppResources.Oops, MessageBoxButton.OK);
            }
            else
                NavigationService.Navigate(new Uri(m_FromPageImage.Tag.ToString(), UriKind.Relative));
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Emptying the whole back stack without cancelling the event means back leaves the app
            // from this page instead of returning to earlier pages.
            while (NavigationService.CanGoBack)
            {
                NavigationService.RemoveBackEntry();
            }
        }

        private void OnHistoryButtonClick(object sender, RoutedEventArgs e)
        {
            // The Tag is passed unchanged as parameterID to the write-tag page.
            var wachIsTheId = ((Button)sender).Tag.ToString();

            var idFromHistory = "/XML/TagRecording/WriteTagPage.xaml?parameterID=" + wachIsTheId;
            NavigationService.Navigate(new Uri(idFromHistory, UriKind.Relative));
        }

        private void OnApplicationBarMenuItemClick(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/XML/AboutPage/AboutPage.xaml", UriKind.Relative));
        }

        private void OnApplicationBarMenuItemClickAboutNFC(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/XML/AboutNFC/AboutNfcPage.xaml", UriKind.Relative));
        }

        // adding favorite items to the panorama
        private void AddingFavoritesItems()
        {
            // Each list row is one AddingFavoriteItemsClass with a left and a right slot. Rows are
            // filled from the end of a snapshot of m_FavoritesDictionary, and at most four
            // favorites are placed because phIndex stops the loop at 4.
            m_ListBoxFav.Items.Clear();
            m_TextBlockMore.Visibility = Visibility.Collapsed;

            // ToArray takes a snapshot that can be indexed from the end; with no entries the list
            // stays empty and the "more" text stays collapsed.
            var TempDic = (Application.Current as App).m_FavoritesDictionary.ToArray();

            if (TempDic.Count() > 0)
            {
                m_TextBlockMore.Visibility = Visibility.Visible;

                bool WillItBeEven;
                int TheCountOfTheDict = TempDic.Count();

                int ph = 1;
                int phIndex = 0;

                HelperClasses.AddingFavoritesItems.AddingFavoriteItemsClass m_clsFav = new HelperClasses.AddingFavoritesItems.AddingFavoriteItemsClass();

                if (TheCountOfTheDict % 2 == 0)
                {
                    WillItBeEven = true;
                }
                else
                {
                    WillItBeEven = false;
                }

                // Even count: an odd ph fills the left slot, and an even ph fills the right slot
                // and closes the row. With four entries, indices 3 and 2 form row one and indices
                // 1 and 0 form row two.
                if (WillItBeEven == true)
                {
                    for (int i = TempDic.Count() - 1; i >= 0; i--)
                    {
                        var item = TempDic[i];

                        if (ph % 2 == 1)
                        {
                           m_clsFav.fav_ImgPathL = item.Key[1];
                           m_clsFav.fav_TimePathL = item.Key[0];
                            m_clsFav.fav_BorderColorL = item.Key[3];
                            m_clsFav.fav_TitleL = item.Key[2];
                            m_clsFav.fav_DL = item.Key[4];
                        }
                        else
                        {
                            m_clsFav.fav_ImgPathR = item.Key[1];
                            m_clsFav.fav_TimePathR = item.Key[0];
                            m_clsFav.fav_TitleR = item.Key[2];
                            m_clsFav.fav_BorderColorR = item.Key[3];
                            m_clsFav.fav_DR = item.Key[4];

                            m_ListBoxFav.Items.Add(m_clsFav);

                            // A fresh object is needed after each add, since the list keeps the
                            // reference and later entries would otherwise overwrite the row just
                            // added.
                            m_clsFav = new HelperClasses.AddingFavoritesItems.AddingFavoriteItemsClass();
                        }

                        ph++;
                        phIndex++;

                        // Returning after four entries ends the whole method, not just the loop.
                        if (phIndex == 4)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // Odd count: an odd ph fills the left slot only while a partner remains (ph +
                    // 1 < count); otherwise the else branch adds a row with just the left slot.
                    // With three entries, index 2 goes left and index 1 right in row one. Then ph
                    // 3 fails 4 < 3, and index 0 becomes a single-item row. With five or more
                    // entries the four-item stop comes first, so the else branch runs only for
                    // counts 1 and 3.
                    for (int i = TempDic.Count() - 1; i >= 0; i--)
                    {
                        var item = TempDic[i];

                        if (ph % 2 == 1 && (ph + 1) < TheCountOfTheDict)
                        {
                            m_clsFav.fav_ImgPathL = item.Key[1];
                            m_clsFav.fav_TimePathL = item.Key[0];
                            m_clsFav.fav_BorderColorL = item.Key[3];
                            m_clsFav.fav_TitleL = item.Key[2];
                            m_clsFav.fav_DL = item.Key[4];
                        }
                        else if (ph % 2 == 0 && (ph + 1) <= TheCountOfTheDict)
                        {
                            m_clsFav.fav_ImgPathR = item.Key[1];
                            m_clsFav.fav_TimePathR = item.Key[0];
                            m_clsFav.fav_BorderColorR = item.Key[3];
                            m_clsFav.fav_TitleR = item.Key[2];
                            m_clsFav.fav_DR = item.Key[4];

                            m_ListBoxFav.Items.Add(m_clsFav);

                            m_clsFav = new HelperClasses.AddingFavoritesItems.AddingFavoriteItemsClass();
                        }
                        else
                        {
                            m_clsFav.fav_ImgPathL = item.Key[1];
                            m_clsFav.fav_TimePathL = item.Key[0];
                            m_clsFav.fav_BorderColorL = item.Key[3];
                            m_clsFav.fav_TitleL = item.Key[2];
                            m_clsFav.fav_DL = item.Key[4];

                            m_ListBoxFav.Items.Add(m_clsFav);
                        }

                        ph++;
                        phIndex++;

                        if (phIndex == 4)
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the first favorite whose Key[0] equals the menu item's Tag, then rebuilds the
        /// favorites list. The break stops enumeration right after the collection has been changed.
        /// </summary>
        private void onContextMenuItemClick(object sender, RoutedEventArgs e)
        {
            var m_From_Button = sender as MenuItem;

            foreach (var item in (Application.Current as App).m_FavoritesDictionary)
            {
                if (item.Key[0] == m_From_Button.Tag.ToString())
                {
                    (Application.Current as App).m_FavoritesDictionary.Remove(item.Key);
                    AddingFavoritesItems();
                    break;
                }
            }
        }

        // Every listbox items in panorama first. (more)
        private void ListBoxItem_Tap_1(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Each of the six tap handlers opens PopularIdea with its own fixed Id, 1 to 6.
            NavigationService.Navigate(new Uri("/XML/PopularIdea.xaml?Id=1", UriKind.Relative));
        }

        private void ListBoxItem_Tap_2(object sender, System.Windows.Input.GestureEventArgs e)
        {
            NavigationService.Navigate(new Uri("/XML/PopularIdea.xaml?Id=2", UriKind.Relative));
        }

        private void ListBoxItem_Tap_3(object sender, System.Windows.Input.GestureEventArgs e)
        {
            NavigationService.Navigate(new Uri("/XML/PopularIdea.xaml?Id=3", UriKind.Relative));
        }

        private void ListBoxItem_Tap_4(object sender, System.Windows.Input.GestureEventArgs e)
        {
            NavigationService.Navigate(new Uri("/XML/PopularIdea.xaml?Id=4", UriKind.Relative));
        }

        private void ListBoxItem_Tap_5(object sender, System.Windows.Input.GestureEventArgs e)
        {
            NavigationService.Navigate(new Uri("/XML/PopularIdea.xaml?Id=5", UriKind.Relative));
        }

        private void ListBoxItem_Tap_6(object sender, System.Windows.Input.GestureEventArgs e)
        {
            NavigationService.Navigate(new Uri("/XML/PopularIdea.xaml?Id=6", UriKind.Relative));
        }

        // settings
        private void OnAppBarSettingClick(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/XML/SettingsPage/SettingsPage.xaml", UriKind.Relative));
        }
    }
}
