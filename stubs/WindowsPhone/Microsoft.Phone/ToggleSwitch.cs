// Stand-in of the Windows Phone Toolkit's ToggleSwitch (Microsoft.Phone.Controls): an on/off switch with a header; the host's `check` and `tap` switch it.
using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Microsoft.Phone.Controls
{
    public class ToggleSwitch : ToggleButton
    {
        public ToggleSwitch()
        {
            base.Checked += (s, e) => Checked?.Invoke(this, e);
            base.Unchecked += (s, e) => Unchecked?.Invoke(this, e);
        }

        public object Header { get; set; }

        public new event EventHandler<RoutedEventArgs> Checked;
        public new event EventHandler<RoutedEventArgs> Unchecked;
    }
}
