/*
 * Json.NET classes mirroring one geocoding result. Each Result carries address components, a
 * formatted address, type tags and a Geometry. Each JSON property name is mapped explicitly,
 * because the snake_case keys differ from the C# names. Coordinates are doubles, so a missing lat
 * or lng deserialises as 0 rather than null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DalvoNor.GoogleAdrress
{
    /// <summary>
    /// One piece of an address, such as a street or a city, in long and short spellings, tagged
    /// with its kind in Types.
    /// </summary>
    public class AddressComponent
    {
        [JsonProperty("long_name")]
        public string LongName;

        [JsonProperty("short_name")]
        public string ShortName;

        [JsonProperty("types")]
        public IList<string> Types;
    }

    /// <summary>
    /// Rectangle given by its northeast and southwest corner coordinates.
    /// </summary>
    public class Bounds
    {
        [JsonProperty("northeast")]
        public Northeast Northeast;

        [JsonProperty("southwest")]
        public Southwest Southwest;
    }

    /// <summary>
    /// Point location plus optional bounding areas; LocationType is a free string, not an enum.
    /// </summary>
    public class Geometry
    {
        [JsonProperty("bounds")]
        public Bounds Bounds;

        [JsonProperty("location")]
        public Location Location;

        [JsonProperty("location_type")]
        public string LocationType;

        [JsonProperty("viewport")]
        public Viewport Viewport;
    }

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
}
