/*
 * Lets the user edit a title and choose tag or device before pinning a tile for the current record
 * model. When the title box is empty at load, the title and icon come from the model. Title, mode
 * choices and icon number go into page State when the page is left other than by Back or Forward.
 * OnNavigatedTo restores them and runs before Loaded, so restored text is not overwritten. Pinning
 * logs an analytics event, navigates back and then hands the title and mode to LiveTileCreator,
 * which builds the tile from the shared model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using NfcInteractor.Analytics;
using NfcInteractor.Composer;
using NfcInteractor.Nfc;
using NfcInteractor.Resources;
using NfcInteractor.Tools;

namespace NfcInteractor.FileHandling
{
    // Create and pin a live tile for tags or devices
    public partial class LiveTilePage : PhoneApplicationPage
    {
        private ApplicationBar _applicationBar;
        private ApplicationBarIconButton _appBarPinButton;
        private ApplicationBarIconButton _appBarCancelButton;
        /// <summary>
        /// Icon number shown in the preview, kept across state restore. Apart from the preview it
        /// is only used to name the message type in analytics; the tile itself takes its icon from
        /// the model.
        /// </summary>
        private int _liveTileIconNumber;

        private const string StateLiveTileTitleKey = "LiveTileTitle";
        private const string StateLiveTileModeTagKey = "LiveTileModeTag";
        private const string StateLiveTileModeDeviceKey = "LiveTileModeDevice";
        private const string StateLiveTileIconNumberKey = "LiveTileIconNumber";

        public LiveTilePage()
        {
            InitializeComponent();
            SystemTrayHandler.SetBusy(false, this);
            BuildApplicationBar();
            Loaded += PageLoaded;
        }

        #region Page life cycle handling

        /// <summary>
        /// Any failure while reading the model ends in an error box and a disabled page, instead of
        /// escaping this async void handler.
        /// </summary>
        private async void PageLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await UpdateUiFromRecordModel();
            }
            catch (Exception exc)
            {
                ShowError(AppResources.ErrorMessageError, string.Format(AppResources.ErrorLiveTileCreate, exc.Message));
            }
        }

        private async System.Threading.Tasks.Task UpdateUiFromRecordModel()
        {
            // Skipped when the title was already restored from State, so a returning page keeps
            // the user's edits.
            if (string.IsNullOrEmpty(LiveTileTitle.Text))
            {
                // setup new live tile title from first record's title and store in model
                Nfc.NfcAppLogic.NfcRecordModel.UpdateTitleAndIconNumber();
                var msgSummary = await LiveTileCreator.MessageSummary();
                LiveTileTitle.Text = msgSummary != null && msgSummary.Count > 0 ? msgSummary[0] : Nfc.NfcAppLogic.NfcRecordModel.NdefMessageTitle;

                // setup new live tile icon from icon number in model
                _liveTileIconNumber = Nfc.NfcAppLogic.NfcRecordModel.NdefMessageIconNum;
                LiveTileImage.Source = new BitmapImage(NfcRecordModel.GetNdefMessageIconUri(Nfc.NfcAppLogic.NfcRecordModel.NdefMessageIconNum, true, true));
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Back means the page is being discarded, so nothing is saved. New, Refresh and Reset
            // store the current inputs.
            if (e.NavigationMode != NavigationMode.Back && e.NavigationMode != NavigationMode.Forward)
            {
                State[StateLiveTileTitleKey] = LiveTileTitle.Text;
                State[StateLiveTileModeTagKey] = LiveTileModeTag.IsChecked;
                State[StateLiveTileModeDeviceKey] = LiveTileModeDevice.IsChecked;
                State[StateLiveTileIconNumberKey] = _liveTileIconNumber;
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Each key is removed after use, so a later navigation to the same page instance
            // doesn't reapply stale values.
            if (State.ContainsKey(StateLiveTileTitleKey))
            {
                LiveTileTitle.Text = (string)State[StateLiveTileTitleKey];
                State.Remove(StateLiveTileTitleKey);
            }

            if (State.ContainsKey(StateLiveTileModeTagKey))
            {
                LiveTileModeTag.IsChecked = (bool)State[StateLiveTileModeTagKey];
                State.Remove(StateLiveTileModeTagKey);
            }

            if (State.ContainsKey(StateLiveTileModeDeviceKey))
            {
                LiveTileModeDevice.IsChecked = (bool)State[StateLiveTileModeDeviceKey];
                State.Remove(StateLiveTileModeDeviceKey);
            }

            if (State.ContainsKey(StateLiveTileIconNumberKey))
            {
                _liveTileIconNumber = (int)State[StateLiveTileIconNumberKey];
                // The preview image is rebuilt from the restored number, since only the number is
                // kept in State.
                LiveTileImage.Source = new BitmapImage(NfcRecordModel.GetNdefMessageIconUri(_liveTileIconNumber, true, true));
                State.Remove(StateLiveTileIconNumberKey);
            }

            PageSettings.SwitchPageOrientation(((PhoneApplicationFrame)Application.Current.RootVisual).Orientation);
            PageSettings.ApplyBackgroundImage(Orientation);
            AnalyticsInsights.LogPageView(@"Phone/Page/LiveTile");
        }

        #endregion

        #region App bar setup and buttons

        private void BuildApplicationBar()
        {
            _applicationBar = new ApplicationBar { Mode = ApplicationBarMode.Default };
            PageSettings.ApplyCustomStyleToAppBar(_applicationBar);

            _appBarPinButton = new ApplicationBarIconButton(new Uri(@"/Assets/Icons/appbar.pin.rest.png", UriKind.Relative)) { Text = AppResources.AppBarPin };
            _applicationBar.Buttons.Add(_appBarPinButton);
            _appBarPinButton.Click += CmdPinToLiveTile;

            _appBarCancelButton = new ApplicationBarIconButton(new Uri(@"/Assets/Icons/appbar.stop.rest.png", UriKind.Relative)) { Text = AppResources.AppBarCancelText };
            _appBarCancelButton.Click += CmdCancel;
            _applicationBar.Buttons.Add(_appBarCancelButton);

            ApplicationBar = _applicationBar;
        }

        private void CmdCancel(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        /// <summary>
        /// The controls are read before GoBack, and a null IsChecked counts as device. Tile
        /// creation runs after navigating back and relies only on the captured title, the mode and
        /// the shared record model.
        /// </summary>
        private async void CmdPinToLiveTile(object sender, EventArgs e)
        {
            var title = LiveTileTitle.Text;
            var tag = LiveTileModeTag.IsChecked.HasValue && LiveTileModeTag.IsChecked.Value;
            // A tag tile whose icon number has a type name logs {Target: tag, MsgType: name}. An
            // unnamed type logs only Target.
            var logWeb = new Dictionary<string, object>{{"Target", tag ? "tag" : "device"}};
            var msgType = NfcDefinitions.GetNameForMessageType(_liveTileIconNumber);
            if (!string.IsNullOrEmpty(msgType)
                )
            {
                logWeb.Add("MsgType", msgType
                );
            }
            AnalyticsInsights.LogEvent(@"Phone/NfcTools/LiveTile", logWeb);
            NavigationService.GoBack();
            var liveTileCreator = new LiveTileCreator();
            await liveTileCreator.CreateLiveTileFromModel(title, tag);
        }

        #endregion

        #region Handle UI events

        /// <summary>
        /// Tapping the illustration checks the matching option, the same as tapping the control
        /// itself.
        /// </summary>
        private void LiveTileModeTagImage_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            LiveTileModeTag.IsChecked = true;
        }

        private void LiveTileModeDeviceImage_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            LiveTileModeDevice.IsChecked = true;
        }

        #endregion

        #region Handle error

        /// <summary>
        /// Marshals onto the UI dispatcher so it can be called from any thread, disabling the page
        /// before the modal box appears.
        /// </summary>
        private void ShowError(string errorTitle, string errorText)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                DeactivateUi();
                MessageBox.Show(errorText, errorTitle, MessageBoxButton.OK);
            });
        }

        /// <summary>
        /// The cancel button stays enabled so the user can still leave. The tap handlers are
        /// detached so the images can no longer change the mode.
        /// </summary>
        private void DeactivateUi()
        {
            _appBarPinButton.IsEnabled = false;
            LiveTileTitle.IsEnabled = false;
            LiveTileModeDevice.IsEnabled = false;
            LiveTileModeTag.IsEnabled = false;
            LiveTileModeTagImage.Tap -= LiveTileModeTagImage_Tap;
            LiveTileModeDeviceImage.Tap -= LiveTileModeDeviceImage_Tap;
        }

        #endregion

        #region Page orientation handling

        /// <summary>
        /// Forwards the new orientation to PageSettings, as OnNavigatedTo does with the frame's
        /// current orientation.
        /// </summary>
        protected override void OnOrientationChanged(OrientationChangedEventArgs e)
        {
            base.OnOrientationChanged(e);
            PageSettings.SwitchPageOrientation(e.Orientation);
        }

        #endregion
    }
}
