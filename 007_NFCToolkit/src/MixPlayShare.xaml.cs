using Microsoft.Phone.Controls;

namespace NFCToolkit
{
    /// <summary>
    /// Mix Play &amp; Share, offered where MixRadio is available.
    /// </summary>
    public partial class MixPlayShare : PhoneApplicationPage
    {
        public MixPlayShare()
        {
            InitializeComponent();
        }
    }
}
