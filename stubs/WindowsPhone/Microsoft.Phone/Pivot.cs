// Stand-in of the phone's Pivot control (Microsoft.Phone.Controls): a selector whose items are pivot items with headers.
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Microsoft.Phone.Controls
{
    public class Pivot : Selector
    {
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }
}
