// Stand-in of the LongListSelector's grouped list (Microsoft.Phone.Controls): with grouping on, each group of the source is shown as
// its header (GroupHeaderTemplate) followed by its members (ItemTemplate).
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace Microsoft.Phone.Controls
{
    public partial class LongListSelector
    {
        private readonly HashSet<object> groups = new HashSet<object>(ReferenceEqualityComparer.Instance);

        public bool IsGroupingEnabled { get; set; }
        public DataTemplate GroupHeaderTemplate { get; set; }

        internal override IEnumerable ItemsOf(IEnumerable source)
        {
            groups.Clear();
            if (!IsGroupingEnabled) return source;
            List<object> shown = new List<object>();
            foreach (object group in source)
            {
                groups.Add(group);
                shown.Add(group);
                if (group is IEnumerable members) foreach (object member in members) shown.Add(member);
            }
            return shown;
        }

        internal override DataTemplate TemplateFor(object item)
        {
            return groups.Contains(item) ? GroupHeaderTemplate : ItemTemplate;
        }
    }
}
