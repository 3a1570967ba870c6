// Stand-in of the LongListSelector's item realization (Microsoft.Phone.Controls): the event that tells a list item was made for an item.
using System;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public enum LongListSelectorItemKind { Item = 0, GroupHeader = 1, GroupFooter = 2, ListHeader = 3, ListFooter = 4 }

    public class ItemRealizationEventArgs : EventArgs
    {
        internal ItemRealizationEventArgs(ContentPresenter container, LongListSelectorItemKind kind) { Container = container; ItemKind = kind; }
        public ContentPresenter Container { get; private set; }
        public LongListSelectorItemKind ItemKind { get; private set; }
    }

    public partial class LongListSelector
    {
        public event EventHandler<ItemRealizationEventArgs> ItemRealized;
    }
}
