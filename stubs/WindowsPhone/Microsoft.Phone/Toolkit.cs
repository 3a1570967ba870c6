// Stand-in of the Windows Phone Toolkit's controls (Microsoft.Phone.Controls): context menu, list picker, date picker.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Microsoft.Phone.Controls
{
    /// <summary>
    /// Opens when its owner is held (unless the hold was handled); while open it sits in its owner
    /// panel, so its items show and can be tapped. A tapped item closes it.
    /// </summary>
    public class ContextMenu : ItemsControl
    {
        private FrameworkElement owner;

        public event RoutedEventHandler Opened;
        public event RoutedEventHandler Closed;

        public bool IsOpen
        {
            get { return Parent != null; }
            set
            {
                if (value == IsOpen) return;
                Panel panel = owner as Panel;
                if (panel == null) return;
                if (value)
                {
                    panel.Children.Add(this);
                    Opened?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
                }
                else
                {
                    panel.Children.Remove(this);
                    Closed?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
                }
            }
        }

        internal void Attach(FrameworkElement element)
        {
            owner = element;
            element.Hold += (s, e) => { if (!e.Handled) IsOpen = true; };
        }
    }

    public class MenuItem : ButtonBase
    {
        public object Header { get; set; }

        internal override void OnClick()
        {
            base.OnClick();
            for (FrameworkElement e = ParentElement; e != null; e = e.ParentElement)
                if (e is ContextMenu menu) { menu.IsOpen = false; break; }
        }
    }

    public static class ContextMenuService
    {
        public static readonly DependencyProperty ContextMenuProperty = DependencyProperty.RegisterAttached("ContextMenu", typeof(ContextMenu), typeof(ContextMenuService), new PropertyMetadata(null));

        public static ContextMenu GetContextMenu(DependencyObject element) { return (ContextMenu)element.GetValue(ContextMenuProperty); }

        public static void SetContextMenu(DependencyObject element, ContextMenu value)
        {
            element.SetValue(ContextMenuProperty, value);
            if (value != null && element is FrameworkElement fe) value.Attach(fe);
        }
    }

    public enum ListPickerMode { Normal = 0, Expanded = 1, Full = 2 }

    /// <summary>A selector showing its choice; with SelectionMode Multiple it keeps SelectedItems.</summary>
    public class ListPicker : Selector
    {
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register<ListPicker>("SelectionMode", typeof(SelectionMode), SelectionMode.Single);
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register<ListPicker>("SelectedItems", typeof(IList));

        public SelectionMode SelectionMode { get { return (SelectionMode)GetValue(SelectionModeProperty); } set { SetValue(SelectionModeProperty, value); } }
        public IList SelectedItems { get { return (IList)GetValue(SelectedItemsProperty); } set { SetValue(SelectedItemsProperty, value); } }
        public object Header { get; set; }
        public DataTemplate FullModeItemTemplate { get; set; }
        public Func<IList, string> SummaryForSelectedItemsDelegate { get; set; }

        /// <summary>Like the toolkit's, it hands on the item chosen before, a null on its first choice.</summary>
        internal override IList RemovedItems(object old) { return new[] { old }; }

        /// <summary>Like the phone's, it always has an item chosen once it has items: the first when its items change under the chosen one.</summary>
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

    public class DatePicker : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register<DatePicker>("Value", typeof(DateTime?));

        public DateTime? Value { get { return (DateTime?)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        public object Header { get; set; }
    }
}
