/*
 * Code-behind for the main pivot page, which has two tabs: index 0 shows the NFC info log and
 * index 1 holds the composer that edits the NDEF records to be written or sent. The constructor
 * binds the lists to the shared static models on NfcAppLogic and subscribes to their
 * CollectionChanged events, so that the help text, the app bar and the info scroll position follow
 * the model. OnNavigatedTo stores launch requests from the query string in
 * NfcAppLogic.ParameterPassCache, and MainPageLoaded later consumes them: a live tile file, a file
 * association token or a scheduled state restore. Two application bars are built once.
 * AssignCurrentApplicationBar then adds or removes their buttons and swaps them whenever the tab,
 * the record count, the navigation or the publishing state changes. The info list's context menu
 * handlers all work on the NDEF message attached to the tapped info item.
 */
using System;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using NdefLibrary.Ndef;
using NfcInteractor.Composer;
using NfcInteractor.FileHandling;
using NfcInteractor.Info;
using NfcInteractor.Nfc;
using NfcInteractor.Resources;
using NfcInteractor.Tools;
using Application = System.Windows.Application;


namespace NfcInteractor
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// One bar per pivot tab. AssignCurrentApplicationBar decides which one is assigned to the
        /// page's ApplicationBar property.
        /// </summary>
        private IApplicationBar _applicationBarPivotInfo;
        private IApplicationBar _applicationBarPivotComposer;
        /// <summary>
        /// The stop button is added to the info bar only while endless write is publishing or
        /// waiting to erase a tag. The upgrade button is created only for trial installs.
        /// </summary>
        private ApplicationBarIconButton _appBarStopButton;
        private ApplicationBarIconButton _appBarUpgradeButton;

        /// <summary>
        /// The add-record button is shown only in multi-record mode. The remove-record button is
        /// shown only in single-record mode and only while at least one record exists.
        /// </summary>
        private ApplicationBarIconButton _appBarAddRecordButton;
        private ApplicationBarIconButton _appBarRemoveRecordButton;

        // serialization
        private const string CurrentMainPageSerializationKey = "CurrentMainPage";
        /// <summary>
        /// Keys into the page State dictionary, which keeps the selected pivot index and the
        /// composer list's vertical offset across navigation away from and back to this page.
        /// </summary>
        private const string CurrentComposerScrollSerializationKey = "ComposerScroll";

        /// <summary>
        /// One-shot flag: when true, the next info collection change skips auto-scrolling and
        /// resets the flag. MainPageLoaded sets it after a version upgrade.
        /// </summary>
        private bool _dontScrollForNextItem;

        /// <summary>
        /// These three composer buttons are present only while RecordItems is non-empty. The pin
        /// button's presence is used as the marker for all three.
        /// </summary>
        private ApplicationBarIconButton _appBarPinButton;
        private ApplicationBarIconButton _appBarWriteTagButton;
        private ApplicationBarIconButton _appBarSendToDeviceButton;



        /// <summary>
        /// Pivot index: 0 is the info tab and 1 is the composer tab. AssignCurrentApplicationBar
        /// throws for any other value.
        /// </summary>
        public int VisiblePageId
        {
            get { return MainPivot.SelectedIndex; }
            set { MainPivot.SelectedIndex = value; }
        }

        /// <summary>
        /// Helper that holds the composer list's event logic. It is given this page so that it can
        /// reach the page's controls.
        /// </summary>
        public NfcRecordModelUiInteraction NfcRecordModelUiInteraction { get; private set; }

        #region Init and loaded


        public MainPage()
        {
            // Must run first, because the named controls used below (list boxes, help panels,
            // pivot) are created here.
            InitializeComponent();

            // Created before any handlers that forward to it can be raised.
            NfcRecordModelUiInteraction = new NfcRecordModelUiInteraction(this);

            // set the page DataContext property
            DataContext = NfcAppLogic.NfcInfoModel;

            // if not set, set the item source and data context for the list boxes composer and info page
            if ((NfcAppLogic.NfcRecordModel != null) && (NfcAppLogic.NfcRecordModel.RecordItems != null))
            {
                // The composer list box is bound to the shared record model only when the model
                // and its item collection exist. Otherwise it stays unbound and no record-change
                // handler is attached.
                NfcComposterListBox.DataContext = NfcAppLogic.NfcRecordModel;
                NfcComposterListBox.ItemsSource = NfcAppLogic.NfcRecordModel.RecordItems;
                // Every add or remove of a record updates the empty-state help text and the
                // composer app bar buttons.
                NfcAppLogic.NfcRecordModel.RecordItems.CollectionChanged += RecordItemsOnCollectionChanged;

                // The message size display is bound to the same record model as the composer list.
                NfcMsgSize.DataContext = NfcAppLogic.NfcRecordModel;
            }

            // Info items are bound through the page DataContext. Only the auto-scroll handler is
            // attached here.
            if ((NfcAppLogic.NfcInfoModel != null) && (NfcAppLogic.NfcInfoModel.Items != null))
            {
                // Keeps the info log scrolled to the newest entry as items arrive.
                NfcAppLogic.NfcInfoModel.Items.CollectionChanged += InfoItemsOnCollectionChanged;
            }

            // Loading is deferred to MainPageLoaded, which does the asynchronous NFC
            // initialisation and consumes the launch requests cached during navigation.
            Loaded += MainPageLoaded;


            // Create and assign Application bars
            BuildApplicationBar();
            // Picks the bar matching the pivot's initial selected index.
            AssignCurrentApplicationBar();
        }

        private void RecordItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The visibility of the composer help text and the app bar buttons both depend on the
            // record count, so both are recomputed on every change.
            AdjustEmptyMessageTextVisibility();
            AssignCurrentApplicationBar();
        }

        /// <summary>
        /// Adjust the visibility of the empty NDEF message help text 
        /// </summary>
        private void AdjustEmptyMessageTextVisibility()
        {
            // Without a record model there is nothing to decide, so both help panels keep their
            // current visibility.
            if (NfcAppLogic.NfcRecordModel == null)
            {
                return;
            }

            // At most one help panel is visible. With zero records and multi-record mode on,
            // HelpComposer shows. With zero records and multi-record mode off, the simple
            // container shows. With one or more records, both are collapsed.
            HelpComposer.Visibility = ((NfcAppLogic.NfcRecordModel.RecordItems.Count == 0) && (NfcAppLogic.AppSettings.SettingMultiRecord)) ? Visibility.Visible : Visibility.Collapsed;
            HelpComposerSimpleContainer.Visibility = ((NfcAppLogic.NfcRecordModel.RecordItems.Count == 0) && (!NfcAppLogic.AppSettings.SettingMultiRecord)) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void InfoItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // adjust info scrolling to latest items
            if (_dontScrollForNextItem)
            {
                // The flag suppresses exactly one change notification and is then cleared.
                _dontScrollForNextItem = false;
                return;
            }

            // NewItems is null for change kinds that add nothing, such as a reset, so those never
            // scroll. Otherwise the last newly added item is scrolled to.
            if ((e.NewItems != null) && (NfcInfoListBox != null))
            {
                // BeginInvoke queues the scroll on the UI dispatcher, so it runs after the current
                // collection change has been handled rather than inside it.
                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() => NfcInfoListBox.ScrollIntoView(e.NewItems[e.NewItems.Count - 1]));
            }
        }

        private async void MainPageLoaded(object sender, RoutedEventArgs e)
        {
            // The system tray shows busy for the whole load sequence and is cleared at the end of
            // this method.
            SystemTrayHandler.SetBusy(true, this);

            // The page layout and background image are set from the frame's current orientation
            // before any content is adjusted.
            PageSettings.SwitchPageOrientation(((PhoneApplicationFrame)Application.Current.RootVisual).Orientation);
            PageSettings.ApplyBackgroundImage(Orientation);

            // call the NFC Controller if it's not initialized yet
            bool versionUpgraded = false;
            var app = Application.Current as App;
            if (app != null)
            {
                // NFC initialisation and the initial items must exist before the version check and
                // the scroll-to-end below use the info items.
                app.AppLogic.InitializeNfc();

                // add initial record and info entries if not existent
                await app.AppLogic.CheckAndAddItems();

                // check if updated, afterwards - the info items will be empty afterwards to then call again
                versionUpgraded = NfcAppLogic.CheckVersionUpgraded();
            }
            // scroll info list to end, if any items are present
            if ((NfcAppLogic.NfcInfoModel != null) && (NfcAppLogic.NfcInfoModel.Items != null) && (NfcAppLogic.NfcInfoModel.Items.Count > 0))
            {
                // Picks the item to scroll to. For example, with 5 info items and no upgrade it
                // scrolls to index 4, the newest; after an upgrade it scrolls to index 0, the top.
                var itemNr = (versionUpgraded) ? 0 : NfcAppLogic.NfcInfoModel.Items.Count - 1;
                try
                {
                    // UpdateLayout forces the list to lay out its items first, so ScrollIntoView
                    // has containers to scroll to. Any exception from either call is swallowed.
                    NfcInfoListBox.UpdateLayout(); // hack resolved thanks to http://stackoverflow.com/questions/22811828/wp8-listbox-scrollintoview-only-works-if-previous-command-was-setting-a-breakpoi
                    NfcInfoListBox.ScrollIntoView(NfcAppLogic.NfcInfoModel.Items[itemNr]);
                }
                catch (Exception)
                {
                    // ignored
                }
                if (versionUpgraded)
                {
                    // The flag is consumed by the next InfoItemsOnCollectionChanged call.
                    _dontScrollForNextItem = true; // don't scroll because of the clearing (=adding item operation)
                }
            }


            // remove the trial upgrade button from the info page
            AdjustEmptyMessageTextVisibility();
            // For a full licence, the upgrade button is dropped from both bars and the info bar
            // leaves the forced Default mode that BuildApplicationBar set for trials.
            if ((_appBarUpgradeButton != null) && (_applicationBarPivotInfo != null) && (app != null) && (!app.IsTrial))
            {
                _applicationBarPivotInfo.Buttons.Remove(_appBarUpgradeButton);
                _applicationBarPivotComposer.Buttons.Remove(_appBarUpgradeButton);

                _applicationBarPivotInfo.Mode = ApplicationBarMode.Default;
            }

            // check for requested uri filename from different contexts
            bool notStateRestored = false;
            // Launch sources are checked in order, and only one is handled per load: a live tile
            // file first, then a file association token. Each cached value is cleared after use so
            // a later Loaded event does not load it again.
            if (!string.IsNullOrEmpty(NfcAppLogic.ParameterPassCache.LiveTileFileToLoad))
            {
                // The "launched from live tile" info entry is added only when the file loads into
                // the model successfully.
                if (NfcDataFileHandler.LoadDataFileToModel(NfcAppLogic.ParameterPassCache.LiveTileFileToLoad, NfcDataFileHandler.NdefStorageType.LiveTile))
                {
                    if (NfcAppLogic.NfcInfoModel != null)
                    {
                        NfcAppLogic.NfcInfoModel.AddInfoItem(NfcEventType.NfcMessage, AppResources.InfoLaunchedFromLiveTile);    
                    }
                }

                // mark variable content on loading as invalid
                NfcAppLogic.ParameterPassCache.LiveTileFileToLoad = null;
                // Marks that the composer content now comes from a launch request, not from the
                // saved page state.
                notStateRestored = true;
            }
            else if (!string.IsNullOrEmpty(NfcAppLogic.ParameterPassCache.FileAssociationToLoad))
            {
                try
                {
                    // load file and parse the content to the model
                    NdefMessage msg = await ShareNdefMessage.ReadNdefFromFile(NfcAppLogic.ParameterPassCache.FileAssociationToLoad);
                    if (msg != null)
                    {
                        await NfcAppLogic.ParseNdefToModel(msg);

                        VisiblePageId = 1;
                        if (NfcAppLogic.NfcInfoModel != null)
                        {
                            NfcAppLogic.NfcInfoModel.AddInfoItem(NfcEventType.NfcMessage, AppResources.InfoLaunchedFromFile, msg);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (NfcAppLogic.NfcInfoModel != null)
                    {
                        NfcAppLogic.NfcInfoModel.AddInfoItem(NfcEventType.NfcStatusError, string.Format(AppResources.ErrorLaunchedFromFileNdefLoad, ex.Message));
                    }
                }

                // mark variable content on loading as invalid
                NfcAppLogic.ParameterPassCache.FileAssociationToLoad = null;
                // Set whether the file loaded or failed, so the composer scroll restore below is
                // skipped in both cases.
                notStateRestored = true;
            }

            // handle possible mixed initialization state
            if (notStateRestored)
            {
                // After a launch load, a scheduled restore must not bring back the old composer
                // content over the freshly loaded message, so composer restore is turned off.
                NfcAppLogic.ParameterPassCache.ScheduledStateRestoreIncludeComposer = false;
            }

            // Restore the record composer items if requested from the suspend/activation
            if (NfcAppLogic.ParameterPassCache.ScheduledStateRestore)
            {
                // The scheduled restore comes from suspend or activation. The flag is reset so it
                // happens only once.
                if (app != null)
                {
                    app.AppLogic.RestoreStateAsync(NfcAppLogic.ParameterPassCache.ScheduledStateRestoreIncludeComposer);
                }
                NfcAppLogic.ParameterPassCache.ScheduledStateRestore = false;
            }

            // restore saved positions and variable state
            if (!notStateRestored)
            {
                // Only for a normal return to the page: the composer scroll offset saved in
                // OnNavigatedFrom is reapplied. A missing scroll viewer or a failed cast leaves
                // the list where it is.
                try
                {
                    object tempObj;
                    if (State.TryGetValue(CurrentComposerScrollSerializationKey, out tempObj))
                    {
                        // restore scrollviewer scroll position within the composer list box
                        var scroller = FindScrollViewer(NfcComposterListBox);
                        if (scroller != null)
                        {
                            scroller.ScrollToVerticalOffset((double) tempObj);
                        }
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            app.AppLogic.CheckLockTagsSupport();

            // Matches the SetBusy(true) at the start of this method.
            SystemTrayHandler.SetBusy(false, this);
        }

        /// <summary>
        /// Takes the list box's first visual child from its template and looks up the element named
        /// "ScrollViewer" in that child's namescope. Returns null when the child is not a
        /// FrameworkElement or no such element exists.
        /// </summary>
        private static ScrollViewer FindScrollViewer(DependencyObject parent)
        {
            var uiElement = VisualTreeHelper.GetChild(parent, 0) as FrameworkElement;
            return uiElement?.FindName("ScrollViewer") as ScrollViewer;
        }

        /// <summary>
        /// Saves the tab index and the composer scroll offset to page State, which OnNavigatedTo
        /// and MainPageLoaded read back.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            //-- handle state serialization
            State[CurrentMainPageSerializationKey] = VisiblePageId;

            var scroller = FindScrollViewer(NfcComposterListBox);
            if (scroller != null)
            {
                State[CurrentComposerScrollSerializationKey] = scroller.VerticalOffset;
            }

            // stop any running publish operation when not navigating to the publish page
            if (!e.Uri.ToString().Contains("PublishPage"))
            {
                if (NfcAppLogic.NfcManager != null)
                {
                    NfcAppLogic.NfcManager.StopPublishingMessage(true);
                }
                AssignCurrentApplicationBar(); // ensure the stop button is removed
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The query string is parsed before the bar is assigned, because parsing can change
            // VisiblePageId and the bar depends on it.
            base.OnNavigatedTo(e);

            //-- check incoming querystring and act accordingly before proceeding
            ParseNavigationContextAndState();

            // Create and assign Application bars
            AssignCurrentApplicationBar();

            //-- adapt header remove button visibility probably being restored from app suspension or coming back from SettingsPage
            NfcAppLogic.AdaptRecordHeaderRemoveVisibleToSettings();
        }

        /// <summary>
        /// Check request URI and requested page state alteration accordingly
        /// </summary>
        private void ParseNavigationContextAndState()
        {
            // check for file association launch, remember the file token to load it later and clear querystring 
            if (NavigationContext.QueryString.ContainsKey("fileToken"))
            {
                // The token is kept for MainPageLoaded, and the parameter is removed so that
                // coming back to this page does not handle it again.
                NfcAppLogic.ParameterPassCache.FileAssociationToLoad = NavigationContext.QueryString["fileToken"];
                NavigationContext.QueryString.Remove("fileToken");
                NavigationService.RemoveBackEntry();
            }
            // check for app2app launch request
            else if (NavigationContext.QueryString.ContainsKey(AppResources.ConstLaunchUriFromAppToApp))
            {
                // Only the value "compose" switches to the composer tab and logs an entry. Any
                // other value is just removed.
                if (NavigationContext.QueryString[AppResources.ConstLaunchUriFromAppToApp] == "compose")
                {
                    VisiblePageId = 1;
                    NfcAppLogic.NfcInfoModel.AddInfoItem(NfcEventType.NfcMessage, AppResources.InfoLaunchedProtocolComposer);
                }

                // remove querystring and back stack entry
                NavigationContext.QueryString.Remove(AppResources.ConstLaunchUriFromAppToApp);
                NavigationService.RemoveBackEntry();
            }

            // check if the live tile is launching the app or navigating back to it
            else if (NavigationContext.QueryString.ContainsKey(AppResources.ConstLiveTileUriFile))
            {
                // set flag to later load the requested file from local app storage
                NfcAppLogic.ParameterPassCache.LiveTileFileToLoad = NavigationContext.QueryString[AppResources.ConstLiveTileUriFile];
                // Mode and icon number are read with the indexer, so a live tile URI must carry
                // them together with the file key.
                NfcAppLogic.ParameterPassCache.LiveTileMode = NavigationContext.QueryString[AppResources.ConstLiveTileUriMode];
                NfcAppLogic.ParameterPassCache.LiveTileIconNumber = NavigationContext.QueryString[AppResources.ConstLiveTileUriIconNumber];

                NavigationContext.QueryString.Remove(AppResources.ConstLiveTileUriFile);
                NavigationContext.QueryString.Remove(AppResources.ConstLiveTileUriMode);
                NavigationContext.QueryString.Remove(AppResources.ConstLiveTileUriIconNumber);
                // The query parameters and the back entry are dropped so the tile launch is
                // handled once and the back button does not return to it.
                NavigationService.RemoveBackEntry();
            }

            // check for requested page in state -- if none present, it's just back and forth navigation to the application
            else if (State.ContainsKey(CurrentMainPageSerializationKey))
            {
                // Restores the tab that was visible when the page was left, as saved in
                // OnNavigatedFrom.
                VisiblePageId = (int) State[CurrentMainPageSerializationKey];
                NavigationContext.QueryString.Remove(CurrentMainPageSerializationKey);
            }


            // remove page from history backstack if requested - went to app settings (fix for weird back button behaviour on WP 8.0 to WP 8.1)
            if (NavigationContext.QueryString.ContainsKey("noBackStack") && (NavigationContext.QueryString["noBackStack"] == "true"))
            {
                // Removes the previous journal entry, then the flag, so it applies only once.
                NavigationService.RemoveBackEntry();
                NavigationContext.QueryString.Remove("noBackStack");
            }
        }

        #endregion


        #region --Composer/list item functions

        /// <summary>
        /// Request to add a child record element to the composer/tag
        /// </summary>
        private void NfcRecordAddChild_Click(object sender, RoutedEventArgs e)
        {
            // The composer list handlers in this region only forward to
            // NfcRecordModelUiInteraction, which holds the logic and shares this page's controls.
            NfcRecordModelUiInteraction.NfcRecordAddChild_Click(sender, e);
        }

        /// <summary>
        /// Request to remove a child record element to/from the composer/tag
        /// </summary>
        private void NfcRecordRemove_Click(object sender, RoutedEventArgs e)
        {
            NfcRecordModelUiInteraction.NfcRecordRemove_Click(sender, e);
        }

        private void NfcRecordHelp_Click(object sender, RoutedEventArgs e)
        {
            NfcRecordModelUiInteraction.NfcRecordHelp_Click(sender, e);
        }

        private void RecordItem_TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            NfcRecordModelUiInteraction.RecordItem_TextBox_GotFocus(sender, e);
        }

        /// <summary>
        /// Request to navigate to the selection page for a given record model item
        /// </summary>
        /// <remarks>
        /// The current record selected (child or header) is stored in the NfcAppLogic.NfcRecordModel.ItemSelected.CurrentSelectedRecord property
        /// </remarks>
        private void NfcRecordButton_Click(object sender, RoutedEventArgs e)
        {
            NfcRecordModelUiInteraction.NfcRecordButton_Click(sender, e);
        }

        /// <summary>
        /// Prepares or unprepares the textbox control to signal that it's a read only text box and can be touched to fire up the selection page
        /// </summary>
        private void RecordItem_TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            NfcRecordModelUiInteraction.RecordItem_TextBox_TextChanged(sender, e);
        }

        #endregion


        #region --Application bars

        /// <summary>
        /// Builds both bars once. The order of Add and Insert calls sets the initial button order.
        /// The info bar starts minimized in portrait orientation and the composer bar always starts
        /// in Default mode.
        /// </summary>
        private void BuildApplicationBar()
        {
            _applicationBarPivotInfo = new ApplicationBar
            {
                Mode = PageSettings.IsOrientationPortrait(Orientation) ? ApplicationBarMode.Minimized : ApplicationBarMode.Default
            };
            PageSettings.ApplyCustomStyleToAppBar(_applicationBarPivotInfo);

            _applicationBarPivotComposer = new ApplicationBar
            {
                Mode = ApplicationBarMode.Default
            };
            PageSettings.ApplyCustomStyleToAppBar(_applicationBarPivotComposer);

            // add known app bar elements
            _appBarAddRecordButton = new ApplicationBarIconButton(new Uri("/Assets/Icons/appbar.add.rest.png", UriKind.Relative))
            {
                Text = AppResources.AppBarAddRecordText
            };
            // The composer bar initially holds add, write, send and pin. Remove-record and stop
            // are created here but are only added or removed later by AssignCurrentApplicationBar.
            _applicationBarPivotComposer.Buttons.Add(_appBarAddRecordButton);
            _appBarAddRecordButton.Click += CmdAddRecord;


            _appBarRemoveRecordButton = new ApplicationBarIconButton(new Uri("/Assets/Icons/appbar.remove.rest.png", UriKind.Relative))
            {
                Text = AppResources.AppBarRemoveRecordText
            };
            // Not added to any bar here. AssignCurrentApplicationBar adds it in single-record mode
            // when records exist.
            _appBarRemoveRecordButton.Click += CmdRemoveRecord;


            _appBarWriteTagButton = new ApplicationBarIconButton(new Uri("/Assets/Icons/appbar.write.rest.png", UriKind.Relative))
            {
                Text = AppResources.AppBarWriteTag
            };
            _applicationBarPivotComposer.Buttons.Add(_appBarWriteTagButton);
            _appBarWriteTagButton.Click += CmdWriteTag;

            _appBarSendToDeviceButton = new ApplicationBarIconButton(new Uri("/Assets/Icons/appbar.share.rest.png", UriKind.Relative))
            {
                Text = AppResources.AppBarSendToDevice
            };
            _applicationBarPivotComposer.Buttons.Add(_appBarSendToDeviceButton);
            _appBarSendToDeviceButton.Click += CmdPublishDevice;


            _appBarPinButton = new ApplicationBarIconButton(new Uri("/Assets/Icons/appbar.pin.rest.png", UriKind.Relative))
            {
                Text = AppResources.AppBarPin
            };
            _applicationBarPivotComposer.Buttons.Add(_appBarPinButton);
            _appBarPinButton.Click += CmdPinToLiveTile;

            _appBarStopButton = new ApplicationBarIconButton(new Uri("/Assets/Icons/appbar.stop.rest.png", UriKind.Relative))
            {
                Text = AppResources.AppBarStopText
            };
            // Kept outside both bars until a publishing or erase operation needs a stop control on
            // the info tab.
            _appBarStopButton.Click += CmdStop;


            var appBarClear = new ApplicationBarIconButton(new Uri("/Assets/Icons/appbar.clear.png", UriKind.Relative))
            {
                Text = AppResources.AppBarClearLog
            };
            // The clear-log button exists only on the info bar and empties the info model through
            // NfcAppLogic.ClearInfoModel.
            _applicationBarPivotInfo.Buttons.Add(appBarClear);
            appBarClear.Click += CmdClearNfcInfo;


            var menuItemInstructions = new ApplicationBarMenuItem(AppResources.AppBarInstructionsText);
            menuItemInstructions.Click += CmdInstructions;
            _applicationBarPivotInfo.MenuItems.Add(menuItemInstructions);
            // The same menu item instance is added to both bars, so a single click handler serves
            // both tabs.
            _applicationBarPivotComposer.MenuItems.Add(menuItemInstructions);

            var menuItemSaveComposerContent = new ApplicationBarMenuItem(AppResources.AppBarSaveCompositionText);
            menuItemSaveComposerContent.Click += CmdSave;
            // Save and load exist only on the composer bar, because they act on the composed
            // records.
            _applicationBarPivotComposer.MenuItems.Add(menuItemSaveComposerContent);

            var menuItemLoadComposerContent = new ApplicationBarMenuItem(AppResources.AppBarLoadText);
            menuItemLoadComposerContent.Click += CmdLoad;
            _applicationBarPivotComposer.MenuItems.Add(menuItemLoadComposerContent);

            // add trial upgrade button
            var app = Application.Current as App;
            // Trial installs only: the upgrade button goes first on the info bar and the mode is
            // forced to Default so it stays visible. Any exception while creating it is swallowed,
            // leaving the bar without the button.
            if ((app != null) && (app.IsTrial))
            {
                try
                {
                    _appBarUpgradeButton = new ApplicationBarIconButton(new Uri("/Assets/Icons/appbar.upgrade.rest.png", UriKind.Relative))
                    {
                        Text = AppResources.AppBarUpgrade
                    };
                    _appBarUpgradeButton.Click += CmdUpgrade;
                    _applicationBarPivotInfo.Buttons.Insert(0, _appBarUpgradeButton);

                    _applicationBarPivotInfo.Mode = ApplicationBarMode.Default; // force upgrade button visibility
                }
                catch (Exception)
                {
                }
            }

            var menuItemSettings = new ApplicationBarMenuItem(AppResources.AppBarSettingsText);
            menuItemSettings.Click += CmdSettings;
            _applicationBarPivotInfo.MenuItems.Add(menuItemSettings);
            _applicationBarPivotComposer.MenuItems.Add(menuItemSettings);

            var menuItemFaq = new ApplicationBarMenuItem(AppResources.AppBarFaqText);
            menuItemFaq.Click += CmdFaq;
            _applicationBarPivotInfo.MenuItems.Add(menuItemFaq);
            _applicationBarPivotComposer.MenuItems.Add(menuItemFaq);

            var menuItemAbout = new ApplicationBarMenuItem(AppResources.AppBarAboutText);
            menuItemAbout.Click += CmdAbout;
            _applicationBarPivotInfo.MenuItems.Add(menuItemAbout);
            _applicationBarPivotComposer.MenuItems.Add(menuItemAbout);
        }

        /// <summary>
        /// Recomputes the buttons and mode of the bar for the visible tab, then assigns it to the
        /// page. It is safe to call repeatedly because every add is guarded by a Contains check or
        /// is preceded by a removal.
        /// </summary>
        private void AssignCurrentApplicationBar()
        {
            if (MainPivot == null)
            {
                return;
            }

            switch (VisiblePageId)
            {
                case 0:  // info pivot
                    if (_applicationBarPivotInfo != null)
                    {
                        // The stop button appears only when endless write is enabled and the
                        // manager reports either a running publish or a pending tag erase. It also
                        // forces Default mode so the button is visible.
                        if (NfcAppLogic.AppSettings.SettingEndlessWrite && (NfcAppLogic.NfcManager != null) && ((NfcAppLogic.NfcManager.IsPublishingMessage()) || (NfcAppLogic.NfcManager.IsWaitingToEraseTag())))
                        {
                            if (!_applicationBarPivotInfo.Buttons.Contains(_appBarStopButton))
                            {
                                _applicationBarPivotInfo.Buttons.Add(_appBarStopButton);
                            }
                            _applicationBarPivotInfo.Mode = ApplicationBarMode.Default;
                        }
                        else
                        {
                            _applicationBarPivotInfo.Buttons.Remove(_appBarStopButton);


                            // mini mode only for non-trial application version (needs space for trial button)
                            var app = Application.Current as App;
                            // A trial install keeps Default mode so the upgrade button stays
                            // visible. Otherwise portrait minimizes the bar and landscape keeps it
                            // in Default mode.
                            if ((app == null) || (!app.IsTrial))
                            {
                                _applicationBarPivotInfo.Mode = PageSettings.IsOrientationPortrait(Orientation) ? ApplicationBarMode.Minimized : ApplicationBarMode.Default;
                            }
                        }

                        ApplicationBar = _applicationBarPivotInfo;
                    }
                    break;
                case 1:  // composer pivot
                    if (_applicationBarPivotComposer != null)
                    {
                        if (_applicationBarPivotComposer.Buttons.Contains(_appBarRemoveRecordButton))
                        {
                            // Remove-record is always taken out first and re-added at the end only
                            // when it applies, so it always ends up after the other buttons.
                            _applicationBarPivotComposer.Buttons.Remove(_appBarRemoveRecordButton);
                        }

                        if (NfcAppLogic.AppSettings.SettingMultiRecord)
                        {
                            if (!_applicationBarPivotComposer.Buttons.Contains(_appBarAddRecordButton))
                            {
                                // Add-record is inserted at position 0 so it leads the composer
                                // buttons in multi-record mode.
                                _applicationBarPivotComposer.Buttons.Insert(0, _appBarAddRecordButton);
                            }
                            _applicationBarPivotComposer.Mode = ApplicationBarMode.Default;
                        }
                        else
                        {
                            _applicationBarPivotComposer.Buttons.Remove(_appBarAddRecordButton);

                            if (NfcAppLogic.NfcRecordModel != null)
                            {
                                // Example in single-record mode: with 0 records in portrait the
                                // bar is Minimized and has no remove button. With 1 record it is
                                // Default and remove-record is appended.
                                _applicationBarPivotComposer.Mode = (NfcAppLogic.NfcRecordModel.RecordItems.Count == 0)
                                    && (PageSettings.IsOrientationPortrait(Orientation))
                                        ? ApplicationBarMode.Minimized
                                        : ApplicationBarMode.Default;

                                if ((NfcAppLogic.NfcRecordModel.RecordItems.Count > 0) && (!_applicationBarPivotComposer.Buttons.Contains(_appBarRemoveRecordButton)))
                                {
                                    _applicationBarPivotComposer.Buttons.Add(_appBarRemoveRecordButton);
                                }
                            }
                        }

                        // handle write tag and publish to device button visibility, appear when record is present
                        // over the method as no event is usable for this purpose
                        if (NfcAppLogic.NfcRecordModel != null)
                        {
                            // The pin button stands for the trio. Zero records with pin present
                            // removes write, send and pin. One or more records with pin absent
                            // adds them: write and send are inserted at the front, ending in the
                            // order write, send, and pin is appended last, for example giving
                            // write, send, add, pin in multi-record mode.
                            if ((NfcAppLogic.NfcRecordModel.RecordItems.Count == 0) && (_applicationBarPivotComposer.Buttons.Contains(_appBarPinButton)))
                            {
                                _applicationBarPivotComposer.Buttons.Remove(_appBarWriteTagButton);
                                _applicationBarPivotComposer.Buttons.Remove(_appBarSendToDeviceButton);
                                _applicationBarPivotComposer.Buttons.Remove(_appBarPinButton);
                            }
                            else if ((NfcAppLogic.NfcRecordModel.RecordItems.Count > 0) && (!_applicationBarPivotComposer.Buttons.Contains(_appBarPinButton)))
                            {
                                _applicationBarPivotComposer.Buttons.Insert(0, _appBarSendToDeviceButton);
                                _applicationBarPivotComposer.Buttons.Insert(0, _appBarWriteTagButton);
                                _applicationBarPivotComposer.Buttons.Add(_appBarPinButton);
                            }
                        }

                        ApplicationBar = _applicationBarPivotComposer;
                    }
                    break;
                default:
                    // Thrown for any pivot index other than 0 or 1. Adding a third tab requires a
                    // new case here.
                    throw new ArgumentOutOfRangeException();
            }
        }

        // --button menu method includes

        private void CmdFaq(object sender, EventArgs e)
        {
            // Opens the FAQ address from the resources in the phone's web browser.
            var webBrowserTask = new WebBrowserTask
            {
                Uri = new Uri(AppResources.AboutFaqUrl, UriKind.Absolute)
            };
            webBrowserTask.Show();
        }

        private void CmdAddRecord(object sender, EventArgs e)
        {
            // Records are added through the selection page, which lists NFC message types. The
            // chosen record reaches the composer model from there.
            NavigationService.Navigate(new Uri("/SelectionPage/SelectionPage.xaml?SelectionType=NfcMessageTypes", UriKind.Relative));
        }

        private void CmdRemoveRecord(object sender, EventArgs e)
        {
            var app = Application.Current as App;
            if (app == null)
            {
                return;
            }

            // Removal of the first record runs on a thread pool thread, not on the UI thread.
            ThreadPool.QueueUserWorkItem(func => app.AppLogic.RemoveFirstRecordFromModel());
        }

        private async void CmdSave(object sender, EventArgs e)
        {
            // Navigates to the save page only when AllowSaveComposition returns true.
            var saveAllowed = await NfcRecordModelUiInteraction.AllowSaveComposition();
            if (saveAllowed)
            {
                NavigationService.Navigate(new Uri("/FileHandling/SaveTagPage.xaml", UriKind.Relative));
            }
        }

        private void CmdLoad(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/FileHandling/LoadTagPage.xaml", UriKind.Relative));
        }

        private void ButtonComposerChooseTagType_Click(object sender, RoutedEventArgs e)
        {
            // The composer's in-page choose-type button behaves exactly like the add-record app
            // bar button.
            CmdAddRecord(sender, e);
        }

        private async void CmdWriteTag(object sender, EventArgs e)
        {
            await PublishToTagOrDevice(true);
        }

        private async void CmdPublishDevice(object sender, EventArgs e)
        {
            await PublishToTagOrDevice(false);
        }

        /// <summary>
        /// true writes the composed message to a tag, false sends it to another device. PublishPage
        /// is opened only when PublishNdefFromComposer reports success, with the publish mode and
        /// the icon number derived from the record model passed in the query string.
        /// </summary>
        private async Task PublishToTagOrDevice(bool publishToTag)
        {
            var app = Application.Current as App;
            if (app == null)
            {
                return;
            }
            try
            {
                var publishOk = await app.AppLogic.PublishNdefFromComposer(publishToTag);
                if (!publishOk)
                {
                    return;
                }

                var iconNr = LiveTileCreator.GetIconNumberFromRecordModel();
                NavigationService.Navigate(new Uri($"/Pages/PublishPage.xaml?publishMode={LiveTileCreator.PublishToTagOrDevice(publishToTag)}&iconNumber={iconNr}", UriKind.Relative));
            }
            catch (NotSupportedException ex)
            {
                // A NotSupportedException is logged with its own message. Any other exception is
                // wrapped in a generic error text.
                NfcAppLogic.NfcInfoModel.AddInfoItem(NfcEventType.NfcStatusError, ex.Message);
            }
            catch (Exception ex)
            {
                NfcAppLogic.NfcInfoModel.AddInfoItem(NfcEventType.NfcStatusError, $"Could not start publishing the message ({ex.Message})");
            }
        }

        private void CmdPinToLiveTile(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/FileHandling/LiveTilePage.xaml", UriKind.Relative));
        }

        private void CmdInstructions(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/InstructionsPage.xaml", UriKind.Relative));
        }

        private void CmdSettings(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/SettingsPage.xaml", UriKind.Relative));
        }

        private void CmdAbout(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/AboutPage.xaml", UriKind.Relative));
        }

        private void CmdStop(object sender, EventArgs e)
        {
            if (NfcAppLogic.NfcManager != null)
            {
                NfcAppLogic.NfcManager.StopPublishingMessage(true);
            }
            // The bar is refreshed right after stopping, so the stop button is removed now that no
            // publish is running.
            AssignCurrentApplicationBar();
        }

        private void CmdUpgrade(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/Pages/UpgradePage.xaml", UriKind.Relative));
        }

        private void CmdClearNfcInfo(object sender, EventArgs e)
        {
            // Clearing raises a collection change on the info items, which
            // InfoItemsOnCollectionChanged receives.
            NfcAppLogic.ClearInfoModel();
        }

        #endregion

        /// <summary>
        /// Each tab switch swaps the app bar. Entering the composer stops any running publish, and
        /// the switch is logged as a page view for the tab now shown.
        /// </summary>
        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AssignCurrentApplicationBar();
            if ((VisiblePageId == 1) && (NfcAppLogic.NfcManager != null))
            {
                NfcAppLogic.NfcManager.StopPublishingMessage(true);
            }
            
            Analytics.AnalyticsInsights.LogPageView(VisiblePageId == 0 ? "Phone/Page/Info" : "Phone/Page/Composer");
        }

        private void ListPicker_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
        }

        private void ListPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change is passed to the model only when it is not the initial
            // population, which the code recognises as exactly one removed item that is null.
            if ((e.RemovedItems.Count == 1) && (e.RemovedItems[0] == null))
            {
                // ignore when items have been added for the first time
                return;
            }

            NfcRecordModelUiInteraction.TagComposer_ListPicker_SelectionChanged_UpdateModel(sender);
        }

        #region list context menu handling

        private void InfoEdit_Click(object sender, RoutedEventArgs e)
        {
            // The message attached to the tapped info item is loaded into the composer, and the
            // page then switches to the composer tab.
            var msg = GetAttachedMessageFromSender(sender);
            if (msg == null)
            {
                return;
            }

            Analytics.AnalyticsInsights.LogEvent("Phone/NfcTools/EditTag");

            // dispatch call as this (UI) task may run ahead of NFC message sending
            Deployment.Current.Dispatcher.BeginInvoke(async () =>
            {
                // load message to composer and navigate to composer tab
                await NfcAppLogic.ParseNdefToModel(msg);
                // Set only after parsing finishes, so the composer tab opens with the new content
                // already in place.
                VisiblePageId = 1;
            });
        }

        private void InfoSave_Click(object sender, RoutedEventArgs e)
        {
            var msg = GetAttachedMessageFromSender(sender);
            if (msg == null)
            {
                return;
            }

            // Parses the message into the composer, then runs the same save flow as the menu item.
            // CmdSave ignores its arguments, so nulls are passed.
            Deployment.Current.Dispatcher.BeginInvoke(async () =>
            {
                // load message to composer and navigate save tag page
                await NfcAppLogic.ParseNdefToModel(msg);
                CmdSave(null, null);
            });
        }

        private void InfoClone_Click(object sender, RoutedEventArgs e)
        {
            var msg = GetAttachedMessageFromSender(sender);
            if (msg == null)
            {
                return;
            }

            Analytics.AnalyticsInsights.LogEvent("Phone/NfcTools/CloneTag");
            var app = Application.Current as App;
            if (app == null)
            {
                return;
            }

            // publish message as tag clone
            var publishOk = app.AppLogic.PublishNdef(msg, true, false, NfcAppLogic.AppSettings.SettingLockTagsByDefault); // publish message
            if (publishOk) // navigate to publish page if publishing was requested
            {
                NavigationService.Navigate(new Uri("/Pages/PublishPage.xaml?publishMode=" + LiveTileCreator.PublishToTagOrDevice(true), UriKind.Relative));
            }
        }

        private void InfoRawBytes_Click(object sender, RoutedEventArgs e)
        {
            var msg = GetAttachedMessageFromSender(sender);
            if (msg == null)
            {
                return;
            }

            Analytics.AnalyticsInsights.LogEvent("Phone/NfcTools/RawBytes");
            var app = Application.Current as App;
            if (app != null)
            {
                // Shows the attached message's raw bytes. The returned string is not used here.
                app.AppLogic.ConvertToRawByteString(msg, true, true, 4);
            }
        }

        private async void InfoSend_Click(object sender, RoutedEventArgs e)
        {
            var msg = GetAttachedMessageFromSender(sender);
            if (msg == null)
            {
                return;
            }

            Analytics.AnalyticsInsights.LogEvent("Phone/NfcTools/SendTagEmail");
            var app = Application.Current as App;
            if (app != null)
            {
                // Sends the attached message by email through the app logic.
                await ShareNdefMessage.ShareMessageViaEmail(msg, app.AppLogic);
            }
        }

        private void InfoClipboard_Click(object sender, RoutedEventArgs e)
        {
            var msg = GetAttachedMessageFromSender(sender);
            if (msg == null)
            {
                return;
            }

            var app = Application.Current as App;
            if (app == null)
            {
                return;
            }

            Analytics.AnalyticsInsights.LogEvent("Phone/NfcTools/Clipboard");
            var infoItem = GetFrameworkElementAsInfoItem(sender);
            if (infoItem == null)
            {
                return;
            }

            // For an info item that already shows raw bytes, the raw byte string is rebuilt from
            // the message with both flags false. Any other item copies its displayed text. Empty
            // text copies nothing.
            var text = (IsInfoItemRawMessage(infoItem)) 
                ? app.AppLogic.ConvertToRawByteString(msg, false, false, 4) 
                : infoItem.InfoText;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            try
            {
                Clipboard.SetText(text);
                NfcAppLogic.NfcInfoModel.AddInfoItem(NfcEventType.NfcStatusUpdate, AppResources.MsgCopiedToClipboard);
            }
            catch (UnauthorizedAccessException)
            {
                // The clipboard can refuse the write, which is reported as an error info item
                // instead of propagating.
                NfcAppLogic.NfcInfoModel.AddInfoItem(NfcEventType.NfcStatusError, AppResources.ErrorStoreClipboard);
            }
        }
        
        /// <summary>
        /// A raw-bytes info item is recognised by its text starting with the MsgRawNdefBytes format
        /// resource up to its first "{" placeholder. For example, a format "Raw: {0}" gives the
        /// prefix "Raw: ".
        /// </summary>
        private bool IsInfoItemRawMessage(NfcInfoItem infoItem)
        {
            return (infoItem != null) &&
                    (infoItem.InfoText.StartsWith(AppResources.MsgRawNdefBytes.Substring(0, AppResources.MsgRawNdefBytes.IndexOf("{", StringComparison.InvariantCulture))));
        }

        /// <summary>
        /// Returns null when the sender is not a FrameworkElement, its DataContext is not an
        /// NfcInfoItem, or the item has no attached message. Every info context handler stops on
        /// null.
        /// </summary>
        private NdefMessage GetAttachedMessageFromSender(object sender)
        {
            var infoItem = GetFrameworkElementAsInfoItem(sender);
            return infoItem?.AttachedNdefMessage;
        }

        private NfcInfoItem GetFrameworkElementAsInfoItem(object sender)
        {
            var fe = sender as FrameworkElement;
            if ((fe == null) || (fe.DataContext == null))
            {
                return null;
            }
            return fe.DataContext as NfcInfoItem;
        }

        /// <summary>
        /// Marks the hold gesture as handled only for info items without an attached NDEF message.
        /// Items that carry a message leave it unhandled.
        /// </summary>
        private void InfoDataGrid_Hold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            var infoItem = GetFrameworkElementAsInfoItem(sender);
            if (infoItem == null)
            {
                return;
            }
            e.Handled = infoItem.AttachedNdefMessage == null;
        }

        /// <summary>
        /// On a raw-bytes info item, the "raw bytes" menu entry is collapsed, because that view is
        /// already shown. Entries are matched by header text equal to the resource string.
        /// </summary>
        private void InfoContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            var infoItem = GetFrameworkElementAsInfoItem(sender);
            if (infoItem == null)
            {
                return;
            }

            // adjust raw byte view context menu item
            if (IsInfoItemRawMessage(infoItem))
            {
                var menu = sender as ContextMenu;
                if (menu == null)
                {
                    return;
                }

                foreach (var item in menu.Items)
                {
                    var contextMenuItem = item as MenuItem;
                    if ((contextMenuItem != null) && (contextMenuItem.Header as string == AppResources.ContextMenuRawBytes))
                    {
                        contextMenuItem.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        private void NfcRecordHeader_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // With header buttons shown in the list, a tap does nothing here. Otherwise the tap
            // opens the header's context menu in place of the buttons.
            if (NfcAppLogic.AppSettings.SettingShowHeaderButtons)
            {
                return;
            }

            var grid = sender as Grid;
            if (grid == null)
            {
                return;
            }

            // open header buttons context menu
            var menu = ContextMenuService.GetContextMenu(grid);
            // The menu is opened only when it has no parent yet.
            if (menu.Parent == null)
            {
                menu.IsOpen = true;
            }
        }

        #endregion

        #region composer-specific context menu

        private void ComposerContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // Forwarded to the helper, which adjusts the composer menu entries to the record that
            // was tapped.
            NfcRecordModelUiInteraction.AdaptComposerContextMenu(sender, e);
        }

        #endregion

        protected override void OnOrientationChanged(OrientationChangedEventArgs e)
        {
            base.OnOrientationChanged(e);

            // switch default/portrait orientation on phone - basically switching between mobile or landscape mobile mode
            PageSettings.SwitchPageOrientation(e.Orientation);

            // In landscape both bars switch to Default mode. The portrait Minimized modes come
            // back the next time AssignCurrentApplicationBar runs for a tab.
            if (!PageSettings.IsOrientationPortrait(e.Orientation))
            {
                _applicationBarPivotComposer.Mode = ApplicationBarMode.Default;
                _applicationBarPivotInfo.Mode = ApplicationBarMode.Default;
            }
        }
    }
}
