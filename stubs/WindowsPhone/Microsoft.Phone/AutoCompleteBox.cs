// Stand-in of the Windows Phone Toolkit's AutoCompleteBox (Microsoft.Phone.Controls): a text box offering the items that start with its text; typing an item's whole text picks it and closes the drop-down.
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public class AutoCompleteBox : TextBox
    {
        public AutoCompleteBox()
        {
            TextChanged += (s, e) =>
            {
                if (ItemsSource != null && ItemsSource.Cast<object>().Any(i => string.Equals(i?.ToString(), Text)))
                    DropDownClosed?.Invoke(this, new RoutedPropertyChangedEventArgs<bool>(true, false));
            };
        }

        public IEnumerable ItemsSource { get; set; }

        public event RoutedPropertyChangedEventHandler<bool> DropDownClosed;
    }
}
