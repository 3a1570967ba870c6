// Stand-in of System.Device.Location: a position on the earth.
using System.Globalization;

namespace System.Device.Location
{
    public partial class GeoCoordinate
    {
        /// <summary>
        /// Any numbers are taken, while the real class throws outside -90..90 and -180..180.
        /// </summary>
        public GeoCoordinate(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public override string ToString() { return Latitude.ToString(CultureInfo.InvariantCulture) + ", " + Longitude.ToString(CultureInfo.InvariantCulture); }
    }
}
