/*
 * Carries out one action encoded in this page's navigation query string, typically the launch link
 * read from an NFC tag. OnNavigatedTo maps the "actiontype" value to an ActionType, checks for
 * that action's required query keys, fills the matching phone task or launcher call from the other
 * values, and shows it. With no "actiontype" it opens the main page's about section. If a required
 * key is absent it shows a rewrite-the-tag message and stops on this page. Otherwise, including
 * for unknown action types, it continues to TagLaunched.xaml.
 */
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace NFCAppLauncher
{
    public partial class PerformLaunchAction : PhoneApplicationPage
    {
        public PerformLaunchAction()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handle navigation to this page.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Keys and values come from the URI's query part, so the tag's link decides every
            // field used below.
            IDictionary<String, String> qs = this.NavigationContext.QueryString;

            // A URI with no action at all is sent to the main page's about section rather than
            // treated as a bad tag.
            if (!qs.ContainsKey("actiontype"))
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml?jumpto=about",UriKind.Relative));
                return;
            }

            // The case is chosen by the ActionType that ActionItem.GetActionType returns for the
            // raw string; any unrecognised result reaches the default case.
            switch (ActionItem.GetActionType(qs["actiontype"]))
            {
                case ActionType.GetDirections:
                    {
                        MapsDirectionsTask mapsDirectionsTask = new MapsDirectionsTask();

                        if (!qs.ContainsKey("data"))
                        {
                            // Returning here skips the final navigation, so the user stays on this
                            // page with only the message.
                            MessageBox.Show("Please rewrite this tag, it contains an invalid action:" + e.Uri.ToString());
                            return;
                        }

                        // Only a label is given and the coordinate is null, so the destination is
                        // described by the "data" text alone.
                        var labeledLocation = new LabeledMapLocation(qs["data"], null);
                        mapsDirectionsTask.End = labeledLocation;

                        mapsDirectionsTask.Show();

                        break;
                    }
                case ActionType.CallNumber:
                    {
                        if (!qs.ContainsKey("number"))
                        {
                            MessageBox.Show("Please rewrite this tag, it contains an invalid action:" + e.Uri.ToString());
                            return;
                        }

                        string phoneNumber = qs["number"];
                        // The display name is optional and falls back to an empty string; the
                        // number is required.
                        string displayName = (qs.ContainsKey("name") ? qs["name"] : "");

                        PhoneCallTask phoneCallTask = new PhoneCallTask
                        {
                            DisplayName = displayName,
                            PhoneNumber = phoneNumber
                        };

                        phoneCallTask.Show();

                        break;
                    }
                case ActionType.SendSms:
                    { 
                        if (!qs.ContainsKey("number"))
                        {
                            MessageBox.Show("Please rewrite this tag, it contains an invalid action:" + e.Uri.ToString());
                            return;
                        }

                        string phoneNumber = qs["number"];
                        // An absent "message" key gives an empty body, so the SMS compose screen
                        // opens with only the recipient filled in.
                        string messageBody = "";
                        if (qs.ContainsKey("message"))
                        {
                            messageBody = qs["message"];
                        }

                        SmsComposeTask smsComposeTask = new SmsComposeTask
                        {
                            To = phoneNumber,
                            Body = messageBody
                        };

                        smsComposeTask.Show();

                        break;
                    }
                case ActionType.LaunchWebSite:
                    {
                        if (!qs.ContainsKey("UriData"))
                        {
                            MessageBox.Show("Please rewrite this tag, it contains an invalid action:" + e.Uri.ToString());
                            return;
                        }

                        string websiteUri= qs["UriData"];

                        WebBrowserTask webBrowserTask = new WebBrowserTask
                        {
                            Uri = new Uri(websiteUri)
                        };

                        webBrowserTask.Show();

                        break;
                    }
                case ActionType.TaskUri:
                    {
                        if (!qs.ContainsKey("TaskUriData"))
                        {
                            MessageBox.Show("Please rewrite this tag, it contains an invalid action:" + e.Uri.ToString());
                            return;
                        }

                        string taskUrl = qs["TaskUriData"];

                        // The launch is started without awaiting it, so navigation to TagLaunched
                        // proceeds at once and the launch result is not checked.
                        Windows.System.Launcher.LaunchUriAsync(new Uri(taskUrl));

                        break;    
                    }
                case ActionType.TaskBingMaps:
                    {

                        // No query is set on the task, so the search screen opens empty; no
                        // query-string values are read for this action.
                        SearchTask bingSearchTask = new SearchTask();

                        bingSearchTask.Show();

                        break;
                    }
                case ActionType.TaskMarketPlace:
                    {
                        MarketplaceHubTask marketplaceHubTask = new MarketplaceHubTask();
                        // Restricting the hub to applications opens it on the app section rather
                        // than other content types.
                        marketplaceHubTask.ContentType = MarketplaceContentType.Applications;

                        marketplaceHubTask.Show();

                        break;
                    }
                default:
                    {
                        // Unlike the missing-key cases this breaks instead of returning, so after
                        // the message the page still moves on to TagLaunched.
                        MessageBox.Show("Please rewrite this tag, it contains an invalid action:" + e.Uri.ToString());
                        break;
                    }
            }

            // Reached after each task or launcher is shown and after the default case; TagLaunched
            // then removes this page from the back stack.
            NavigationService.Navigate(new Uri("/TagLaunched.xaml?from=LaunchedAction", UriKind.Relative));
        }
    }
}
