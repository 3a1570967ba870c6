// Stand-in of Microsoft.Phone.Shell's live tiles: the app's main tile and the tiles it pins, each creation or update printed as a `tile` line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PhoneStandIn;

namespace Microsoft.Phone.Shell
{
    public abstract class ShellTileData
    {
        public string Title { get; set; }

        public override string ToString()
        {
            string fields = string.Join(" ", GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => new { p.Name, Value = p.GetValue(this) })
                .Where(f => f.Value != null && !(f.Value is string s && s.Length == 0))
                .Select(f => f.Name + "=" + f.Value));
            return fields.Length > 0 ? fields : "blank";
        }
    }

    public class IconicTileData : ShellTileData
    {
        public Uri IconImage { get; set; }
        public Uri SmallIconImage { get; set; }
        public string WideContent1 { get; set; }
        public string WideContent2 { get; set; }
        public string WideContent3 { get; set; }
        public int Count { get; set; }
    }

    public class FlipTileData : ShellTileData
    {
        public string BackTitle { get; set; }
        public string BackContent { get; set; }
        public string WideBackContent { get; set; }
        public Uri BackgroundImage { get; set; }
        public Uri BackBackgroundImage { get; set; }
    }

    /// <summary>The main tile is always there (NavigationUri "/"); pinned ones follow in pinning order.</summary>
    public sealed class ShellTile
    {
        private static readonly List<ShellTile> tiles = new List<ShellTile>();

        static ShellTile()
        {
            Handset.ResetHandlers += () => tiles.Clear();
        }

        private ShellTile(Uri navigationUri) { NavigationUri = navigationUri; }

        public Uri NavigationUri { get; private set; }

        public static IEnumerable<ShellTile> ActiveTiles
        {
            get
            {
                if (tiles.Count == 0) tiles.Add(new ShellTile(new Uri("/", UriKind.Relative)));
                return tiles.ToList();
            }
        }

        public static void Create(Uri navigationUri, ShellTileData initialData, bool supportsWideTile)
        {
            ActiveTiles.Count();
            // Pinning a NavigationUri that is already in the list adds a second tile here, while
            // the phone's Create throws InvalidOperationException for a duplicate.
            tiles.Add(new ShellTile(navigationUri));
            Handset.Print("tile", "pinned " + navigationUri + " " + initialData);
        }

        public void Update(ShellTileData data)
        {
            Handset.Print("tile", "updated " + NavigationUri + " " + data);
        }

        public void Delete()
        {
            // The main tile is removed like any other, unlike the phone, where deleting the
            // application tile throws. With no tiles left, ActiveTiles adds a fresh main tile.
            tiles.Remove(this);
        }
    }
}
