/*
 * Binds the settings page to the app's shared settings object. On each visit it enables or
 * disables the check boxes according to trial status and lock-tag support, then applies
 * orientation and background and logs the page view.
 */
using NfcInteractor.Analytics;
using NfcInteractor.FileHandling;
using NfcInteractor.Nfc;
using NfcInteractor.Resources;
using NfcInteractor.Tools;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using System.Windows.Navigation;

namespace NfcInteractor.Pages
{
    public partial class SettingsPage : PhoneApplicationPage
    {
        public SettingsPage()
        {
            InitializeComponent();
            // Bindings declared in the page resolve against the shared NfcAppLogic.AppSettings
            // object.
            DataContext = NfcAppLogic.AppSettings;

            // anyone landing here should be automatically be out of "Busy" (app has restarted)
            SystemTrayHandler.SetBusy(false, this);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            var app = Application.Current as App;
            // Without an App instance the method stops here, so trial state, orientation and
            // analytics are all left unhandled.
            if (app == null)
                return;

            TrialText.Visibility = app.IsTrial ? Visibility.Visible : Visibility.Collapsed;

            // enable/disable some gui things in trial mode
            CheckBoxMultiRecords.IsEnabled = !app.IsTrial;
            CheckBoxLockTagsByDefault.IsEnabled = !app.IsTrial;
            CheckBoxShowHeaderButtons.IsEnabled = !app.IsTrial;
            CheckBoxRememberComposer.IsEnabled = !app.IsTrial;
            CheckBoxEndlessWrite.IsEnabled = !app.IsTrial;
            CheckBoxCopyToClipboard.IsEnabled = !app.IsTrial;
            CheckBoxShowRecordId.IsEnabled = !app.IsTrial;
            CheckBoxHapticFeedback.IsEnabled = !app.IsTrial;

            // location always allowed
            CheckBoxUseLocation.IsEnabled = true;

            // Runs after the trial block so that an unsupported device keeps the lock-by-default
            // box disabled even outside trial mode; placed before it, !app.IsTrial would turn the
            // box back on.
            if (NfcAppLogic.AppSettings.SettingLockTagsSupported == AppSettings.LockTagsSupportedOptions.NoSupport)
            {
                LockTagsByDefaultHelpTextBlock.Text = AppResources.ErrorLockTagsUnsupportedText;
                CheckBoxLockTagsByDefault.IsEnabled = false;
            }

            PageSettings.SwitchPageOrientation(((PhoneApplicationFrame)Application.Current.RootVisual).Orientation);
            PageSettings.ApplyBackgroundImage(this.Orientation);

            AnalyticsInsights.LogPageView("Phone/Page/Settings");
        }

        /// <summary>
        /// Keeps the page layout in step with rotation while the page is open.
        /// </summary>
        protected override void OnOrientationChanged(Microsoft.Phone.Controls.OrientationChangedEventArgs e)
        {
            base.OnOrientationChanged(e);

            // set background image for current orientation
            PageSettings.SwitchPageOrientation(e.Orientation);
        }
    }
}
