// Stand-in of Windows.Devices.Geolocation: the phone's position is the one the host set (`gps LAT LON`); without one, location is off.
using System;
using System.Device.Location;
using System.Threading.Tasks;
using Windows.Foundation;
using PhoneStandIn;

namespace Windows.Devices.Geolocation
{
    public enum PositionAccuracy { Default = 0, High = 1 }

    public sealed class Geocoordinate
    {
        internal Geocoordinate(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; Timestamp = DateTimeOffset.Now; }
        public double Latitude { get; private set; }
        public double Longitude { get; private set; }
        /// <summary>
        /// Fixed at 10 in this stub, whereas on the phone Accuracy is the accuracy radius, in
        /// meters, reported with each fix.
        /// </summary>
        public double Accuracy { get { return 10; } }
        public DateTimeOffset Timestamp { get; private set; }
    }

    public sealed class Geoposition
    {
        internal Geoposition(Geocoordinate coordinate) { Coordinate = coordinate; }
        public Geocoordinate Coordinate { get; private set; }
    }

    public sealed class Geolocator
    {
        /// <summary>The phone's answer when its location service is off.</summary>
        private const int LocationDisabled = unchecked((int)0x80004004);

        public PositionAccuracy DesiredAccuracy { get; set; }

        public IAsyncOperation<Geoposition> GetGeopositionAsync()
        {
            return GetGeopositionAsync(TimeSpan.Zero, TimeSpan.FromSeconds(15));
        }

        /// <summary>
        /// This stub ignores maximumAge, timeout and DesiredAccuracy, and it answers at once,
        /// whereas the phone uses them to accept a cached position and to give up on a slow fix.
        /// </summary>
        public IAsyncOperation<Geoposition> GetGeopositionAsync(TimeSpan maximumAge, TimeSpan timeout)
        {
            if (Handset.Latitude == null || Handset.Longitude == null)
                return Task.FromException<Geoposition>(new UnauthorizedAccessException("Location is disabled.") { HResult = LocationDisabled }).AsAsyncOperation();
            return Task.FromResult(new Geoposition(new Geocoordinate(Handset.Latitude.Value, Handset.Longitude.Value))).AsAsyncOperation();
        }
    }

    /// <summary>The phone toolkit's conversion to the maps' coordinate.</summary>
    public static class GeocoordinateExtensions
    {
        public static GeoCoordinate ToGeoCoordinate(this Geocoordinate geocoordinate)
        {
            return new GeoCoordinate(geocoordinate.Latitude, geocoordinate.Longitude);
        }
    }
}
