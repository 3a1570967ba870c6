// Stand-in of the user's scroll of a list: a long list brings its end into view (its items there are realized); other lists show every item already.
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace PhoneStandIn
{
    public static partial class Driver
    {
        public static void Scroll(ItemsControl list)
        {
            if (list is LongListSelector longList) longList.ScrollToEnd();
        }
    }
}
