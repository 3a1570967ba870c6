// Stand-in of Google's geocoding service (maps.googleapis.com, /maps/api/geocode/json): the address of a small catalogue nearest to the
// point asked for (`latlng`), within 5 km, answered as the service's JSON (results with address components, status).
using System;
using System.Globalization;
using System.Linq;

namespace PhoneStandIn
{
    internal sealed class GoogleGeocoding : WebService
    {
        private const double RangeMetres = 5000;

        /// <summary>The catalogue: street number, street, city, region, country, country code, postal code, position.</summary>
        private static readonly (string Number, string Street, string City, string Region, string Country, string Cc, string Postal, double Lat, double Lng)[] Addresses =
        {
            ("1", "Mannerheimintie", "Helsinki", "Uusimaa", "Finland", "FI", "00100", 60.1699, 24.9384),
            ("3", "Stephansplatz", "Vienna", "Vienna", "Austria", "AT", "1010", 48.2085, 16.3731),
            ("10", "Kaiserkai", "Hamburg", "Hamburg", "Germany", "DE", "20457", 53.5413, 9.9841)
        };

        public override bool Serves(string host) { return host == "maps.googleapis.com"; }

        public override WebAnswer Answer(WebCall call)
        {
            // No key is checked here, whereas Google's service refuses a call without one with
            // REQUEST_DENIED.
            if (!call.Is("GET", "/maps/api/geocode/json", out _)) return new WebAnswer { Status = 404, ContentType = "text/html", Body = "Not Found" };
            string[] ll = (call["latlng"] ?? "").Split(',');
            if (ll.Length != 2 || !double.TryParse(ll[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double lat)
                || !double.TryParse(ll[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double lng))
                return WebAnswer.Json(200, new { results = new object[0], status = "INVALID_REQUEST" });
            // This gives at most one result, the nearest address, where Google gives several for a
            // point, from the street address up to the country.
            var found = Addresses.Select(a => (Address: a, Distance: Metres(lat, lng, a.Lat, a.Lng)))
                .Where(f => f.Distance <= RangeMetres).OrderBy(f => f.Distance).Select(f => f.Address).Take(1)
                .Select(a => new
                {
                    address_components = new[]
                    {
                        Component(a.Number, a.Number, "street_number"), Component(a.Street, a.Street, "route"), Component(a.City, a.City, "locality"),
                        Component(a.Region, a.Region, "administrative_area_level_1"), Component(a.Country, a.Cc, "country"), Component(a.Postal, a.Postal, "postal_code")
                    },
                    formatted_address = a.Street + " " + a.Number + ", " + a.Postal + " " + a.City + ", " + a.Country,
                    geometry = new { location = new { lat = a.Lat, lng = a.Lng }, location_type = "ROOFTOP" },
                    types = new[] { "street_address" }
                }).ToArray();
            return WebAnswer.Json(200, new { results = found, status = found.Length > 0 ? "OK" : "ZERO_RESULTS" });
        }

        private static object Component(string longName, string shortName, string type)
        {
            return new { long_name = longName, short_name = shortName, types = new[] { type } };
        }
    }
}
