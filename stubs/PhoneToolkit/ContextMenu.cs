// Stand-in of the toolkit's ContextMenu, MenuItem and ContextMenuService (Microsoft.Phone.Controls): holding an element opens its menu over it; tapping an item clicks it and closes the menu.
using System.Windows;
using System.Windows.Controls;
using PhoneStandIn;

namespace Microsoft.Phone.Controls
{
    public class ContextMenu : ItemsControl
    {
        public ContextMenu() { Visibility = Visibility.Collapsed; }

        public bool IsOpen
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
    }

    public class MenuItem : ButtonBase
    {
        public MenuItem()
        {
            Click += (s, e) => { if (ParentElement is ContextMenu menu) menu.IsOpen = false; };
        }

        public object Header { get; set; }
    }

    public static class ContextMenuService
    {
        public static readonly DependencyProperty ContextMenuProperty = DependencyProperty.RegisterAttached("ContextMenu", typeof(ContextMenu), typeof(ContextMenuService), new PropertyMetadata(null));

        public static ContextMenu GetContextMenu(DependencyObject element) { return (ContextMenu)element.GetValue(ContextMenuProperty); }

        public static void SetContextMenu(DependencyObject element, ContextMenu value)
        {
            element.SetValue(ContextMenuProperty, value);
            if (!(element is FrameworkElement owner) || value == null) return;
            Driver.AttachPopup(owner, value);
            owner.Hold += (s, e) => { value.RefreshBindings(true); value.IsOpen = true; };
        }
    }
}
