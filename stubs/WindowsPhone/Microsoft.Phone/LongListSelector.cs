// Stand-in of the phone's LongListSelector (Microsoft.Phone.Controls): a list over an IList source whose SelectionChanged always carries the new item, null when the selection is cleared.
using System.Collections;
using System.Windows.Controls.Primitives;

namespace Microsoft.Phone.Controls
{
    public partial class LongListSelector : Selector
    {
        public new IList ItemsSource { get { return (IList)base.ItemsSource; } set { base.ItemsSource = value; } }

        internal override IList AddedItems(object item, int index) { return new[] { index < 0 ? null : item }; }
    }
}
