// Stand-in of the phone's Pivot control (Microsoft.Phone.Controls): a selector whose items are pivot items with headers.
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Microsoft.Phone.Controls
{
    /// <summary>Shows its first item from the start (no selection change is raised for it) until another is selected.</summary>
    public class Pivot : Selector
    {
        internal override void OnItemsChanged()
        {
            base.OnItemsChanged();
            if (SelectedIndex >= 0 || Items.Count == 0) return;
            updating = true;
            SetValue(SelectedIndexProperty, 0);
            SetValue(SelectedItemProperty, Items[0]);
            updating = false;
        }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }
}
