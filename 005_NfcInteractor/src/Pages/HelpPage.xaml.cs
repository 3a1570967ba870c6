/*
 * Shows help for one kind of record, named by the number in the MessageType query value, and logs
 * the page view.
 */
using System;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using NfcInteractor.Analytics;
using NfcInteractor.Nfc;
using NfcInteractor.Resources;

namespace NfcInteractor.Pages
{
    /// <summary>
    /// Help for one kind of record, named by the MessageType query value.
    /// </summary>
    public partial class HelpPage : PhoneApplicationPage
    {
        public HelpPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            string messageType;
            int messageTypeNumber;
            // When the value is missing or not an integer, the title and help text keep their XAML
            // values, but the page view is still logged below.
            if (NavigationContext.QueryString.TryGetValue("MessageType", out messageType) && Int32.TryParse(messageType, out messageTypeNumber))
            {
                // The same name fills both the page title and the {0} slot of the help text
                // resource.
                var messageTypeName = NfcDefinitions.GetNameForMessageType(messageTypeNumber);
                PageTitle.Text = messageTypeName;
                HelpText.Text = string.Format(AppResources.HelpMessageTypeText, messageTypeName);
            }

            AnalyticsInsights.LogPageView("Phone/Page/Help");
        }
    }
}
