/*
 * Shows the page laid out in its XAML; the constructor only loads that layout.
 */
using Microsoft.Phone.Controls;

namespace DalvoNor.XML.Music.NokiaMusic
{
    public partial class ShareCustomMixPage : PhoneApplicationPage
    {
        public ShareCustomMixPage()
        {
            InitializeComponent();
        }
    }
}
