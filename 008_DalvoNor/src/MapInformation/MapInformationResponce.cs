/*
 * Json.NET binding classes for a location lookup reply. The root carries authentication, status
 * and trace fields plus a list of ResourceSet, each giving an estimated total and a list of
 * Resource. A Resource holds a name, a bounding box, a Point, a structured Address, a confidence
 * label, an entity type, geocode points and match codes. Coordinates and boxes arrive as plain
 * lists of doubles, so the order of values inside them is fixed by the reply, not by these
 * classes.
 */
namespace DalvoNor.MapInformation
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class MapInformationResponce
    {
        [JsonProperty("authenticationResultCode")]
        public string AuthenticationResultCode;

        [JsonProperty("brandLogoUri")]
        public string BrandLogoUri;

        [JsonProperty("copyright")]
        public string Copyright;

        /// <summary>
        /// A first match is reached through ResourceSets[0].Resources[0], and either list may be
        /// null or empty, so check both before indexing.
        /// </summary>
        [JsonProperty("resourceSets")]
        public IList<ResourceSet> ResourceSets;

        /// <summary>
        /// Int, so a missing key reads as 0 rather than failing.
        /// </summary>
        [JsonProperty("statusCode")]
        public int StatusCode;

        [JsonProperty("statusDescription")]
        public string StatusDescription;

        [JsonProperty("traceId")]
        public string TraceId;
    }

    public class Address
    {
        [JsonProperty("addressLine")]
        public string AddressLine;

        [JsonProperty("adminDistrict")]
        public string AdminDistrict;

        [JsonProperty("adminDistrict2")]
        public string AdminDistrict2;

        [JsonProperty("countryRegion")]
        public string CountryRegion;

        [JsonProperty("formattedAddress")]
        public string FormattedAddress;

        [JsonProperty("locality")]
        public string Locality;

        [JsonProperty("postalCode")]
        public string PostalCode;
    }

    public class GeocodePoint
    {
        [JsonProperty("type")]
        public string Type;

        /// <summary>
        /// A plain list; an absent or short array gives null or fewer entries, so check Count
        /// before indexing.
        /// </summary>
        [JsonProperty("coordinates")]
        public IList<double> Coordinates;

        [JsonProperty("calculationMethod")]
        public string CalculationMethod;

        [JsonProperty("usageTypes")]
        public IList<string> UsageTypes;
    }

    public class Point
    {
        [JsonProperty("type")]
        public string Type;

        [JsonProperty("coordinates")]
        public IList<double> Coordinates;
    }

    public class Resource
    {
        /// <summary>
        /// The JSON key starts with two underscores and the C# name doesn't, so only this attribute
        /// ties them together.
        /// </summary>
        [JsonProperty("__type")]
        public string Type;

        /// <summary>
        /// The box is a flat list of doubles with no named corners.
        /// </summary>
        [JsonProperty("bbox")]
        public IList<double> Bbox;

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("point")]
        public Point Point;

        [JsonProperty("address")]
        public Address Address;

        [JsonProperty("confidence")]
        public string Confidence;

        [JsonProperty("entityType")]
        public string EntityType;

        [JsonProperty("geocodePoints")]
        public IList<GeocodePoint> GeocodePoints;

        [JsonProperty("matchCodes")]
        public IList<string> MatchCodes;
    }

    public class ResourceSet
    {
        [JsonProperty("estimatedTotal")]
        public int EstimatedTotal;

        [JsonProperty("resources")]
        public IList<Resource> Resources;
    }
}
