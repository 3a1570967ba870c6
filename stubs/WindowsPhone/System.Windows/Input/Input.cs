// Stand-in of Silverlight's System.Windows.Input (gestures, keys) for the phone apps.
using System;

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
        public Point GetPosition(UIElement relativeTo) { return new Point(); }
    }

    public enum Key { None = 0, Back = 1, Tab = 2, Enter = 3, Shift = 4, Ctrl = 5, Escape = 8, Space = 9, Unknown = 255 }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class KeyEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
        public Key Key { get; internal set; }
        public int PlatformKeyCode { get; internal set; }
    }
}
