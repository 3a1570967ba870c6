// Stand-in of Microsoft.Phone.Maps (map control, layers, geocoding queries): the map only keeps its view; searches and address look-ups
// are answered from a small gazetteer (Gazetteer.cs).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Device.Location;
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

    /// <summary>Keeps the view it is set to; any point of it stands for its centre.</summary>
    public class Map : Control
    {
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

        public GeoCoordinate ConvertViewportPointToGeoCoordinate(Point viewportPoint)
        {
            return Center;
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
