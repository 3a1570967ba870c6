// Stand-in of Microsoft.Phone.Maps (map control, layers, geocoding queries): the map only keeps its view (a point of it lies around its
// centre); searches and address look-ups are answered from a small gazetteer (Gazetteer.cs).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Device.Location;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Maps
{
    public sealed class MapsApplicationContext
    {
        public string ApplicationId { get; set; }
        public string AuthenticationToken { get; set; }
    }

    public static class MapsSettings
    {
        public static MapsApplicationContext ApplicationContext { get; } = new MapsApplicationContext();
    }
}

namespace Microsoft.Phone.Maps.Controls
{
    public enum MapAnimationKind { None = 0, Linear = 1, Parabolic = 2 }

    public class MapOverlay : DependencyObject
    {
        public object Content { get; set; }
        public Point PositionOrigin { get; set; }
        public GeoCoordinate GeoCoordinate { get; set; }
    }

    public class MapLayer : ObservableCollection<MapOverlay>
    {
    }

    public class MapLayerCollection : ObservableCollection<MapLayer>
    {
    }

    /// <summary>Keeps the view it is set to; a point of it lies around its centre as far as the zoom level makes it.</summary>
    public class Map : Control
    {
        /// <summary>Elements the toolkit puts on the map (pushpins).</summary>
        internal readonly List<DependencyObject> Children = new List<DependencyObject>();

        internal override IEnumerable<FrameworkElement> LogicalChildren { get { return Children.OfType<FrameworkElement>().ToList(); } }

        public Map()
        {
            Layers = new MapLayerCollection();
            Center = new GeoCoordinate(0, 0);
            ZoomLevel = 1;
        }

        public MapLayerCollection Layers { get; private set; }
        public GeoCoordinate Center { get; set; }
        public double ZoomLevel { get; set; }

        public void SetView(GeoCoordinate center, double zoomLevel, MapAnimationKind animationKind)
        {
            Center = center;
            ZoomLevel = zoomLevel;
        }

        /// <summary>The position under <paramref name="viewportPoint"/>: 256 pixels span 360 degrees at zoom level 0, half as many at each level up.</summary>
        public GeoCoordinate ConvertViewportPointToGeoCoordinate(Point viewportPoint)
        {
            if (Center == null || Center.IsUnknown) return Center;
            double degreesPerPixel = 360.0 / (256 * Math.Pow(2, ZoomLevel));
            return new GeoCoordinate(Center.Latitude - (viewportPoint.Y - ActualHeight / 2) * degreesPerPixel,
                Center.Longitude + (viewportPoint.X - ActualWidth / 2) * degreesPerPixel);
        }
    }
}

namespace Microsoft.Phone.Maps.Services
{
    public sealed class MapAddress
    {
        public string Street { get; internal set; }
        public string HouseNumber { get; internal set; }
        public string City { get; internal set; }
        public string Country { get; internal set; }
    }

    public sealed class LocationInformation
    {
        public string Name { get; internal set; }
        public string Description { get; internal set; }
        public MapAddress Address { get; internal set; }
    }

    public sealed class MapLocation
    {
        public GeoCoordinate GeoCoordinate { get; internal set; }
        public LocationInformation Information { get; internal set; }
    }

    public sealed class QueryCompletedEventArgs<T> : AsyncCompletedEventArgs
    {
        internal QueryCompletedEventArgs(T result, Exception error) : base(error, false, null) { Result = result; }
        public T Result { get; private set; }
    }

    /// <summary>A query answers on the UI thread with what the gazetteer finds.</summary>
    public abstract class Query<T>
    {
        public event EventHandler<QueryCompletedEventArgs<T>> QueryCompleted;

        protected abstract T Result();

        public void QueryAsync()
        {
            T result = Result();
            Deployment.Current.Dispatcher.BeginInvoke(() => QueryCompleted?.Invoke(this, new QueryCompletedEventArgs<T>(result, null)));
        }
    }

    public sealed class GeocodeQuery : Query<IList<MapLocation>>
    {
        public string SearchTerm { get; set; }
        public GeoCoordinate GeoCoordinate { get; set; }
        public int MaxResultCount { get; set; }
        protected override IList<MapLocation> Result() { return Gazetteer.Search(SearchTerm, GeoCoordinate, MaxResultCount); }
    }

    public sealed class ReverseGeocodeQuery : Query<IList<MapLocation>>
    {
        public GeoCoordinate GeoCoordinate { get; set; }
        protected override IList<MapLocation> Result() { return Gazetteer.At(GeoCoordinate); }
    }
}
