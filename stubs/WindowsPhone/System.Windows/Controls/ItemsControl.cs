// Stand-in of Silverlight's ItemsControl, ListBox and selection: one container per item built from the item template.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace System.Windows.Controls
{
    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register<ItemsControl>("ItemsSource", typeof(IEnumerable));
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register<ItemsControl>("ItemTemplate", typeof(DataTemplate));
        private readonly List<FrameworkElement> containers = new List<FrameworkElement>();
        private INotifyCollectionChanged tracked;
        internal bool syncing;

        public ItemsControl()
        {
            Items = new ObservableCollection<object>();
            // The change has already been made to Items when this throws, unlike Silverlight,
            // which refuses the add or remove before changing the collection.
            Items.CollectionChanged += (s, e) => { if (!syncing && ItemsSource != null) throw new InvalidOperationException("Items is read-only while ItemsSource is set"); OnItemsChanged(); };
        }

        public ObservableCollection<object> Items { get; private set; }
        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public DataTemplate ItemTemplate { get { return (DataTemplate)GetValue(ItemTemplateProperty); } set { SetValue(ItemTemplateProperty, value); } }
        public string DisplayMemberPath { get; set; }

        /// <summary>The containers built for the items, in item order.</summary>
        internal IList<FrameworkElement> Containers { get { return containers; } }

        internal override IEnumerable<FrameworkElement> LogicalChildren { get { return containers.ToList(); } }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ItemsSourceProperty)
            {
                if (tracked != null) tracked.CollectionChanged -= SourceChanged;
                tracked = ItemsSource as INotifyCollectionChanged;
                if (tracked != null) tracked.CollectionChanged += SourceChanged;
                SyncItems();
            }
            else if (e.Property == ItemTemplateProperty) Regenerate();
        }

        private bool syncQueued;

        /// <summary>Like the phone's layout pass, the items are built after the source's change event has ended.</summary>
        private void SourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (syncQueued) return;
            syncQueued = true;
            // Items and the selection stay as they were until the queued sync runs, whereas in
            // Silverlight Items follows the source at once and only the building of containers
            // waits.
            System.Windows.Threading.Dispatcher.Enqueue(() => { syncQueued = false; SyncItems(); });
        }

        private void SyncItems()
        {
            syncing = true;
            try
            {
                Items.Clear();
                if (ItemsSource != null) foreach (object o in ItemsOf(ItemsSource)) Items.Add(o);
            }
            finally { syncing = false; }
            OnItemsChanged();
        }

        internal virtual void OnItemsChanged()
        {
            if (!syncing) Regenerate();
        }

        /// <summary>The items shown for the source (a grouped list shows each group's header and members).</summary>
        internal virtual IEnumerable ItemsOf(IEnumerable source) { return source; }
        internal virtual DataTemplate TemplateFor(object item) { return ItemTemplate; }

        protected virtual bool IsItemItsOwnContainerOverride(object item) { return item is FrameworkElement; }
        protected virtual DependencyObject GetContainerForItemOverride() { return new ContentPresenter(); }

        internal void Regenerate()
        {
            foreach (FrameworkElement c in containers) Release(c);
            containers.Clear();
            foreach (object item in Items)
            {
                FrameworkElement c;
                if (IsItemItsOwnContainerOverride(item)) c = (FrameworkElement)item;
                else
                {
                    ContentControl cc = (ContentControl)GetContainerForItemOverride();
                    cc.DataContext = item;
                    cc.ContentTemplate = TemplateFor(item);
                    cc.Content = item is UIElement || ItemTemplate != null || DisplayMemberPath == null ? item : ReadMember(item, DisplayMemberPath);
                    c = cc;
                }
                containers.Add(c);
                Adopt(c);
            }
        }

        private static object ReadMember(object item, string path)
        {
            return System.Windows.Data.BindingExpression.TryRead(item, path, out object v) ? v : item;
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems) { RemovedItems = removedItems; AddedItems = addedItems; }
        public IList AddedItems { get; private set; }
        public IList RemovedItems { get; private set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ListBoxItem : ContentControl
    {
        /// <summary>
        /// A plain property, set by the selector, so setting it does not change the list box's
        /// selection, unlike Silverlight, where selecting an item this way selects it in its
        /// ListBox.
        /// </summary>
        public bool IsSelected { get; set; }
    }

    public class ListBox : Selector
    {
        protected override bool IsItemItsOwnContainerOverride(object item) { return item is ListBoxItem; }
        protected override DependencyObject GetContainerForItemOverride() { return new ListBoxItem(); }
        /// <summary>
        /// Does nothing here, whereas Silverlight's ListBox scrolls so that the item is shown.
        /// </summary>
        public void ScrollIntoView(object item) { }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register<Selector>("SelectedIndex", typeof(int), -1);
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register<Selector>("SelectedItem", typeof(object));
        internal bool updating;

        public int SelectedIndex { get { return Get<int>(SelectedIndexProperty); } set { SetValue(SelectedIndexProperty, value); } }
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public string SelectedValuePath { get; set; }

        /// <summary>The selected item, or its member at SelectedValuePath; setting null clears the selection.</summary>
        public object SelectedValue
        {
            get { return SelectedItem == null || string.IsNullOrEmpty(SelectedValuePath) ? SelectedItem : System.Windows.Data.BindingExpression.TryRead(SelectedItem, SelectedValuePath, out object v) ? v : null; }
            set { SelectedItem = value == null ? null : Items.FirstOrDefault(i => Equals(i, value) || (!string.IsNullOrEmpty(SelectedValuePath) && System.Windows.Data.BindingExpression.TryRead(i, SelectedValuePath, out object v) && Equals(v, value))); }
        }

        public event SelectionChangedEventHandler SelectionChanged;

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (updating) return;
            if (e.Property == SelectedIndexProperty)
            {
                int i = (int)e.NewValue;
                Select(e.Property, i >= 0 && i < Items.Count ? Items[i] : null, i >= 0 && i < Items.Count ? i : -1, e.OldValue is int oi && oi >= 0 && oi < Items.Count ? Items[oi] : null);
            }
            else if (e.Property == SelectedItemProperty)
                Select(e.Property, e.NewValue, Items.IndexOf(e.NewValue), e.OldValue);
        }

        private void Select(DependencyProperty changed, object item, int index, object old)
        {
            updating = true;
            try
            {
                SetValue(SelectedIndexProperty, index);
                SetValue(SelectedItemProperty, index < 0 ? null : item);
            }
            finally { updating = false; }
            for (int i = 0; i < Containers.Count; i++)
                if (Containers[i] is ListBoxItem lbi) lbi.IsSelected = i == index;
            if (!Equals(old, index < 0 ? null : item))
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(RemovedItems(old), AddedItems(item, index)));
        }

        internal virtual IList AddedItems(object item, int index) { return index < 0 ? new object[0] : new[] { item }; }
        internal virtual IList RemovedItems(object old) { return old == null ? new object[0] : new[] { old }; }

        internal override void OnItemsChanged()
        {
            base.OnItemsChanged();
            if (syncing) return;
            object selected = SelectedItem;
            if (selected != null && !Items.Contains(selected)) SelectedIndex = -1;
            else if (selected != null && Items.IndexOf(selected) != SelectedIndex) { updating = true; SelectedIndex = Items.IndexOf(selected); updating = false; }
        }
    }
}
