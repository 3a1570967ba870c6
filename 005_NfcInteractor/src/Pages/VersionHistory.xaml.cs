/*
 * Builds the version history list once, in the constructor, from numbered resource strings and
 * binds it to the list box; VersionInfo holds the title and change text of each entry. Navigation
 * and rotation only adjust orientation and background.
 */
using NfcInteractor.Nfc;
using NfcInteractor.Resources;
using NfcInteractor.Tools;
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;

namespace NfcInteractor.Pages
{
    public partial class VersionHistory : PhoneApplicationPage
    {
        /// <summary>
        /// Filled newest first, because the loop counts down from the current settings version.
        /// </summary>
        public List<VersionInfo> VersionList { get; set; }

        /// <summary>
        /// Ends the title part of each resource string; neither its exclamation mark nor the line
        /// break ends up in the title or the detail.
        /// </summary>
        private const string NewLineSeparator = "!\r\n";
        private const string AppNameStart = "NFC";

        public VersionHistory()
        {
            InitializeComponent();

            // anyone landing here should be automatically be out of "Busy" (app has restarted)
            SystemTrayHandler.SetBusy(false, this);


            VersionList = new List<VersionInfo>();

            // order declarions in AppResource how they should appear in ListView
            var man = new System.Resources.ResourceManager("NfcInteractor.Resources.AppResources", typeof(AppResources).Assembly);

            // Looks up one resource key per scheme number, built from the VersionUpgradeScheme
            // format, down to 0, and skips a missing key. The title runs from the first NFC, in
            // any case, up to the separator, and the detail is everything after it. For example,
            // v2 NFC X!\r\nfixes gives separator 8 and appNameStart 3, so the title is NFC X and
            // the detail is fixes.
            for (var scheme = AppSettings.CurSettingsVersion; scheme >= 0; scheme--)
            {
                var resString = man.GetString(String.Format(AppResources.VersionUpgradeScheme, scheme));
                if (resString == null)
                    continue;

                // find first new line separator, take first part of string as version header
                var separator = resString.IndexOf(NewLineSeparator, StringComparison.OrdinalIgnoreCase);
                var appNameStart = resString.IndexOf(AppNameStart, StringComparison.OrdinalIgnoreCase);

                var title = resString.Substring(appNameStart, separator - appNameStart);
                var detail = resString.Substring(separator + NewLineSeparator.Length);

                VersionList.Add(new VersionInfo
                {
                    VersionTitle = title,
                    VersionChanges = detail
                });
            }

            // Setting the page as data context lets the list box bind to VersionList.
            VersionHistoryListBox.DataContext = this;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            PageSettings.SwitchPageOrientation(((PhoneApplicationFrame)Application.Current.RootVisual).Orientation);
            PageSettings.ApplyBackgroundImage(this.Orientation);
        }

        protected override void OnOrientationChanged(Microsoft.Phone.Controls.OrientationChangedEventArgs e)
        {
            base.OnOrientationChanged(e);

            // set background image for current orientation
            PageSettings.SwitchPageOrientation(e.Orientation);
        }
    }

    /// <summary>
    /// One list entry, holding the title and change text taken from a single resource string.
    /// </summary>
    public class VersionInfo
    {
        public string VersionTitle { get; set; }
        public string VersionChanges { get; set; }
    }
}
