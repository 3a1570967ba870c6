// Stand-in of Microsoft.Phone.Globalization: the jump-list groups of a culture's alphabet ("#" for digits, "..." for the rest).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Microsoft.Phone.Globalization
{
    public class SortedLocaleGrouping
    {
        private readonly CultureInfo culture;

        public SortedLocaleGrouping(CultureInfo collatingCulture)
        {
            culture = collatingCulture;
            // The groups are always "#", a to z and "...", whatever the culture, unlike the
            // platform class, whose groups follow the collating culture's alphabet.
            GroupDisplayNames = new[] { "#" }.Concat(Enumerable.Range('a', 26).Select(c => ((char)c).ToString())).Concat(new[] { "..." }).ToList();
        }

        public IList<string> GroupDisplayNames { get; private set; }

        public int GetGroupIndex(string value)
        {
            if (string.IsNullOrEmpty(value)) return GroupDisplayNames.Count - 1;
            string first = value.Substring(0, 1).ToLower(culture);
            if (char.IsDigit(first[0])) return 0;
            int i = GroupDisplayNames.IndexOf(first.Normalize(System.Text.NormalizationForm.FormD).Substring(0, 1));
            return i > 0 ? i : GroupDisplayNames.Count - 1;
        }
    }
}
