// Stand-in of Silverlight's image, scroll viewer, radio button, image brush, visual tree helper, clipboard and manipulation events for the phone apps.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using PhoneStandIn;

namespace System.Windows.Controls
{
    public enum SelectionMode { Single = 0, Multiple = 1, Extended = 2 }

    public class Image : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register<Image>("Source", typeof(ImageSource));

        public ImageSource Source { get { return (ImageSource)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }
        public Stretch Stretch { get; set; }
        public double MaxWidth { get; set; }
    }

    /// <summary>Scrolls its content; the offset is only remembered, as there is no screen.</summary>
    public class ScrollViewer : ContentControl
    {
        public double VerticalOffset { get; private set; }

        public void ScrollToVerticalOffset(double offset) { VerticalOffset = offset; }
    }

    /// <summary>Checking one radio button unchecks the others of its group: those of its name on the page, else those under the same parent.</summary>
    public class RadioButton : ToggleButton
    {
        public string GroupName { get; set; }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property != IsCheckedProperty || IsChecked != true || ParentElement == null) return;
            FrameworkElement scope = ParentElement;
            while (!string.IsNullOrEmpty(GroupName) && scope.ParentElement != null) scope = scope.ParentElement;
            foreach (RadioButton other in Group(scope, !string.IsNullOrEmpty(GroupName)).ToList())
                if (other != this && other.GroupName == GroupName) other.IsChecked = false;
        }

        private static System.Collections.Generic.IEnumerable<RadioButton> Group(FrameworkElement scope, bool deep)
        {
            foreach (FrameworkElement child in scope.LogicalChildren)
            {
                if (child is RadioButton r) yield return r;
                else if (deep) foreach (RadioButton inner in Group(child, true)) yield return inner;
            }
        }
    }
}

namespace System.Windows.Media
{
    public enum Stretch { None = 0, Fill = 1, Uniform = 2, UniformToFill = 3 }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
        public Stretch Stretch { get; set; }
        public double Opacity { get; set; } = 1.0;
    }

    /// <summary>A list box's first visual child is its template's root, holding the ScrollViewer named "ScrollViewer"; other elements' children are their own.</summary>
    public static class VisualTreeHelper
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<System.Windows.Controls.ListBox, FrameworkElement> templateRoots =
            new System.Runtime.CompilerServices.ConditionalWeakTable<System.Windows.Controls.ListBox, FrameworkElement>();

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            if (reference is System.Windows.Controls.ListBox listBox && childIndex == 0)
                return templateRoots.GetValue(listBox, l => new System.Windows.Controls.Grid { Children = { new System.Windows.Controls.ScrollViewer { Name = "ScrollViewer" } } });
            return ((FrameworkElement)reference).LogicalChildren.ElementAt(childIndex);
        }

        public static int GetChildrenCount(DependencyObject reference)
        {
            return (reference as FrameworkElement)?.LogicalChildren.Count() ?? 0;
        }
    }
}

namespace System.Windows
{
    /// <summary>What the app copies is printed as a `clipboard` line.</summary>
    public static class Clipboard
    {
        public static void SetText(string text)
        {
            Handset.Print("clipboard", text);
        }
    }
}

namespace System.Windows.Input
{
    public class ManipulationStartedEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
        public void Complete() { }
    }
}

namespace System.ComponentModel
{
    public static class DesignerProperties
    {
        public static bool IsInDesignTool { get { return false; } }
    }
}
