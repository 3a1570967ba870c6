/*
 * Lets the user give the current record model a title and save it as a timestamped file in the
 * SaveTag directory. When the page loads with an empty title box, it fills in a default title from
 * the first line of LiveTileCreator.MessageSummary, or from the model's title, and shows the
 * model's icon. The title and icon number are kept in the page's State dictionary when navigating
 * away and restored in OnNavigatedTo. Because UpdateUiFromRecordModel only fills an empty title,
 * restored text is not overwritten. Saving writes the model through NfcDataFileHandler, logs an
 * analytics event, confirms with a message box and goes back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using NfcInteractor.Analytics;
using NfcInteractor.Nfc;
using NfcInteractor.Resources;
using NfcInteractor.Tools;
using NfcInteractor.Composer;

namespace NfcInteractor.FileHandling
{
    public partial class SaveTagPage
    {
        private ApplicationBar _applicationBar;
        private ApplicationBarIconButton _appBarSaveButton;
        private ApplicationBarIconButton _appBarCancelButton;
        /// <summary>
        /// Feeds the preview image, the State entry and the analytics message type; the saved file
        /// takes its icon number from the model instead.
        /// </summary>
        private int _liveTileIconNumber;

        /// <summary>
        /// The State keys below are removed once restored, so each saved value is applied on one
        /// visit only.
        /// </summary>
        private const string StateLiveTileTitleKey = "LiveTileTitle";
        private const string StateLiveTileIconNumberKey = "LiveTileIconNumber";

        public SaveTagPage()
        {
            InitializeComponent();
            SystemTrayHandler.SetBusy(false, this);
            BuildApplicationBar();
            // Defaults are filled in Loaded, after OnNavigatedTo has had the chance to restore the
            // user's earlier values.
            Loaded += PageLoaded;
        }

        private async void PageLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await UpdateUiFromRecordModel();
            }
            catch (Exception ex)
            {
                // Any exception while preparing defaults disables saving and shows the error in a
                // dialog.
                ShowError(AppResources.ErrorMessageError, string.Format(AppResources.ErrorSaveTagCreate, ex.Message));
            }
        }

        private async Task UpdateUiFromRecordModel()
        {
            // Only an empty title box triggers the defaults, so restored or typed text is kept.
            if (string.IsNullOrEmpty(SaveTagTitle.Text))
            {
                // The model's title and icon are refreshed first, so both the fallback title and
                // the icon number match the current records.
                NfcAppLogic.NfcRecordModel.UpdateTitleAndIconNumber();
                List<string> availableSummaryLines = await LiveTileCreator.MessageSummary();
                // The first summary line is preferred; the model's title is used when the summary
                // is null or has no lines.
                SaveTagTitle.Text = availableSummaryLines != null && availableSummaryLines.Count > 0 ? availableSummaryLines[0] : NfcAppLogic.NfcRecordModel.NdefMessageTitle;
                _liveTileIconNumber = NfcAppLogic.NfcRecordModel.NdefMessageIconNum;
                SaveTagImage.Source = new BitmapImage(Composer.NfcRecordModel.GetNdefMessageIconUri(NfcAppLogic.NfcRecordModel.NdefMessageIconNum, true, true));
            }
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            // State is written on every navigation away except Back and Forward, which leaves New,
            // Refresh and Reset.
            if (e.NavigationMode != System.Windows.Navigation.NavigationMode.Back && e.NavigationMode != System.Windows.Navigation.NavigationMode.Forward)
            {
                State[StateLiveTileTitleKey] = (SaveTagTitle.Text);
                State[StateLiveTileIconNumberKey] = (_liveTileIconNumber);
            }
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // Each key is removed after it is read, so a later visit does not reuse stale values.
            if (State.ContainsKey(StateLiveTileTitleKey))
            {
                SaveTagTitle.Text = (string)State[StateLiveTileTitleKey];
                State.Remove(StateLiveTileTitleKey);
            }
            if (State.ContainsKey(StateLiveTileIconNumberKey))
            {
                _liveTileIconNumber = (int)State[StateLiveTileIconNumberKey];
                SaveTagImage.Source = new BitmapImage(Composer.NfcRecordModel.GetNdefMessageIconUri(_liveTileIconNumber, true, true));
                State.Remove(StateLiveTileIconNumberKey);
            }

            PageSettings.SwitchPageOrientation(((PhoneApplicationFrame)Application.Current.RootVisual).Orientation);
            PageSettings.ApplyBackgroundImage(Orientation);
            AnalyticsInsights.LogPageView("Phone/Page/SaveFile");
        }

        private void BuildApplicationBar()
        {
            _applicationBar = new ApplicationBar { Mode = ApplicationBarMode.Default };
            PageSettings.ApplyCustomStyleToAppBar(_applicationBar);

            _appBarSaveButton = new ApplicationBarIconButton(new Uri("/Assets/Icons/save.png", UriKind.Relative))
            {
                Text = AppResources.AppBarSaveText
            };
            _applicationBar.Buttons.Add(_appBarSaveButton);
            _appBarSaveButton.Click += CmdSave;

            _appBarCancelButton = new ApplicationBarIconButton(new Uri("/Assets/Icons/appbar.stop.rest.png", UriKind.Relative))
            {
                Text = AppResources.AppBarCancelText
            };
            _appBarCancelButton.Click += CmdCancel;
            _applicationBar.Buttons.Add(_appBarCancelButton);

            ApplicationBar = _applicationBar;
        }

        private void CmdSave(object sender, EventArgs e)
        {
            // The edited title goes into the shared model before storing, because
            // StoreRecordModelToFile writes the header from the model.
            NfcAppLogic.NfcRecordModel.NdefMessageTitle = SaveTagTitle.Text;
            // The file name is the SaveTag template filled with the current local time, for
            // example a name of the form SavedTagTile- followed by 16 digits and .txt.
            NfcDataFileHandler.StoreRecordModelToFile(String.Format(NfcDataFileHandler.SaveTagDataFileTemplate, DateTime.Now), NfcDataFileHandler.NdefStorageType.SaveTag);

            var parameter = new Dictionary<string, object>();
            // The MsgType parameter is added only when the icon number maps to a non-empty message
            // type name.
            string messageTypeName = NfcDefinitions.GetNameForMessageType(_liveTileIconNumber);
            if (!string.IsNullOrEmpty(messageTypeName))
            {
                parameter.Add("MsgType", messageTypeName);
            }
            AnalyticsInsights.LogEvent("Phone/NfcTools/SaveFile", parameter);

            // The message box blocks until it is dismissed, and only then does the page navigate
            // back.
            MessageBox.Show(AppResources.SaveTagSuccess, AppResources.SaveTagSuccessTitle, MessageBoxButton.OK);

            NavigationService.GoBack();
        }

        private void CmdCancel(object sender, EventArgs e)
        {
            NavigationService.GoBack();
        }

        /// <summary>
        /// Disables the save button and title input before showing the dialog, so the save command
        /// cannot run after a failed initialization.
        /// </summary>
        private void ShowError(string errorTitle, string errorText)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                DeactivateUi();
                MessageBox.Show(errorText, errorTitle, MessageBoxButton.OK);
            });
        }

        private void DeactivateUi()
        {
            // The cancel button stays enabled, so the user can still leave the page.
            _appBarSaveButton.IsEnabled = false;
            SaveTagTitle.IsEnabled = false;
        }

        protected override void OnOrientationChanged(OrientationChangedEventArgs e)
        {
            base.OnOrientationChanged(e);
            PageSettings.SwitchPageOrientation(e.Orientation);
        }
    }
}
