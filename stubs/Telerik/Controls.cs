// Stand-in of Telerik's RadControls for Windows Phone that the parts' pages hold: toggle switch, data-bound list box (item tap, several selected items), window.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    /// <summary>A switch with a header above it and its state's label as content.</summary>
    public class RadToggleSwitch : ToggleButton
    {
        public object Header { get; set; }
    }

    /// <summary>A list box whose tap on an item selects it (adding it to SelectedItems) and raises ItemTap.</summary>
    public class RadDataBoundListBox : ListBox
    {
        private readonly List<object> selectedItems = new List<object>();

        public RadDataBoundListBox()
        {
            SelectionChanged += (s, e) => { foreach (object o in e.AddedItems) if (!selectedItems.Contains(o)) selectedItems.Add(o); };
            Tap += OnTap;
        }

        public IList SelectedItems { get { return selectedItems; } }

        public event EventHandler<ListBoxItemTapEventArgs> ItemTap;

        private void OnTap(object sender, GestureEventArgs e)
        {
            for (DependencyObject d = e.OriginalSource as DependencyObject; d is FrameworkElement f && f != this; d = f.Parent)
                if (f.Parent == this)
                {
                    SelectedItem = f.DataContext;
                    if (!selectedItems.Contains(f.DataContext)) selectedItems.Add(f.DataContext);
                    ItemTap?.Invoke(this, new ListBoxItemTapEventArgs(f.DataContext));
                    return;
                }
        }
    }

    /// <summary>A window over the page: shown while IsOpen; opening raises WindowOpening, which may cancel it.</summary>
    public class RadWindow : ContentControl
    {
        private bool isOpen;

        public RadWindow() { Visibility = Visibility.Collapsed; }

        public event EventHandler<CancelEventArgs> WindowOpening;

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                if (value && !isOpen)
                {
                    CancelEventArgs e = new CancelEventArgs();
                    WindowOpening?.Invoke(this, e);
                    if (e.Cancel) return;
                }
                isOpen = value;
                Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
