/*
 * Drives the launcher app through PhoneEngine text commands and checks the lines each command
 * prints. It covers searching the store and writing a picked app to the next tag, and the voice
 * search behind the accessibility option. It also covers running tag links of each action type,
 * and the about and buying pages that read stored settings. LaunchAppRecord builds the expected
 * written record for a given app id.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using PhoneHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NFCAppLauncher.Tests
{
    public class LauncherTests
    {
        /// <summary>
        /// Expected lines append the refused query and the chosen button, e.g.
        /// "actiontype=LaunchSelf -&gt; OK".
        /// </summary>
        private const string Invalid = "messagebox Please rewrite this tag, it contains an invalid action:/PerformLaunchAction.xaml?";

        private static PhoneEngine SearchPage()
        {
            PhoneEngine phone = new PhoneEngine("NFCAppLauncher");
            phone.Run("tap \"search an app\"");
            return phone;
        }

        private static List<string> Run(PhoneEngine phone, params string[] commands)
        {
            // SelectMany keeps command order, so the result is each command's lines one after
            // another.
            return commands.SelectMany(phone.Run).ToList();
        }

        /// <summary>The LaunchApp record a phone writes for a Windows Phone app with no arguments.</summary>
        private static string LaunchAppRecord(string guid)
        {
            // The id is wrapped in braces, and its ASCII bytes are hex-encoded in upper case by
            // Convert.ToHexString. That hex sits between the fixed prefix and a closing "0000", so
            // "{5d…" begins "7B3564…".
            return "tag written D4153977696E646F77732E636F6D3A4C61756E636841707000010C57696E646F777350686F6E650026"
                + Convert.ToHexString(System.Text.Encoding.ASCII.GetBytes("{" + guid + "}")) + "0000";
        }

        [Fact]
        public void SearchListsTheStoresAppsByEnterOrButtonAndSaysWhenNoneIsFound()
        {
            PhoneEngine phone = SearchPage();
            // Both Enter in the search box and the search button start the search; with a hit, the
            // no-results panel stays collapsed.
            Run(phone, "type SearchTerm caf", "key SearchTerm Enter");
            List<string> shown = phone.Run("show");
            Assert.Contains("  SearchAppList[0] \"Café Finder\"", shown);
            Assert.Contains("  NoSearchResultsPanel StackPanel collapsed", shown);
            Run(phone, "type SearchTerm nosuchapp", "tap \"search\"");
            shown = phone.Run("show");
            // With no hit, the list is empty with nothing selected, and the panel's text shows.
            Assert.Contains("  SearchAppList LongListSelector selected=-1 items=0", shown);
            Assert.Contains("  - TextBlock \"No apps found\"", shown);
        }

        [Fact]
        public void PickedAppIsWrittenToTheNextTagAsItsLaunchTag()
        {
            PhoneEngine phone = SearchPage();
            Run(phone, "type SearchTerm maps", "tap \"search\"");
            // Tapping a result goes straight to the tap page; the record is written only when the
            // next tag comes near, and then the written page follows.
            Assert.Contains("page /TapNFC.xaml", phone.Run("tap SearchAppList[1]"));
            List<string> written = phone.Run("tag -");
            Assert.Equal(new[] { LaunchAppRecord("5d2c5b2e-3d43-4a55-9a0d-7a1d7e1b0102"), "page /TagWritten.xaml" }, written);
        }

        [Fact]
        public void VoiceSearchTakesTheFirstHitOnlyWithAccessibilityOn()
        {
            PhoneEngine phone = SearchPage();
            // The accessibility button stays hidden until the option is checked on the previous
            // page and the search page is opened again.
            Assert.Contains("  AccessibilityButton Button collapsed", phone.Run("show"));
            Run(phone, "back", "check AccessibilityCheckBox on", "tap \"search an app\"", "choose weather");
            // The order is: listen, speak the term, fetch the store search, speak the first hit,
            // then open the tap page; the heard term comes from the earlier choose command.
            Assert.Equal(new[]
            {
                "listen heard \"weather\"",
                "speech Searching for weather",
                "web GET http://www.windowsphone.com/en-us/store/search?q=weather -> 200",
                "speech Found Marketplace App Weather Now. Please tap a NFC tag on the back of your phone.",
                "page /TapNFC.xaml"
            }, phone.Run("tap AccessibilityButton"));
            Assert.Equal(LaunchAppRecord("5d2c5b2e-3d43-4a55-9a0d-7a1d7e1b0103"), phone.Run("tag -")[0]);
        }

        [Theory]
        [InlineData("GetDirections&data=Main%20Street%201", "task MapsDirectionsTask End=\"Main Street 1\"")]
        [InlineData("CallNumber&number=%2B4912345&name=Jane", "task PhoneCallTask DisplayName=Jane PhoneNumber=+4912345")]
        [InlineData("SendSms&number=12345&message=On%20my%20way", "task SmsComposeTask To=12345 Body=On my way")]
        [InlineData("LaunchWebSite&UriData=http://example.com/a", "task WebBrowserTask Uri=http://example.com/a")]
        [InlineData("TaskUri&TaskUriData=ms-settings-wifi:", "launch ms-settings-wifi:")]
        [InlineData("TaskBingMaps", "task SearchTask")]
        [InlineData("TaskMarketPlace", "task MarketplaceHubTask ContentType=Applications")]
        [InlineData("LaunchSelf", Invalid + "actiontype=LaunchSelf -> OK")]
        public void TagLinkRunsItsActionThenShowsTagLaunched(string action, string done)
        {
            // Starting with a link runs its action at start-up; after the first line, each case
            // gives one task or launch line and then the launched page. An unknown action such as
            // LaunchSelf gets the refusal box and still reaches that page.
            PhoneEngine phone = new PhoneEngine("NFCAppLauncher", "nfclaunchit:action?actiontype=" + action);
            Assert.Equal(new[] { done, "page /TagLaunched.xaml?from=LaunchedAction" }, phone.Lines.Skip(1));
        }

        [Fact]
        public void TagLinkWithoutItsDataOrActionIsRefused()
        {
            // CallNumber with a name but no number is refused like an unknown action.
            PhoneEngine phone = new PhoneEngine("NFCAppLauncher", "nfclaunchit:action?actiontype=CallNumber&name=Jane");
            Assert.Equal(Invalid + "actiontype=CallNumber&name=Jane -> OK", phone.Lines.Last());
            // A link with no action type goes through the action page to the main page, which
            // jumps to about.
            Assert.Equal(new[] { "page /PerformLaunchAction.xaml?x=1", "page /MainPage.xaml?jumpto=about", "page /About.xaml" },
                phone.Run("open nfclaunchit:action?x=1"));
        }

        [Fact]
        public void TagLaunchedAndTagWrittenOfferReviewAndBuying()
        {
            PhoneEngine phone = new PhoneEngine("NFCAppLauncher", "nfclaunchit:action?actiontype=TaskBingMaps");
            Assert.Equal(new[] { "task MarketplaceReviewTask" }, phone.Run("tap \"review\""));
            Assert.Equal(new[] { "page /BuyingOptions.xaml" }, phone.Run("tap \"buy NFC tags\""));
            Assert.Equal(new[] { "page /TagLaunched.xaml?from=LaunchedAction" }, phone.Run("back"));
        }

        [Fact]
        public void AboutShowsTheLastSyncAndOffersFeedbackBuyingAndReview()
        {
            PhoneEngine phone = new PhoneEngine("NFCAppLauncher");
            // With no LastUpdateCheck setting, the text is empty.
            Assert.Contains("  TextBlockLastUpdated TextBlock \"\"", Run(phone, "tap \"about\"", "show"));
            DateTime synced = new DateTime(2026, 12, 1);
            // The stored date appears only once about is opened again, in short date form with no
            // space before "(UTC time)".
            IsolatedStorageSettings.ApplicationSettings["LastUpdateCheck"] = synced;
            Assert.Contains("  TextBlockLastUpdated TextBlock \"App list last synced on: " + synced.ToShortDateString() + "(UTC time)\"",
                Run(phone, "back", "tap \"about\"", "show"));
            Assert.Equal(new[] { "task EmailComposeTask Subject=NFC Launchit feedback To=feedback@mail.example" }, phone.Run("tap \"email\""));
            Assert.Equal(new[] { "task MarketplaceReviewTask" }, phone.Run("tap \"review\""));
            Assert.Equal(new[] { "page /BuyingOptions.xaml" }, phone.Run("tap \"buy\""));
        }

        [Fact]
        public void BuyingOpensTheServersLinksElseTheBuiltInOnes()
        {
            PhoneEngine phone = new PhoneEngine("NFCAppLauncher");
            Run(phone, "tap \"about\"", "tap \"buy\"");
            Assert.Equal(new[] { "task WebBrowserTask Uri=http://www.amazon.com/s?k=nfc+tags" }, phone.Run("tap \"Amazon\""));
            Assert.Equal(new[] { "task WebBrowserTask Uri=http://www.ebay.com/sch/i.html?_nkw=nfc+tags" }, phone.Run("tap \"eBay\""));
            // ServerEBayLink is read at tap time: set between two taps on the same page, it
            // replaces the built-in link.
            IsolatedStorageSettings.ApplicationSettings["ServerEBayLink"] = "http://tags.example.com/ebay";
            Assert.Equal(new[] { "task WebBrowserTask Uri=http://tags.example.com/ebay" }, phone.Run("tap \"eBay\""));
            IsolatedStorageSettings.ApplicationSettings["ServerBuyLink"] = "http://tags.example.com/prices";
            // With ServerBuyLink set, tapping buy on about opens the buying page and then at once
            // the browser with that link.
            Assert.Equal(new[] { "page /About.xaml", "page /BuyingOptions.xaml", "task WebBrowserTask Uri=http://tags.example.com/prices" }, Run(phone, "back", "tap \"buy\""));
        }
    }
}
