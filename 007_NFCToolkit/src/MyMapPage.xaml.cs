using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace NFCToolkit
{
    /// <summary>
    /// The map of the "Location-Bluetooth" profile: the current location the app holds.
    /// </summary>
    public partial class MyMapPage : PhoneApplicationPage
    {
        public MyMapPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            PositionTextBlock.Text = App.Geocoordstring;
        }
    }
}
