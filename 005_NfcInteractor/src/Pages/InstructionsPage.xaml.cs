using Microsoft.Phone.Controls;
using NfcInteractor.Analytics;

namespace NfcInteractor.Pages
{
    /// <summary>
    /// How to read, compose and write tags.
    /// </summary>
    public partial class InstructionsPage : PhoneApplicationPage
    {
        public InstructionsPage()
        {
            InitializeComponent();
            AnalyticsInsights.LogPageView("Phone/Page/Instructions");
        }
    }
}
