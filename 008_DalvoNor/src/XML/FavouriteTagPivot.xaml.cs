/*
 * Shows a pivot page built from shared App state: a two-column grid of saved favourites, a
 * newest-first history list, and one pivot item for each history category that currently has
 * entries. On every Loaded event ReloadHistory rebuilds the history and category lists from
 * App.m_AllFavoriteHistory, then AddingFavoritesItems rebuilds the favourites grid from
 * App.m_FavoritesDictionary, and only after that is any pivot index stored by OnNavigatedTo
 * applied. Tapping a favourite copies it into the history collections and hands its tag value to
 * the write-tag page. Context menu items delete from either collection and rebuild the lists.
 * Query-string markers set a flag that makes the back key go to MainPage instead of the previous
 * page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using DalvoNor.HelperClasses;
using System.Windows.Navigation;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using DalvoNor.FavouriteHistoryClasses;
using Microsoft.Phone.Tasks;
using System.Linq;
using DalvoNor.HelperClasses.AddingFavoritesItems;
using Microsoft.Phone.Shell;

namespace DalvoNor.XML
{
    public partial class FavouriteTagPivot : PhoneApplicationPage
    {

        private FavoriteHistoryClass fhc;
        /// <summary>
        /// Pivot index to select once the page has loaded, where -1 means none. OnNavigatedTo fills
        /// it from the ToWitchIndex query value, and GoToThisPivotIndex reads it after the lists
        /// are rebuilt.
        /// </summary>
        int ToWitchIndex = -1;

        /// <summary>
        /// Set by either query-string marker in OnNavigatedTo and read by OnBackKeyPress.
        /// </summary>
        bool IsRemoveBackStack;

        // Constructor
        public FavouriteTagPivot()
        {
            InitializeComponent();

            // Lists are built on Loaded rather than in the constructor, so they reflect App state
            // at the time the page is shown.
            Loaded += new RoutedEventHandler(OnFavouriteTagPivotPageLoaden);
        }

        private void OnFavouriteTagPivotPageLoaden(object sender, RoutedEventArgs e)
        {
            // Order matters: pivot items are removed and re-added during the reload, and the
            // stored index refers to the rebuilt item order, so selection must come after it.
            ReloadHistory();
            GoToThisPivotIndex();
        }

        private void ReloadHistory()
        {

            // The history pivot item is shown only while there is at least one history entry. The
            // Contains check stops it being added twice on repeated reloads.
            if ((Application.Current as App).m_AllFavoriteHistory.Count == 0)
            {
                m_PivotFavourites.Items.Remove(history);
            }
            else
            {
                if (!m_PivotFavourites.Items.Contains(history))
                {
                    m_PivotFavourites.Items.Add(history);
                }
            }

            bool IsContact, IsSocial, IsVideo, IsMap, IsApp, IsSettings;

            IsContact = IsSocial = IsVideo = IsMap = IsApp = IsSettings = false;

            // All category pivot items are taken out, and each is added back at the end the first
            // time its category is met below. Their order therefore follows the newest entry of
            // each category: newest entries map, then social, then map give the order map, social.
            m_PivotFavourites.Items.Remove(m_PivotItemVideo);
            m_PivotFavourites.Items.Remove(m_PivotItemContact);
            m_PivotFavourites.Items.Remove(m_PivotItemSocial);
            m_PivotFavourites.Items.Remove(m_PivotItemMap);
            m_PivotFavourites.Items.Remove(m_PivotItemApp);
            m_PivotFavourites.Items.Remove(m_PivotItemSettings);

            // Lists are cleared before refilling because this method runs on every load and after
            // each history delete.
            m_ListBoxHis.Items.Clear();
            m_ListSocial.Items.Clear();
            m_ListContact.Items.Clear();
            m_ListVideo.Items.Clear();
            m_ListMap.Items.Clear();
            m_ListBoxApp.Items.Clear();
            m_ListBoxSettings.Items.Clear();


            // Walks the shared list from the last entry to the first, so the most recently added
            // entry appears at the top of every list.
            for (int i = (Application.Current as App).m_AllFavoriteHistory.Count() - 1; i >= 0; i--)
            {
                FavoriteHistoryClass fhc;

                fhc = (Application.Current as App).m_AllFavoriteHistory[i];

                // Every entry goes into the history list. The checks below add a second copy to at
                // most one category list, and an entry whose category matches none of the six
                // strings appears only in history.
                m_ListBoxHis.Items.Add(new HelperClasses.ListItemFavHist
                {
                    m_ImagePath = fhc.m_IconPath,
                    m_Action = fhc.m_Action,
                    m_Description = fhc.m_Description,
                    m_ID = fhc.m_TagID
                });
                // Category strings are compared exactly, including case and spacing. This one is
                // the category SendTextMessagePage stores for its entries.
                if (fhc.m_Category == "contacts & web")
                {

                    // The flag adds the pivot item only once per rebuild, even when many entries
                    // share the category.
                    if (!IsContact)
                    {
                        m_PivotFavourites.Items.Add(m_PivotItemContact);
                        IsContact = true;
                    }
                    m_ListContact.Items.Add(new HelperClasses.ListItemFavHist
                    {
                        m_ImagePath = fhc.m_IconPath,
                        m_Action = fhc.m_Action,
                        m_Description = fhc.m_Description,
                        m_ID = fhc.m_TagID
                    });


                }
                if (fhc.m_Category == "social")
                {

                    if (!IsSocial)
                    {
                        m_PivotFavourites.Items.Add(m_PivotItemSocial);
                        IsSocial = true;
                    }
                    m_ListSocial.Items.Add(new HelperClasses.ListItemFavHist
                    {
                        m_ImagePath = fhc.m_IconPath,
                        m_Action = fhc.m_Action,
                        m_Description = fhc.m_Description,
                        m_ID = fhc.m_TagID
                    });

                }
                if (fhc.m_Category == "video")
                {

                    if (!IsVideo)
                    {
                        m_PivotFavourites.Items.Add(m_PivotItemVideo);
                        IsVideo = true;
                    }
                    m_ListVideo.Items.Add(new HelperClasses.ListItemFavHist
                    {
                        m_ImagePath = fhc.m_IconPath,
                        m_Action = fhc.m_Action,
                        m_Description = fhc.m_Description,
                        m_ID = fhc.m_TagID
                    });


                }
                if (fhc.m_Category == "map")
                {

                    if (!IsMap)
                    {
                        m_PivotFavourites.Items.Add(m_PivotItemMap);
                        IsMap = true;
                    }
                    m_ListMap.Items.Add(new HelperClasses.ListItemFavHist
                    {
                        m_ImagePath = fhc.m_IconPath,
                        m_Action = fhc.m_Action,
                        m_Description = fhc.m_Description,
                        m_ID = fhc.m_TagID
                    });
                }
                if (fhc.m_Category == "launch app")
                {

                    if (!IsApp)
                    {
                        m_PivotFavourites.Items.Add(m_PivotItemApp);
                        IsApp = true;
                    }
                    m_ListBoxApp.Items.Add(new HelperClasses.ListItemFavHist
                    {
                        m_ImagePath = fhc.m_IconPath,
                        m_Action = fhc.m_Action,
                        m_Description = fhc.m_Description,
                        m_ID = fhc.m_TagID
                    });
                }
                if (fhc.m_Category == "settings")
                {

                    if (!IsSettings)
                    {
                        m_PivotFavourites.Items.Add(m_PivotItemSettings);
                        IsSettings = true;
                    }
                    m_ListBoxSettings.Items.Add(new HelperClasses.ListItemFavHist
                    {
                        m_ImagePath = fhc.m_IconPath,
                        m_Action = fhc.m_Action,
                        m_Description = fhc.m_Description,
                        m_ID = fhc.m_TagID
                    });
                }
            }

            // The favourites grid is rebuilt at the end of each reload, so every path that reloads
            // history also refreshes it.
            AddingFavoritesItems();
        }

        private void GoToThisPivotIndex()
        {
            // -1 is the marker for no pending selection; any other value is assigned as is.
            if (ToWitchIndex != -1)
            {
                m_PivotFavourites.SelectedIndex = ToWitchIndex;
            }
        }


        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Reset on every navigation so an index from an earlier visit is not applied again.
            ToWitchIndex = -1;

            // This key selects a pivot item at once, before Loaded rebuilds the items. A value of
            // -1, or one that fails to parse, leaves the selection unchanged.
            if (NavigationContext.QueryString.ContainsKey("m_PivotFavourites.SelectedIndex"))
            {
                int myToWitchIndex;
                myToWitchIndex = -1;

                if (Int32.TryParse(NavigationContext.QueryString["m_PivotFavourites.SelectedIndex"].ToString(), out myToWitchIndex))
                {
                    if (myToWitchIndex != -1)
                    {

                        m_PivotFavourites.SelectedIndex = myToWitchIndex;

                    }
                }
            }
            // This is a substring test on the whole URI. When the query value does not parse,
            // TryParse writes 0, so the first pivot item is selected on load.
            if (e.Uri.OriginalString.Contains("ToWitchIndex"))
            {

                IsRemoveBackStack = true;

                Int32.TryParse(NavigationContext.QueryString["ToWitchIndex"].ToString(), out ToWitchIndex);
            }

            // Only changes the back key behaviour; no index is read.
            if (e.Uri.OriginalString.Contains("parameterREMOVEBACK"))
            {

                IsRemoveBackStack = true;


            }
        }

        private void OnButtonMailClick(object sender, RoutedEventArgs e)
        {
            // Opens the email page with a fixed recipient passed as parameterUri.
            NavigationService.Navigate(new Uri("/XML/ContactWeb/SendEmailPage.xaml?parameterUri=support@vendor.example", UriKind.Relative));
        }

        private void OnButtonWebClick(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/XML/ContactWeb/OpenWebpage.xaml?parameterUri=http://vendor.example&parameterText=Nokia", UriKind.Relative));
        }

        private void OnHistoryButtonClick(object sender, RoutedEventArgs e)
        {
            // The button's Tag is sent as parameterID, and the current pivot index is passed along
            // as parameterToWitchIndex.
            Button b = (Button)sender;

            string m_System = "/XML/TagRecording/WriteTagPage.xaml?parameterID=" + b.Tag.ToString() + "&parameterToWitchIndex=" + m_PivotFavourites.SelectedIndex.ToString();
            NavigationService.Navigate(new Uri(m_System, UriKind.Relative));
        }

        /// <summary>
        /// Packs favourites two to a row, filling the left (L) and right (R) field sets of each
        /// AddingFavoriteItemsClass. In the key array, index 0 is both the time path and the value
        /// the context menu matches, 1 is the image, 2 the title, 3 the border colour and 4 the D
        /// field.
        /// </summary>
        private void AddingFavoritesItems()
        {
            m_ListBoxFav.Items.Clear();

            // Iterating the snapshot backwards shows the last-enumerated favourite first.
            var temp = (Application.Current as App).m_FavoritesDictionary.ToArray();

            if (temp.Count() > 0)
            {
                int myCount = temp.Count();
                int myCountInt = 1;
                AddingFavoriteItemsClass myAddingFavoriteItemsClass = new AddingFavoriteItemsClass();
                bool myIsItOdd;

                // myIsItOdd is true when the count is even. In that branch, every second item
                // closes a row.
                if (myCount % 2 == 0)
                {
                    myIsItOdd = true;
                }
                else
                {
                    myIsItOdd = false;
                }

                if (myIsItOdd)
                {
                    // Odd positions fill the left side, and even positions fill the right side and
                    // add the row. For example, 4 favourites give two full rows.
                    for (int i = temp.Count() - 1; i >= 0; i--)
                    {

                        var favorite = temp[i];
                        if (myCountInt % 2 == 1)
                        {
                            myAddingFavoriteItemsClass.fav_ImgPathL = favorite.Key[1];
                            myAddingFavoriteItemsClass.fav_TimePathL = favorite.Key[0];

                            myAddingFavoriteItemsClass.fav_BorderColorL = favorite.Key[3];
                            myAddingFavoriteItemsClass.fav_TitleL = favorite.Key[2];
                            myAddingFavoriteItemsClass.fav_DL = favorite.Key[4];

                        }
                        else
                        {
                            myAddingFavoriteItemsClass.fav_ImgPathR = favorite.Key[1];
                            myAddingFavoriteItemsClass.fav_TimePathR = favorite.Key[0];

                            myAddingFavoriteItemsClass.fav_TitleR = favorite.Key[2];
                            myAddingFavoriteItemsClass.fav_BorderColorR = favorite.Key[3];
                            myAddingFavoriteItemsClass.fav_DR = favorite.Key[4];

                            m_ListBoxFav.Items.Add(myAddingFavoriteItemsClass);
                            // A fresh object is needed for each row because the one just added
                            // stays in the list.
                            myAddingFavoriteItemsClass = new AddingFavoriteItemsClass();
                        }
                        myCountInt++;
                    }
                }
                else
                {
                    // Odd count: pairs are built as above, and the last item reaches the else
                    // branch and is added alone, with only its left side set. Trace for 3:
                    // position 1 is left since 2 < 3; position 2 is right since 3 <= 3 and adds
                    // the row; position 3 fails both tests and is added alone. A single favourite
                    // goes straight to the else branch.
                    for (int i = temp.Count() - 1; i >= 0; i--)
                    {

                        var favorite = temp[i];
                        if (myCountInt % 2 == 1 && myCountInt + 1 < myCount)
                        {
                            myAddingFavoriteItemsClass.fav_ImgPathL = favorite.Key[1];
                            myAddingFavoriteItemsClass.fav_TimePathL = favorite.Key[0];

                            myAddingFavoriteItemsClass.fav_BorderColorL = favorite.Key[3];
                            myAddingFavoriteItemsClass.fav_TitleL = favorite.Key[2];
                            myAddingFavoriteItemsClass.fav_DL = favorite.Key[4];

                        }
                        else if (myCountInt % 2 == 0 && myCountInt + 1 <= myCount)
                        {
                            myAddingFavoriteItemsClass.fav_ImgPathR = favorite.Key[1];
                            myAddingFavoriteItemsClass.fav_TimePathR = favorite.Key[0];

                            myAddingFavoriteItemsClass.fav_TitleR = favorite.Key[2];
                            myAddingFavoriteItemsClass.fav_BorderColorR = favorite.Key[3];
                            myAddingFavoriteItemsClass.fav_DR = favorite.Key[4];

                            m_ListBoxFav.Items.Add(myAddingFavoriteItemsClass);
                            myAddingFavoriteItemsClass = new AddingFavoriteItemsClass();
                        }
                        else
                        {
                            myAddingFavoriteItemsClass.fav_ImgPathL = favorite.Key[1];
                            myAddingFavoriteItemsClass.fav_TimePathL = favorite.Key[0];

                            myAddingFavoriteItemsClass.fav_BorderColorL = favorite.Key[3];
                            myAddingFavoriteItemsClass.fav_TitleL = favorite.Key[2];
                            myAddingFavoriteItemsClass.fav_DL = favorite.Key[4];

                            m_ListBoxFav.Items.Add(myAddingFavoriteItemsClass);
                        }
                        myCountInt++;
                    }
                }
            }
        }
        private void OnButtonClick(object sender, RoutedEventArgs e)
        {

            Button b = (Button)sender;

            // Buttons with no Tag do nothing.
            if (b.Tag != null)
            {

                Dictionary<string[], byte[]> temp = ((App)Application.Current).m_FavoritesDictionary;

                string m_TagId;
                // Format "n" gives 32 hex digits with no hyphens. This ID links the new history
                // entry to its payload in m_HistoryDictionary.
                m_TagId = Guid.NewGuid().ToString("n");

                foreach (KeyValuePair<string[], byte[]> favorites in temp)
                {

                    // The cast to object makes == compare references, not string contents. The new
                    // entry's category is derived from the favourite's border colour, and its size
                    // field is the payload length.
                    if ((object)favorites.Key[0] == b.Tag)
                    {

                        (Application.Current as App).m_AllFavoriteHistory.Add(
                                                                        new FavouriteHistoryClasses.FavoriteHistoryClass(favorites.Key[2],
                                                                                                                         favorites.Key[1],
                                                                                                                         WitchColorToUse.WhitchCategotyForIsThisColor(favorites.Key[3]),
                                                                                                                         favorites.Key[4],
                                                                                                                         favorites.Value.Length.ToString(),
                                                                                                                         m_TagId));
                        (Application.Current as App).m_HistoryDictionary.Add(m_TagId, favorites.Value);
                        // Only the first matching favourite is copied.
                        break;

                    }

                }

                ToWitchIndex = 0;

                // The write page gets the favourite's tag value as parameterTL, plus a
                // PARAMETERFAVORITES marker with no value.
                NavigationService.Navigate(new Uri("/XML/TagRecording/WriteTagPage.xaml?parameterTL=" + b.Tag.ToString() + "&PARAMETERFAVORITES", UriKind.Relative));

            }

        }

        private void onContextMenuItemClick(object sender, RoutedEventArgs e)
        {
            MenuItem m_menuItem = sender as MenuItem;


            // The menu item's DataContext type tells which list it came from: a favourites-grid
            // row, or a history or category list item. Its Tag is compared with Key[0] for
            // favourites and with m_TagID for history.
            if (((object)m_menuItem.DataContext).GetType() == typeof(AddingFavoriteItemsClass))
            {
                foreach (KeyValuePair<string[], byte[]> favorites in ((App)Application.Current).m_FavoritesDictionary)
                {

                    if (favorites.Key[0] == m_menuItem.Tag.ToString())
                    {

                        (Application.Current as App).m_FavoritesDictionary.Remove(favorites.Key);
                        // The collection is changed inside its own foreach, so the break straight
                        // after is what keeps the enumeration from continuing over it.
                        AddingFavoritesItems();
                        break;

                    }

                }
            }
            else if (((object)m_menuItem.DataContext).GetType() == typeof(HelperClasses.ListItemFavHist))
            {

                foreach (FavoriteHistoryClass fhc in (Application.Current as App).m_AllFavoriteHistory)
                {

                    if (fhc.m_TagID == m_menuItem.Tag.ToString())
                    {

                        (Application.Current as App).m_AllFavoriteHistory.Remove(fhc);
                        AddingFavoritesItems();
                        // As above, break ends the loop right after the list is modified.
                        break;

                    }
                }



                // Rebuilds the history and category lists, which also drops the history pivot item
                // and any category pivot item left empty.
                ReloadHistory();
            }

        }


        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {

            if (IsRemoveBackStack)
            {
                // Drops the newest back-stack entry, opens MainPage, and cancels the default back
                // action.
                NavigationService.RemoveBackEntry();


                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                e.Cancel = true;
            }

        }



    }
}
