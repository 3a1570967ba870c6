using Microsoft.Phone.Controls;
using NFCToolkit.Helpers;

namespace NFCToolkit
{
    /// <summary>
    /// The car dashboard: time and date, refreshed every second by the clock.
    /// </summary>
    public partial class CarDashboard : PhoneApplicationPage
    {
        private Clock clock;

        public CarDashboard()
        {
            InitializeComponent();
            clock = new Clock(this);
        }
    }
}
