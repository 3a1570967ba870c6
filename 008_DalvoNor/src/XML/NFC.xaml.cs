/*
 * Shows the page laid out in its XAML; the constructor only loads it.
 */
using Microsoft.Phone.Controls;

namespace DalvoNor.XML
{
    public partial class NFC : PhoneApplicationPage
    {
        public NFC()
        {
            InitializeComponent();
        }
    }
}
