/*
 * Shows the page laid out in its XAML; the constructor only loads that layout.
 */
using Microsoft.Phone.Controls;

namespace DalvoNor.XML.NearSpeakPage
{
    public partial class NearSpeakPage : PhoneApplicationPage
    {
        public NearSpeakPage()
        {
            InitializeComponent();
        }
    }
}
