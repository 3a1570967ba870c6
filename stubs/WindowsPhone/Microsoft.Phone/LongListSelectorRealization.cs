// Stand-in of the LongListSelector's item realization (Microsoft.Phone.Controls): the event that tells a list item was made for an item.
// The phone's screen shows eight rows of the list: after each layout (on the dispatcher) the items in view that were not realized yet are
// realized; the list starts at its top, and the user's scroll (Driver.Scroll) brings its end into view.
using System;
using System.Collections.Generic;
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
        private const int ScreenRows = 8;
        private readonly HashSet<object> realized = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private int top;
        private bool layoutQueued;

        public event EventHandler<ItemRealizationEventArgs> ItemRealized;

        internal override void OnItemsChanged()
        {
            base.OnItemsChanged();
            if (syncing) return;
            realized.IntersectWith(Items);
            top = Math.Min(top, Math.Max(0, Items.Count - ScreenRows));
            if (layoutQueued) return;
            layoutQueued = true;
            Dispatcher.BeginInvoke(Realize);
        }

        /// <summary>The user scrolls to the end of the list.</summary>
        internal void ScrollToEnd()
        {
            top = Math.Max(0, Items.Count - ScreenRows);
            Realize();
        }

        private void Realize()
        {
            layoutQueued = false;
            List<(object Item, ContentPresenter Container)> inView = new List<(object, ContentPresenter)>();
            for (int i = top; i < Math.Min(Items.Count, top + ScreenRows) && i < Containers.Count; i++)
                if (realized.Add(Items[i])) inView.Add((Items[i], Containers[i] as ContentPresenter));
            foreach (var shown in inView)
                ItemRealized?.Invoke(this, new ItemRealizationEventArgs(shown.Container, groups.Contains(shown.Item) ? LongListSelectorItemKind.GroupHeader : LongListSelectorItemKind.Item));
        }
    }
}
