// Stand-in of the Windows Phone Toolkit's ListPicker (Microsoft.Phone.Controls): a selector that, like the phone's, always has an item chosen once it has items, the first when its items change under the chosen one.
using System.Windows.Controls.Primitives;

namespace Microsoft.Phone.Controls
{
    public class ListPicker : Selector
    {
        public object Header { get; set; }

        internal override void OnItemsChanged()
        {
            if (syncing || Items.Count == 0 || (SelectedItem != null && Items.Contains(SelectedItem)))
            {
                base.OnItemsChanged();
                return;
            }
            Regenerate();
            SelectedItem = Items[0];
        }
    }
}
