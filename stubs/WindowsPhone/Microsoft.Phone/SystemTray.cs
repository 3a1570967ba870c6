// Stand-in of the phone's system tray (Microsoft.Phone.Shell): a page's progress indicator, printed as a `progress` line when shown or hidden.
using System.Windows;
using PhoneStandIn;

namespace Microsoft.Phone.Shell
{
    public class ProgressIndicator : DependencyObject
    {
        private bool visible;

        public string Text { get; set; }
        public bool IsIndeterminate { get; set; }
        public double Value { get; set; }

        public bool IsVisible
        {
            get { return visible; }
            set
            {
                // Only a change of IsVisible prints, with the Text it has then. A later change to
                // Text, Value or IsIndeterminate prints nothing here, while the phone's tray
                // updates with it.
                if (value != visible) Handset.Print("progress", (value ? "shown" : "hidden") + (string.IsNullOrEmpty(Text) ? "" : " " + Text));
                visible = value;
            }
        }
    }

    public static class SystemTray
    {
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.RegisterAttached("IsVisible", typeof(bool), typeof(SystemTray), new PropertyMetadata(true));
        public static readonly DependencyProperty ProgressIndicatorProperty = DependencyProperty.RegisterAttached("ProgressIndicator", typeof(ProgressIndicator), typeof(SystemTray), new PropertyMetadata(null));

        public static void SetIsVisible(DependencyObject element, bool value) { element.SetValue(IsVisibleProperty, value); }
        public static bool GetIsVisible(DependencyObject element) { return (bool)element.GetValue(IsVisibleProperty); }
        public static void SetProgressIndicator(DependencyObject element, ProgressIndicator value) { element.SetValue(ProgressIndicatorProperty, value); }
        public static ProgressIndicator GetProgressIndicator(DependencyObject element) { return (ProgressIndicator)element.GetValue(ProgressIndicatorProperty); }
    }
}
