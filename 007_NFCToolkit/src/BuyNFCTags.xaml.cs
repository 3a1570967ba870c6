/*
 * Code-behind for a page that points the user to online tag stores. Each time the page is
 * navigated to, it paints a faded background image. Each button then does one of two things: it
 * opens a store or delivery-info page in the phone's browser through WebBrowserTask, or it hands
 * the store link to another app through a custom URI scheme with Launcher.
 */
using System;
using System.Windows;
using Windows.System;
using Microsoft.Phone.Tasks;

namespace NFCToolkit
{
    public partial class BuyNFCTags
    {
        public BuyNFCTags()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // This runs on every navigation, so the background follows App.BackgroundImageString
            // as it stands when the page is shown, not only at construction.
            SetBackGroundImage();
        }

        public void SetBackGroundImage()
        {
            // The image path is used as a relative URI, and opacity 0.3 draws it faintly behind
            // the page content.
            var loBrush = new System.Windows.Media.ImageBrush
            {
                ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(App.BackgroundImageString, UriKind.Relative)),
                Opacity = 0.3
            };
            LayoutRoot.Background = loBrush;
        }

        private void gotoRapidNFCStore_Click(object sender, RoutedEventArgs e)
        {
            var webBrowserTask = new WebBrowserTask();
            webBrowserTask.Uri = new Uri("http://rapidnfc.com/r/1374", UriKind.Absolute);
            webBrowserTask.Show();
        }

        private async void saveRapidNFCStoreLinkForLater_Click(object sender, RoutedEventArgs e)
        {
            // Builds a custom-scheme URI that carries the store link in its Url parameter, and
            // lets the system open whichever app handles that scheme.
            var savedAnyway = await Launcher.LaunchUriAsync(new Uri("pocket:Add?Url=http://rapidnfc.com/r/1374&source=FromWeb"));
        }

        private void deliverInfoRapidNFCStore_Click(object sender, RoutedEventArgs e)
        {
            var webBrowserTask = new WebBrowserTask();
            webBrowserTask.Uri = new Uri("http://rapidnfc.com/delivery_info", UriKind.Absolute);
            webBrowserTask.Show();
        }

        private void gotoTagAgeStore_Click(object sender, RoutedEventArgs e)
        {
            var webBrowserTask = new WebBrowserTask();
            webBrowserTask.Uri = new Uri("http://www.tagage.net/products-and-services/blank-tags-and-inlays/formatted-inlays-and-tags.html", UriKind.Absolute);
            webBrowserTask.Show();
        }

        private async void saveTagAgeStoreLinkForLater_Click(object sender, RoutedEventArgs e)
        {
            var savedAnyway = await Launcher.LaunchUriAsync(new Uri("pocket:Add?Url=http://www.tagage.net/products-and-services/blank-tags-and-inlays/formatted-inlays-and-tags.html&source=FromWeb"));
        }

        private void deliverInfoTagAgeStore_Click(object sender, RoutedEventArgs e)
        {
            var webBrowserTask = new WebBrowserTask();
            webBrowserTask.Uri = new Uri("http://www.tagage.net/delivery-details", UriKind.Absolute);
            webBrowserTask.Show();
        }
    }
}
