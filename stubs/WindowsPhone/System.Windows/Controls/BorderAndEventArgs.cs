// Stand-in of Silverlight's Border, and the event arguments of size changes and value changes, for the phone apps.
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        private UIElement child;

        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public Thickness Padding { get; set; }

        public UIElement Child
        {
            get { return child; }
            set { if (child != null) Release(child); child = value; if (value != null) Adopt(value); }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren { get { if (child is FrameworkElement fe) yield return fe; } }
    }
}

namespace System.Windows
{
    public struct Size
    {
        /// <summary>
        /// Negative values are kept, unlike Silverlight's Size, which throws ArgumentException for
        /// a negative width or height.
        /// </summary>
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width, Height;
    }

    public class SizeChangedEventArgs : RoutedEventArgs
    {
        public Size NewSize { get; internal set; }
        public Size PreviousSize { get; internal set; }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue) { OldValue = oldValue; NewValue = newValue; }
        public T OldValue { get; private set; }
        public T NewValue { get; private set; }
    }
}
