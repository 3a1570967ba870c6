// Stand-in of the phone's pop-ups over an element (context menus): elements shown beside an element's own children, so the host finds them there.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace PhoneStandIn
{
    public static partial class Driver
    {
        private static readonly ConditionalWeakTable<FrameworkElement, List<FrameworkElement>> popups = new ConditionalWeakTable<FrameworkElement, List<FrameworkElement>>();

        /// <summary>Shows <paramref name="popup"/> over <paramref name="owner"/>, whose DataContext it takes.</summary>
        internal static void AttachPopup(FrameworkElement owner, FrameworkElement popup)
        {
            List<FrameworkElement> list = popups.GetOrCreateValue(owner);
            if (!list.Contains(popup)) list.Add(popup);
            popup.ParentElement = owner;
            popup.RefreshBindings(true);
        }

        private static IEnumerable<FrameworkElement> PopupsOf(FrameworkElement e)
        {
            return popups.TryGetValue(e, out List<FrameworkElement> list) ? list.ToList() : Enumerable.Empty<FrameworkElement>();
        }
    }
}
