/*
 * Builds the about page: two fixed text lists (release notes and privacy statements) are filled
 * and bound once in the constructor. Each time the page is shown, the version label and a faded
 * background image are refreshed. The rest are click handlers that hand work to system tasks:
 * store search, store review, mail compose, the web browser and the URI launcher. The only shared
 * state is read from static App members, namely the version number and the background image path.
 * The mail handler also reuses the label text that OnNavigatedTo writes. Every handler creates a
 * fresh task object per click and keeps no reference afterwards.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Windows.System;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;

namespace NFCToolkit
{
    public partial class aboutPage
    {
        /// <summary>
        /// Release-note entries, filled and bound once in the constructor; observable, so later
        /// additions would appear without rebinding.
        /// </summary>
        public ObservableCollection<ChangelogItem> ChangelogList;

        /// <summary>
        /// Header/body pair consumed by the changelog list box binding; no validation on either
        /// string.
        /// </summary>
        public class ChangelogItem
        {
            public string ChangelogItemHeader { get; set; }

            public string ChangelogItemContent { get; set; }

        }

        /// <summary>
        /// Privacy statement entries, built and bound the same way as the changelog list.
        /// </summary>
        public ObservableCollection<PrivacyItem> PrivacyList;

        /// <summary>
        /// Same two-string shape as ChangelogItem, kept as a separate type for the second list box.
        /// </summary>
        public class PrivacyItem
        {
            public string PrivacyItemHeader { get; set; }

            public string PrivacyItemContent { get; set; }

        }

        public aboutPage()
        {
            // Must run first: ChangeLogListBox, PrivacyItemsListBox and the other named elements
            // are created here.
            InitializeComponent();
            ChangelogList = new ObservableCollection<ChangelogItem>();
            // Entries are added newest first, and the Add order is the display order, eleven in
            // total; bullet lines inside one string are separated by \n.
            ChangelogList.Add(new ChangelogItem { ChangelogItemHeader = "new in version 0.9.9.4", ChangelogItemContent = "- shopping list improved (includes minor bug fixes)\n- to do list improved (includes item editing and minor bug fixes)\n- improved Mix, Play & Share (includes minor bug fixes)\n-improved and renamed appointment checker to appointment dashboard (includes minor bug fixes)\n- improved car dashboard (includes minor bug fixes and ability to select Mix in MixRadio via Mix Play & Share)\n- improved custom profile assistant item handling\n- added more apps to launch in profile\n- minor UI improvements\n- stability improvements and minor bug fixes" });
            ChangelogList.Add(new ChangelogItem { ChangelogItemHeader = "new in version 0.9.9.3", ChangelogItemContent = "fixed link error with Mix, Play & Share with all sharing options and for pinned mixes" });
            ChangelogList.Add(new ChangelogItem { ChangelogItemHeader = "new in version 0.9.9.2", ChangelogItemContent = "fixed error when opening the app and NFC is off \n- improved shopping list (includes editing of items) \n- fixed link error with Mix, Play & Share when sharing or saving a mix via NFC\n- improved UserVoice integration" });
            ChangelogList.Add(new ChangelogItem { ChangelogItemHeader = "new in version 0.9.9.1", ChangelogItemContent = "- minor bug fixes" });
            ChangelogList.Add(new ChangelogItem { ChangelogItemHeader = "new in version 0.9.9.0", ChangelogItemContent = "- integrated UserVoice for feedback, tickets and FAQ directly into the app\n- minor bug fixes" });
            ChangelogList.Add(new ChangelogItem { ChangelogItemHeader = "new in version 0.9.8.1", ChangelogItemContent = "-added placeholder for albums with no images in album chooser\n- fixed error that occurs sometimes when the active playing song changes in car dashboard\n- Mix Play & Share is now respecting only countries where Mixradio is available\n- Nokia Music is now only available in car dashboard in countries where Mixradio is available\n- added more system apps to write tag page\n- added possibility to write tags for other developers\n- added uservoice.com for support/feedback (via mobile web page)" });
            ChangelogList.Add(new ChangelogItem { ChangelogItemHeader = "new in version 0.9.8", ChangelogItemContent = "- added the possibility to let other devs add their app to list of launchable apps\n- added buy tags - referrers to NFC tag sellers\n- minor bug fixes" });
            ChangelogList.Add(new ChangelogItem { ChangelogItemHeader = "new in version 0.9.7", ChangelogItemContent = "- added battery saver to custom profile\n- added rotation lock to custom profile\n- added launch extra to custom profile\n- added launch app to custom profile\n- fixed error in Album list for albums with no image" });
            ChangelogList.Add(new ChangelogItem { ChangelogItemHeader = "new in version 0.9.6", ChangelogItemContent = "- corrected custom profile bug where the 4th and the 5th item were the same\n- added Mix Play & Share as new extra\n- added a simple car dashboard as new extra\n-'about NFC' page updated\n- privacy policy updated\n- minor bug fixes" });
            ChangelogList.Add(new ChangelogItem { ChangelogItemHeader = "new in version 0.9.5", ChangelogItemContent = "- added basic tag analyse as extra\n- added shopping list as extra\n- added to do list as extra\n- added appointment checker as extra\n- added pin to start for profiles\n- added pin to start for extras\n- minor bug fixes" });
            ChangelogList.Add(new ChangelogItem { ChangelogItemHeader = "inital version", ChangelogItemContent = " - read and write NDEF formatted NFC tags\n- search for Windows Phone Apps in Store for writing and reading tags\n- profiles for settings"});
            // Assigned after the list is complete, so the box gets every entry at once.
            ChangeLogListBox.ItemsSource = ChangelogList;

            PrivacyList = new ObservableCollection<PrivacyItem>();
            // Two entries; paragraphs are split with \n\n inside a single content string.
            PrivacyList.Add(new PrivacyItem { PrivacyItemHeader = "general privacy", PrivacyItemContent = "By installing and using our app, you agree with following privacy statement: \n\nThe app is provided as is. We do not upload any data from your phone. All features are meant to be used locally.\n\nEvery user of this app is responsible for how data stored on a NFC tag is used. We are not able to control where your tags are and who is reading the data stored on your tag(s).\n\nIf you do not agree with any of the points above, please uninstall this app immediately.\n\nThis privacy statement is subject to be changed with any further update. We will add an information to the change log, if the privacy statement has been changed." });
            PrivacyList.Add(new PrivacyItem { PrivacyItemHeader = "location services", PrivacyItemContent = "This application uses location data to find an address you are specifing for passing to any navigation app. Data is used only locally on your phone. \n\nThe app is under constant development, and this policy item is subject to be changed if needed to provide new functions." });
            PrivacyItemsListBox.ItemsSource = PrivacyList;

        }

        /// <summary>
        /// Runs on every navigation to this page, including coming back from a task launched by one
        /// of the handlers below, so the label and background are reapplied each time and pick up
        /// any change to the App static values.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // For example, if App.VersionNumber formats as 1.2, the label reads "NFC Toolkit
            // Version: 1.2".
            VersionTB.Text = string.Format("NFC Toolkit Version: {0}", App.VersionNumber);

            SetBackGroundImage();
        }

        private void otherAppsBT_Click(object sender, RoutedEventArgs e)
        {
            // Limits the store search to applications and uses a fixed search term, so the result
            // list depends only on what the store returns for that term.
            var marketplaceSearchTask = new MarketplaceSearchTask();

            marketplaceSearchTask.ContentType = MarketplaceContentType.Applications;
            marketplaceSearchTask.SearchTerms = "ElvaRex";

            marketplaceSearchTask.Show();
        }

        private void rateThisAppBT_Click(object sender, RoutedEventArgs e)
        {
            // With no properties set, the review task opens the store review page of the running
            // app.
            var marketplaceReviewTask = new MarketplaceReviewTask();

            marketplaceReviewTask.Show();
        }

        private void EMailBT_Click(object sender, RoutedEventArgs e)
        {
            var emailComposeTask = new EmailComposeTask();

            emailComposeTask.To = "tickets@elvarex.uservoice.com";
            // Appends the whole label text, prefix included, so the subject carries the version as
            // last written by OnNavigatedTo.
            emailComposeTask.Subject = "Support request: NFC Toolkit for Windows Phone " + VersionTB.Text;

            emailComposeTask.Show();
        }

        /// <summary>
        /// async void because it is an event handler; it uses the Windows.System launcher rather
        /// than WebBrowserTask, and the boolean result of LaunchUriAsync is not inspected.
        /// </summary>
        private async void FeedbackBT_Click(object sender, RoutedEventArgs e)
        {
             var uri = new Uri("http://elvarex.uservoice.com");
             await Launcher.LaunchUriAsync(uri);
        }

        private void LikeElvaRexBT_Click(object sender, RoutedEventArgs e)
        {
            // WebBrowserTask opens the system browser at the given Uri; the handlers below repeat
            // this pattern and differ only in their fixed target.
            var webBrowserTask = new WebBrowserTask();

            webBrowserTask.Uri = new Uri("http://touch.facebook.com/elvarex");

            webBrowserTask.Show();
        }

        private void NFCToolkitFollowBT_Click(object sender, RoutedEventArgs e)
        {
            var webBrowserTask = new WebBrowserTask();

            webBrowserTask.Uri = new Uri("https://twitter.com/elvarex");

            webBrowserTask.Show();
        }

        /// <summary>
        /// Public and called from OnNavigatedTo; each call builds a new brush and replaces the
        /// LayoutRoot background instead of altering the old one.
        /// </summary>
        public void SetBackGroundImage()
        {
            ImageBrush myImageBrush = new ImageBrush();

            // The image path is parsed as a relative Uri to a packaged resource; an absolute path
            // string would make the Uri constructor throw a UriFormatException.
            myImageBrush.ImageSource = new BitmapImage(new Uri(App.BackgroundImageString, UriKind.Relative));
            // At 0.3 opacity the image shows at about a third of its strength, which keeps the
            // text on the page readable over it.
            myImageBrush.Opacity = 0.3;

            LayoutRoot.Background = myImageBrush;
        }

        private void NokiaMusicAPILink_Click(object sender, RoutedEventArgs e)
        {
            // Credits link using the same browser hand-off with its own fixed target.
            var webBrowserTask = new WebBrowserTask();

            webBrowserTask.Uri = new Uri("http://developer.nokia.com/Resources/Library/Lumia/#!nokia-music-apis.html");

            webBrowserTask.Show();
        }

        private void NokiaMusicLink_Click(object sender, RoutedEventArgs e)
        {
            // Another fixed-target browser hand-off, shown alongside the previous credit.
            var webBrowserTask = new WebBrowserTask();

            webBrowserTask.Uri = new Uri("http://www.nokia.com/global/apps/app/nokia-music/");

            webBrowserTask.Show();
        }

        private void TelerikLink_Click(object sender, RoutedEventArgs e)
        {
            // Credit link for a control library, opened in the system browser.
            var webBrowserTask = new WebBrowserTask();

            webBrowserTask.Uri = new Uri("http://www.telerik.com/products/windows-phone.aspx");

            webBrowserTask.Show();
        }

        private void NdefLink_Click(object sender, RoutedEventArgs e)
        {
            // Credit link for the NDEF library, opened in the system browser.
            var webBrowserTask = new WebBrowserTask();

            webBrowserTask.Uri = new Uri("https://ndef.codeplex.com/");

            webBrowserTask.Show();
        }

        private void uservoicelink_Click(object sender, RoutedEventArgs e)
        {
            // Opens the feedback forum in the browser; unlike FeedbackBT_Click, it uses
            // WebBrowserTask instead of the URI launcher.
            var webBrowserTask = new WebBrowserTask();

            webBrowserTask.Uri = new Uri("https://elvarex.uservoice.com/forums/236060-feedback-for-our-apps");

            webBrowserTask.Show();
        }
    }
}
