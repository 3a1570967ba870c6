/*
 * Json.NET binding classes for one location result. Result holds address parts, a formatted
 * address, type tags and a Geometry. Geometry gives the point location, a location-type label, a
 * viewport and optional bounds. Northeast and Southwest have the same shape as Northeast2 and
 * Southwest2. Viewport uses the first pair and Bounds the second, so a change to one shape has to
 * be repeated in the other.
 */
namespace DalvoNor.GoogleMapInformation
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class AddressComponent
    {
        [JsonProperty("long_name")]
        public string LongName;

        [JsonProperty("short_name")]
        public string ShortName;

        /// <summary>
        /// Each component can carry several type tags; this is a plain string list.
        /// </summary>
        [JsonProperty("types")]
        public IList<string> Types;
    }

    public class Bounds
    {
        [JsonProperty("northeast")]
        public Northeast2 Northeast;

        [JsonProperty("southwest")]
        public Southwest2 Southwest;
    }

    public class Geometry
    {
        [JsonProperty("location")]
        public Location Location;

        [JsonProperty("location_type")]
        public string LocationType;

        [JsonProperty("viewport")]
        public Viewport Viewport;

        /// <summary>
        /// Stays null when the result has no bounds key, so read it with a null check.
        /// </summary>
        [JsonProperty("bounds")]
        public Bounds Bounds;
    }

    /// <summary>
    /// Shares its name with the Foursquare Location class, so code that imports both namespaces
    /// must qualify it.
    /// </summary>
    public class Location
    {
        [JsonProperty("lat")]
        public double Lat;

        [JsonProperty("lng")]
        public double Lng;
    }

    public class Northeast
    {
        [JsonProperty("lat")]
        public double Lat;

        [JsonProperty("lng")]
        public double Lng;
    }

    public class Northeast2
    {
        [JsonProperty("lat")]
        public double Lat;

        [JsonProperty("lng")]
        public double Lng;
    }

    public class Result
    {
        [JsonProperty("address_components")]
        public IList<AddressComponent> AddressComponents;

        [JsonProperty("formatted_address")]
        public string FormattedAddress;

        [JsonProperty("geometry")]
        public Geometry Geometry;

        [JsonProperty("types")]
        public IList<string> Types;
    }

    public class Southwest
    {
        [JsonProperty("lat")]
        public double Lat;

        [JsonProperty("lng")]
        public double Lng;
    }

    public class Southwest2
    {
        [JsonProperty("lat")]
        public double Lat;

        [JsonProperty("lng")]
        public double Lng;
    }

    /// <summary>
    /// A Viewport class also exists in DalvoNor.GoogleAdrress with the other corner types, so the
    /// namespace decides which one binds.
    /// </summary>
    public class Viewport
    {
        [JsonProperty("northeast")]
        public Northeast Northeast;

        [JsonProperty("southwest")]
        public Southwest Southwest;
    }

}
