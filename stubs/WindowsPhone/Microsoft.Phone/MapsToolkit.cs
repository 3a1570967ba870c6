// Stand-in of the Windows Phone Toolkit's map extras (Microsoft.Phone.Maps.Toolkit): pushpins put on a map, and the map's list of them.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Device.Location;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Maps.Controls;

namespace Microsoft.Phone.Maps.Toolkit
{
    public class Pushpin : ContentControl
    {
        public GeoCoordinate GeoCoordinate { get; set; }
    }

    public static class MapExtensions
    {
        /// <summary>The map's pushpins and other elements, as a list that puts them on the map.</summary>
        public static ObservableCollection<DependencyObject> GetChildren(this Map map)
        {
            ObservableCollection<DependencyObject> children = new ObservableCollection<DependencyObject>(map.Children);
            children.CollectionChanged += (s, e) =>
            {
                foreach (DependencyObject old in map.Children) map.Release(old);
                map.Children.Clear();
                foreach (DependencyObject c in children) { map.Children.Add(c); map.Adopt(c); }
            };
            return children;
        }

        /// <summary>Puts <paramref name="child"/> on the map (XAML's MapExtensions.Children).</summary>
        public static void SetChildren(Map map, DependencyObject child)
        {
            map.Children.Add(child);
            map.Adopt(child);
        }
    }
}
