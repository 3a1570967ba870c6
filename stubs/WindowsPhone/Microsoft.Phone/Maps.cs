// Stand-in of Microsoft.Phone.Maps.Controls.Map: a map with a centre and a zoom level; a point of its viewport turns into a position around the centre.
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Linq;
using System.Windows;

namespace Microsoft.Phone.Maps.Controls
{
    public class Map : FrameworkElement
    {
        public Map() { Center = GeoCoordinate.Unknown; ZoomLevel = 1; }

        public GeoCoordinate Center { get; set; }
        public double ZoomLevel { get; set; }

        /// <summary>Elements the toolkit puts on the map (pushpins).</summary>
        internal readonly List<DependencyObject> Children = new List<DependencyObject>();

        internal override IEnumerable<FrameworkElement> LogicalChildren { get { return Children.OfType<FrameworkElement>().ToList(); } }

        /// <summary>The position under <paramref name="viewportPoint"/>: 256 pixels span 360 degrees at zoom level 0, half as many at each level up.</summary>
        public GeoCoordinate ConvertViewportPointToGeoCoordinate(Point viewportPoint)
        {
            if (Center == null || Center.IsUnknown) return GeoCoordinate.Unknown;
            double degreesPerPixel = 360.0 / (256 * Math.Pow(2, ZoomLevel));
            return new GeoCoordinate(Center.Latitude - (viewportPoint.Y - ActualHeight / 2) * degreesPerPixel,
                Center.Longitude + (viewportPoint.X - ActualWidth / 2) * degreesPerPixel);
        }
    }
}
