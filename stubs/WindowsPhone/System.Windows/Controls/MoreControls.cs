// Stand-in of Silverlight's hyperlink button (System.Windows.Controls) for the phone apps.
using System;

namespace System.Windows.Controls
{
    public class HyperlinkButton : ButtonBase
    {
        public Uri NavigateUri { get; set; }
    }
}
