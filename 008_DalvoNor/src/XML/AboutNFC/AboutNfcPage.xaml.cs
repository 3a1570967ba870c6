/*
 * Shows the page laid out in its XAML; the constructor only loads it.
 */
using Microsoft.Phone.Controls;

namespace DalvoNor.XML.AboutNFC
{
    public partial class AboutNfcPage : PhoneApplicationPage
    {
        public AboutNfcPage()
        {
            InitializeComponent();
        }
    }
}
