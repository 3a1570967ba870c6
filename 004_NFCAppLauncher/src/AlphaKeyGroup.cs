using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Microsoft.Phone.Globalization;

namespace NFCAppLauncher
{
    /// <summary>
    /// Represents a sorted collection of objects that have a common key. Used
    /// for grouping items when data binding to lists.
    /// </summary>
    /// <typeparam name="T">
    /// The type of objects contained in the AlphaKeyGroup.
    /// </typeparam>
    public class AlphaKeyGroup<T> : List<T>
    {
        /// <summary>
        /// Replaces the "..." group that SortedLocaleGrouping uses for names outside the culture's
        /// alphabet.
        /// </summary>
        const string GlobeGroupKey = "🌐";

        /// <summary>
        /// Gets the key value of this AlphaKeyGroup<T> instance.
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// Initializes a new instance of the AlphaKeyGroup<T> class with a specified key.
        /// </summary>
        /// <param name="key">The key value of this AlphaKeyGroup<T> instance.</param>
        public AlphaKeyGroup(string key)
        {
            Key = key;
        }

        /// <summary>
        /// Create a list of AlphaKeyGroup<T> with keys set by a SortedLocaleGrouping.
        /// </summary>
        /// <param name="slg">The SortedLocaleGrouping used to divide the groups.</param>
        /// <returns>Theitems list of AlphaKeyGroup<T>.</returns>
        static List<AlphaKeyGroup<T>> CreateDefaultGroups(SortedLocaleGrouping slg)
        {
            List<AlphaKeyGroup<T>> groups = new List<AlphaKeyGroup<T>>();

            // One group per display name, in the grouping's order, so a group's position equals
            // the index GetGroupIndex returns.
            foreach (string key in slg.GroupDisplayNames)
            {
                if (key == "...")
                {
                    groups.Add(new AlphaKeyGroup<T>(GlobeGroupKey));
                }
                else
                {
                    groups.Add(new AlphaKeyGroup<T>(key));
                }
            }

            return groups;
        }

        /// <summary>
        /// Create a list of AlphaKeyGroup<T> with keys set by a SortedLocaleGrouping.
        /// </summary>
        /// <param name="items">The items to place in the groups.</param>
        /// <param name="keySelector">The delegate that transforms an item into a string value to base the grouping on.</param>
        /// <param name="sort">A bool indicating whether items are to be sorted in gourps.</param>
        /// <returns>The items list of AlphaKeyGroup<T>.</returns>
        public static List<AlphaKeyGroup<T>> CreateGroups(IEnumerable<T> items, Func<T, string> keySelector, bool sort)
        {
            // Groups and sorts by the current thread culture, so the same list can group
            // differently on phones with other regional settings.
            return CreateGroups(items, Thread.CurrentThread.CurrentCulture, keySelector, sort);
        }

        /// <summary>
        /// Create a list of AlphaKeyGroup<T> with keys set by a SortedLocaleGrouping.
        /// </summary>
        /// <param name="items">The items to place in the groups.</param>
        /// <param name="keySelector">The delegate that transforms an item into a string value to base the grouping on.</param>
        /// <param name="ci">The CultureInfo to group and sort by.</param>
        /// <param name="sort">A bool indicating whether items are to be sorted in groups.</param>
        /// <returns>The items list of AlphaKeyGroup<T>.</returns>
        public static List<AlphaKeyGroup<T>> CreateGroups(IEnumerable<T> items, CultureInfo ci, Func<T, string> keySelector, bool sort)
        {
            SortedLocaleGrouping slg = new SortedLocaleGrouping(ci);
            // Every group is created up front, even empty ones, so the jump list shows the full
            // alphabet.
            List<AlphaKeyGroup<T>> list = CreateDefaultGroups(slg);

            foreach (T item in items)
            {
                int index = 0;
                index = slg.GetGroupIndex(keySelector(item));
                // Items whose index falls outside the group range are silently dropped rather than
                // throwing.
                if (index >= 0 && index < list.Count)
                {
                    list[index].Add(item);
                }
            }

            if (sort)
            {
                foreach (AlphaKeyGroup<T> group in list)
                {
                    // Sorting uses the culture's comparer, not ordinal order, so accented letters
                    // sort next to their base letters.
                    group.Sort((c0, c1) => { return ci.CompareInfo.Compare(keySelector(c0), keySelector(c1)); });
                }
            }

            return list;
        }
    }
}
