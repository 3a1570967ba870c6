using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace NFCToolkit
{
    /// <summary>
    /// The appointment dashboard: launched from a tag, it shows the calendar filter the tag hands
    /// over after "NFCT:AppointmentChecker:".
    /// </summary>
    public partial class CheckAppointments : PhoneApplicationPage
    {
        public CheckAppointments()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            if (App.CalenderCheckIsLaunchedFromTag)
            {
                CalenderFilterTextBlock.Text = "calendar: " + string.Join(", ", ListFromTag.Items(App.CalenderLauncherFromTag, "NFCT:AppointmentChecker"));
            }
        }
    }
}
