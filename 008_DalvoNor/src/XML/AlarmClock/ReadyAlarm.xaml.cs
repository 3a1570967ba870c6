/*
 * Shows the page laid out in its XAML; the constructor only loads it.
 */
using Microsoft.Phone.Controls;

namespace DalvoNor.XML.AlarmClock
{
    public partial class ReadyAlarm : PhoneApplicationPage
    {
        public ReadyAlarm()
        {
            InitializeComponent();
        }
    }
}
