/*
 * Handles taps, focus, text and selection events raised by composer list items and applies them to
 * the shared record model in NfcAppLogic. Most handlers first resolve the NfcRecordItem bound to
 * the event source and return quietly when none is found. They then either edit the model
 * directly, or store a record index or message type in ParameterPassCache and navigate to another
 * page such as a store list, phone book, map or selection page. Selection changes on geo-type and
 * Bluetooth major-class items add or remove dependent child records between
 * BeginMultiRecordModification and EndMultiRecordModification. The instance handlers navigate
 * through the owning MainPage, while the static helpers touch only the shared model and the
 * sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using NdefLibrary.Ndef;
using NfcInteractor.Controls;
using NfcInteractor.Nfc;
using NfcInteractor.Resources;
using NfcInteractor.SelectionPage;
using Telerik.Windows.Controls;
using Windows.Networking.Proximity;

namespace NfcInteractor.Composer
{
    /// <summary>
    /// Holds UI event handler functions, that are too small to justify a separate class.
    /// </summary>
    public class NfcRecordModelUiInteraction
    {
        /// <summary>
        /// Page whose NavigationService every navigating handler uses; it is not null-checked, so
        /// the constructor needs a live page.
        /// </summary>
        private readonly MainPage _mainPage;

        public NfcRecordModelUiInteraction(MainPage mainPage)
        {
            _mainPage = mainPage;
        }

        /// <summary>
        /// Asks AppLogic whether the record can take another child; if it can, the selection page
        /// listing record contents opens, otherwise an error says there are no details left to add.
        /// </summary>
        public void NfcRecordAddChild_Click(object sender, RoutedEventArgs e)
        {
            var recordItem = GetFrameworkElementAsRecordItem(sender, e);
            if (recordItem == null) return;

            var app = Application.Current as App;
            if (app == null) return;

            if (app.AppLogic.QueryAddChildItemToRecord(recordItem))
            {
                _mainPage.NavigationService.Navigate(
                    new Uri("/SelectionPage/SelectionPage.xaml?SelectionType=NfcRecordContents", UriKind.Relative));
                return;
            }

            MessageBox.Show(AppResources.ErrorNoDetailsToAddText, AppResources.ErrorNoDetailsToAddTitle,
                MessageBoxButton.OK);
        }

        /// <summary>
        /// No confirmation is shown, and the removal runs later on a thread-pool thread, so the
        /// model can still hold the item when this method returns.
        /// </summary>
        public void NfcRecordRemove_Click(object sender, RoutedEventArgs e)
        {
            var recordItem = GetFrameworkElementAsRecordItem(sender, e);
            if (recordItem == null) return;

            var app = Application.Current as App;
            if (app == null) return;

            // There is a problem with (at least) Telerik context menus: If we remove the item 
            // immediately on that menu's mouse-click event, the clicked item (actually, its
            // direct parent) inside the list view is removed instead of the intended item.
            ThreadPool.QueueUserWorkItem(func =>
                app.AppLogic.RemoveItemFromModel(recordItem));
        }

        /// <summary>
        /// The help page is chosen by the item's numeric MessageType, e.g. a MsgGeo item puts
        /// MessageType=7 in the query.
        /// </summary>
        public void NfcRecordHelp_Click(object sender, RoutedEventArgs e)
        {
            var recordItem = GetFrameworkElementAsRecordItem(sender, e);
            if (recordItem == null) return;

            _mainPage.NavigationService.Navigate(
                new Uri("/Pages/HelpPage.xaml?MessageType=" + (int)recordItem.MessageType, UriKind.Relative));
        }

        /// <summary>
        /// Selects all text only while the bound item still holds its default value, so typing
        /// replaces the default; text the user has already edited is left unselected.
        /// </summary>
        public void RecordItem_TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var textBox = e.OriginalSource as TextBox;
            if (textBox == null) return;
            var recordItem = GetFrameworkElementAsRecordItem(sender, e);
            if (recordItem == null) return;

            if (NfcAppLogic.NfcRecordModel.ItemContainsDefaultValue(recordItem))
            {
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// Dispatches a button tap on the pair of MessageType and RecordContent; the first matching
        /// branch acts and returns, and an unmatched pair does nothing. Unlike the other handlers
        /// it reads the item only from OriginalSource's DataContext and needs an
        /// NfcRecordItemButton.
        /// </summary>
        public async void NfcRecordButton_Click(object sender, RoutedEventArgs e)
        {
            var inputElement = e.OriginalSource as FrameworkElement;
            if (inputElement == null) return;
            var recordItem = inputElement.DataContext as NfcRecordItemButton;
            if (recordItem == null) return;
            var app = Application.Current as App;
            if (app == null) return;

            if (recordItem.MessageType == NfcMessageTypes.MsgLaunchApp
                && recordItem.RecordContent == NfcRecordContents.RecordLaunchAppSearchButton)
            {
                // Caches the button's own index before navigating; BoxText is escaped because it
                // goes into the query string, where a raw '&' or space would break the parameter.
                NfcAppLogic.ParameterPassCache.AddStoreAppIdToRecordIndex = 
                    NfcAppLogic.NfcRecordModel.RecordItems.IndexOf(recordItem);
                _mainPage.NavigationService.Navigate(new Uri("/Store/StoreListPage.xaml?SearchQuery=" +
                    Uri.EscapeDataString(recordItem.BoxText), UriKind.Relative));
                return;
            }

            if (recordItem.MessageType == NfcMessageTypes.MsgNdefImporter
                && recordItem.RecordContent == NfcRecordContents.RecordNdefImporterHex)
            {
                // Hex text is parsed straight into the model, with no navigation.
                NfcAppLogic.ParseNdefHexStringToModel(recordItem.BoxText);
                return;
            }

            if (recordItem.MessageType == NfcMessageTypes.MsgBusinessCard &&
                recordItem.RecordContent == NfcRecordContents.RecordContactImport)
            {
                // Only the message type is cached for the phone book page; no record index is
                // stored in this branch.
                NfcAppLogic.ParameterPassCache.ContactImportTargetMessageType = recordItem.MessageType;

                _mainPage.NavigationService.Navigate(new Uri("/Contacts/PhoneBook.xaml", UriKind.Relative));
                return;
            }

            if ((recordItem.MessageType == NfcMessageTypes.MsgTel || recordItem.MessageType == NfcMessageTypes.MsgSms)
                && recordItem.RecordContent == NfcRecordContents.RecordPhoneNumberImport)
            {
                // Phone and SMS messages share one import branch, and the chooser task receives
                // the button's index.
                app.AppLogic.StartPhoneNumberChooserTask(
                    NfcAppLogic.NfcRecordModel.RecordItems.IndexOf(recordItem));
                return;
            }

            if (recordItem.MessageType == NfcMessageTypes.MsgMailto &&
                recordItem.RecordContent == NfcRecordContents.RecordEmailAddressImport)
            {
                app.AppLogic.StartEmailAddressChooserTask(
                    NfcAppLogic.NfcRecordModel.RecordItems.IndexOf(recordItem));
                return;
            }

            if (recordItem.MessageType == NfcMessageTypes.MsgSpotify &&
                recordItem.RecordContent == NfcRecordContents.RecordSpotifySearchText)
            {
                int recordItemIndex = NfcAppLogic.NfcRecordModel.RecordItems.IndexOf(recordItem);

                NfcAppLogic.ParameterPassCache.AddSpotifyIdToRecordIndex = recordItemIndex;

                // The search type comes from the item just before the button, so that slot must
                // hold a select item or the tap does nothing; e.g. a button at index 5 reads the
                // picker at index 4 and sends its SelectedIndex as SearchTypeInt.
                var selectItem = NfcAppLogic.NfcRecordModel.RecordItems[recordItemIndex - 1] as NfcRecordItemSelect;
                if (selectItem == null) return;

                _mainPage.NavigationService.Navigate(new Uri("/Spotify/SpotifyListPage.xaml?SearchTypeInt=" +
                    selectItem.SelectedIndex + "&SearchQuery=" + Uri.EscapeDataString(recordItem.BoxText), UriKind.Relative));
                return;
            }

            if (recordItem.MessageType == NfcMessageTypes.MsgGeo &&
                recordItem.RecordContent == NfcRecordContents.RecordGeoMap)
            {
                // Unlike the other branches, the cached index points one past the button: a button
                // at index 3 caches 4.
                NfcAppLogic.ParameterPassCache.AddMapPositionToRecordIndex =
                    NfcAppLogic.NfcRecordModel.RecordItems.IndexOf(recordItem) + 1;
                _mainPage.NavigationService.Navigate(new Uri("/MapView/MapView.xaml", UriKind.Relative));
                return;
            }

            // Matches on RecordContent alone, so a paired-device button of any message type takes
            // this path.
            if (recordItem.RecordContent == NfcRecordContents.RecordBtSelectPairedDevice)
            {
                try
                {
                    // Setting this alternate identity before FindAllPeersAsync makes PeerFinder
                    // list paired Bluetooth devices instead of app peers.
                    PeerFinder.AlternateIdentities["Bluetooth:Paired"] = "";
                    var pairedDevices = await PeerFinder.FindAllPeersAsync();

                    NfcAppLogic.ParameterPassCache.AddBluetoothMessageType = recordItem.MessageType;
                    // Each tap replaces any earlier list with a fresh dictionary; null peers are
                    // skipped, and every device gets the same image id with help hidden.
                    NfcAppLogic.ParameterPassCache.KnownBluetoothDevices =
                        new Dictionary<PeerInformation, ImageTextItem>();
                    foreach (var peerInformation in pairedDevices)
                    {
                        if (peerInformation == null) continue;

                        NfcAppLogic.ParameterPassCache.KnownBluetoothDevices.Add(peerInformation,
                            new ImageTextItem
                            {
                                ItemText = peerInformation.DisplayName,
                                HelpVisible = false,
                                ImageId = 26
                            });
                    }
                    
                }
                catch (Exception ex)
                {
                    // One specific HResult is reported as Bluetooth being switched off, and any
                    // other failure shows the exception message; in both cases the handler stops
                    // without navigating.
                    var message = ex.HResult == unchecked((int)0x8007048F)
                        ? AppResources.ErrorBluetoothDeactivated
                        : string.Format(AppResources.ErrorBluetoothGeneric, ex.Message);
                    MessageBox.Show(message, AppResources.ErrorBluetoothTitle, MessageBoxButton.OK);
                    return;
                }

                // Makes sure a complete-local-name child exists, adding one with defaults when it
                // is missing, so that its index can be cached.
                var btCompleteLocalName = NfcAppLogic.NfcRecordModel.GetItemInRecord(recordItem,
                    NfcRecordContents.RecordBtCompleteLocalName);
                if (btCompleteLocalName == null)
                {
                    NfcAppLogic.NfcRecordModel.AddChildItemWithDefault(recordItem, 
                        NfcRecordContents.RecordBtCompleteLocalName, true);
                    btCompleteLocalName = NfcAppLogic.NfcRecordModel.GetItemInRecord(recordItem,
                        NfcRecordContents.RecordBtCompleteLocalName);
                }
                NfcAppLogic.ParameterPassCache.AddBluetoothCompleteLocalNameRecordIndex =
                    NfcAppLogic.NfcRecordModel.RecordItems.IndexOf(btCompleteLocalName);

                // The device-address child is not created here; if the lookup yields null, IndexOf
                // finds no match and the cached index is -1.
                NfcAppLogic.ParameterPassCache.AddBluetoothDeviceAddressToRecordIndex =
                    NfcAppLogic.NfcRecordModel.RecordItems.IndexOf(NfcAppLogic.NfcRecordModel.GetItemInRecord(recordItem,
                        NfcRecordContents.RecordBtDeviceAddress));

                _mainPage.NavigationService.Navigate(new Uri("/SelectionPage/SelectionPage.xaml?SelectionType=PeerInformation", UriKind.Relative));
                return;
            }
        }

        public void RecordItem_TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null) return;

            // To make sure that a TextBox that is not longer validated
            // at commit points (such as focus loss) gets to set a new yet invalid
            // value, update here. The bindings will turn in/validate the values themselves.
            var bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
            bindingExpression.UpdateSource();
        }

        /// <summary>
        /// Expects a MultiListPicker whose DataContext is a select item, and ignores selections
        /// with an empty Description; only geo-type and Bluetooth major-class selects change the
        /// model.
        /// </summary>
        internal static void TagComposer_ListPicker_SelectionChanged_UpdateModel(object sender)
        {
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement == null) return;
            var recordItem = frameworkElement.DataContext as NfcRecordItemSelect;
            if (recordItem == null) return;

            var listPicker = frameworkElement as MultiListPicker;
            if (listPicker == null) return;
            var selectedItem = listPicker.SelectedItem as NfcRecordItemSelectModel;
            if (selectedItem == null || String.IsNullOrEmpty(selectedItem.Description)) return;

            if (recordItem.MessageType == NfcMessageTypes.MsgGeo
                && recordItem.RecordContent == NfcRecordContents.RecordGeoType)
            {
                // MsgGeo has dependent records. 
                var model = NfcAppLogic.NfcRecordModel;
                // Begin and End bracket the child edits, and both branches reach End, so nothing
                // returns between them.
                model.BeginMultiRecordModification();

                // Map types gain place-title and app-id children; switching to any other geo type
                // removes those two children.
                if (NdefGeoRecord.IsHereMapsType(
                    NfcRecordDefaultsConversion.ConvertGeoSelectedValueToType(selectedItem.Description)))
                {
                    model.AddChildItemWithDefault(recordItem, NfcRecordContents.RecordGeoPlaceTitle, true);
                    model.AddChildItemWithDefault(recordItem, NfcRecordContents.RecordGeoAppId, true);
                }
                else
                {
                    model.RemoveChildOfRecord(recordItem, NfcRecordContents.RecordGeoPlaceTitle, false);
                    model.RemoveChildOfRecord(recordItem, NfcRecordContents.RecordGeoAppId, false);
                }

                model.EndMultiRecordModification(true);
                return;
            }

            if (recordItem.MessageType == NfcMessageTypes.MsgBtSecureSimplePairing
                && recordItem.RecordContent == NfcRecordContents.RecordBtMajorDeviceClass)
            {
                // The selected value may be a raw uint or the major-class enum; any other type
                // skips every check below and forces the minor classes to be rebuilt.
                var selectedValue = recordItem.SelectedValue().DataValue;

                var minorRecord = NfcAppLogic.NfcRecordModel.GetItemInRecord(
                    recordItem, NfcRecordContents.RecordBtMinorDeviceClass1) as NfcRecordItemSelect;

                // Only continue if the major device class changed. When a minor class
                // goes from list => custom input or the other way around, the major class
                // does not change. 
                if (selectedValue is uint 
                    || selectedValue is NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes)
                {
                    var majorType = (uint)selectedValue;

                    if (Enum.IsDefined(typeof (NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes),
                        majorType))
                    {
                        // A major class that has no minor classes, with no minor record present,
                        // needs no change.
                        if (NdefBtSecureSimplePairingRecord.BtClassOfDevice.
                            NumDeviceClassesForMajorClass(
                                (NdefBtSecureSimplePairingRecord.BtClassOfDevice.MajorDeviceClassTypes)
                                    majorType) == 0 && minorRecord == null)
                        {
                            // No modification to the minor record was made,
                            // therefore no modification is needed.
                            return;
                        }

                        // If the first minor option's MajorFieldByte equals the chosen major
                        // value, the minor list already matches and is kept; e.g. choosing major 2
                        // while the first option reports 2 returns early.
                        if (minorRecord != null
                            && minorRecord.SelectOptions.Count >= 1)
                        {
                            var firstItem = minorRecord.SelectOptions.FirstOrDefault();
                            if (firstItem != null)
                            {
                                var minorType =
                                    firstItem.DataValue as
                                        NdefBtSecureSimplePairingRecord.BtClassOfDevice.MinorDeviceClassType;

                                if (minorType != null
                                    && minorType.MajorFieldByte == majorType)
                                {
                                    // The record is already filled with the default values that make only sense
                                    // for the given major type.
                                    return;
                                }
                            }
                        }
                    }
                }

                // Minor class needs to be recreated.
                NfcAppLogic.NfcRecordModel.BeginMultiRecordModification();
                // Both minor records are removed and then re-added with defaults, and the four
                // edits sit inside one Begin/End pair.
                NfcAppLogic.NfcRecordModel.RemoveChildOfRecord(recordItem,
                    NfcRecordContents.RecordBtMinorDeviceClass1, false);
                NfcAppLogic.NfcRecordModel.RemoveChildOfRecord(recordItem,
                    NfcRecordContents.RecordBtMinorDeviceClass2, false);
                NfcAppLogic.NfcRecordModel.AddChildItemWithDefault(recordItem,
                    NfcRecordContents.RecordBtMinorDeviceClass1, true);
                NfcAppLogic.NfcRecordModel.AddChildItemWithDefault(recordItem,
                    NfcRecordContents.RecordBtMinorDeviceClass2, true);
                NfcAppLogic.NfcRecordModel.EndMultiRecordModification(true);
                return;
            }
        }

        /// <summary>
        /// Tries OriginalSource first and falls back to sender only when OriginalSource is null;
        /// each is tested as MenuItem, ContextMenu and then any FrameworkElement, and its
        /// DataContext is cast to NfcRecordItem, giving null when it is not one.
        /// </summary>
        private static NfcRecordItem GetFrameworkElementAsRecordItem(object sender, RoutedEventArgs e)
        {
            // MenuItem -> Item2 -> ContextMenu -> Item1(owner)

            if (e != null && e.OriginalSource != null)
            {
                var menuItem = e.OriginalSource as MenuItem;
                if (menuItem != null) return menuItem.DataContext as NfcRecordItem;

                var contextMenu = e.OriginalSource as ContextMenu;
                if (contextMenu != null) return contextMenu.DataContext as NfcRecordItem;

                var frameworkElement = e.OriginalSource as FrameworkElement;
                if (frameworkElement != null) return frameworkElement.DataContext as NfcRecordItem;

                return null;
            }

            if (sender != null)
            {
                var menuItem = sender as MenuItem;
                if (menuItem != null) return menuItem.DataContext as NfcRecordItem;

                var contextMenu = sender as ContextMenu;
                if (contextMenu != null) return contextMenu.DataContext as NfcRecordItem;

                var frameworkElement = sender as FrameworkElement;
                if (frameworkElement != null) return frameworkElement.DataContext as NfcRecordItem;

                return null;
            }

            return null;
        }

        /// <summary>
        /// On a header's context menu, hides the add-detail entry when AddVisible is false; entries
        /// are matched by comparing Header text with the localized resource, and this method only
        /// collapses entries, never makes them visible again.
        /// </summary>
        public static void AdaptComposerContextMenu(object sender, RoutedEventArgs e)
        {
            var contextMenu = sender as ContextMenu;

            if (contextMenu != null)
            {
                var recordModel = contextMenu.DataContext as NfcRecordItemHeader;

                if (recordModel == null || recordModel.RecordContent != NfcRecordContents.RecordHeader) return;

                foreach (var item in contextMenu.Items)
                {
                    var menuItem = item as MenuItem;
                    if (menuItem != null && !recordModel.AddVisible
                        && (menuItem.Header as String) == AppResources.ContextMenuAddDetail)
                    {
                        menuItem.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without a prompt when the app or model is missing; an empty model shows a
        /// message and returns false once the box is dismissed, and any other case returns true.
        /// </summary>
        public static async Task<bool> AllowSaveComposition()
        {
            var app = Application.Current as App;
            if (app == null) return false;
            var model = NfcAppLogic.NfcRecordModel;
            if (model == null) return false;

            if (model.RecordItems.Count == 0)
            {
                await RadMessageBox.ShowAsync("Composition Empty", MessageBoxButtons.OK,
                    "Please compose a tag that you would like to save for further reuse.",
                    null, false, true, HorizontalAlignment.Stretch, VerticalAlignment.Top);
                return false;
            }

            return true;
        }
    }
}
