// Stand-in of the map service's place data behind Microsoft.Phone.Maps' geocoding: a small gazetteer, searched by name and address
// (nearest to the query's coordinate first) and looked up by position (the nearest place within 5 km).
using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Linq;

namespace Microsoft.Phone.Maps.Services
{
    internal static class Gazetteer
    {
        private const double ReverseRangeMetres = 5000;

        private static readonly (string Name, string Street, string HouseNumber, string City, string Country, double Latitude, double Longitude)[] Places =
        {
            ("Town Hall", "Rathausplatz", "1", "Vienna", "Austria", 48.2108, 16.3573),
            ("Cathedral", "Stephansplatz", "3", "Vienna", "Austria", 48.2085, 16.3731),
            ("Central Station", "Am Hauptbahnhof", "1", "Vienna", "Austria", 48.1852, 16.3768),
            ("Harbour Museum", "Kaiserkai", "10", "Hamburg", "Germany", 53.5413, 9.9841),
            ("Central Station", "Hachmannplatz", "16", "Hamburg", "Germany", 53.5530, 10.0069),
            ("Space Needle", "Broad Street", "400", "Seattle", "United States", 47.6205, -122.3493)
        };

        /// <summary>The places whose name or address holds every word of <paramref name="term"/>, nearest to <paramref name="near"/> first.</summary>
        public static IList<MapLocation> Search(string term, GeoCoordinate near, int maxCount)
        {
            string[] words = (term ?? "").ToLowerInvariant().Split(' ', ',').Where(w => w.Length > 0).ToArray();
            var found = Places.Where(p => words.Length > 0 && words.All(w => string.Join(" ", p.Name, p.Street, p.HouseNumber, p.City, p.Country).ToLowerInvariant().Contains(w)))
                .OrderBy(p => near == null ? 0 : Distance(near, p.Latitude, p.Longitude));
            return found.Take(maxCount > 0 ? maxCount : Places.Length).Select(Location).ToList();
        }

        /// <summary>The place nearest to <paramref name="position"/> if it lies within 5 km, else none.</summary>
        public static IList<MapLocation> At(GeoCoordinate position)
        {
            if (position == null) return new List<MapLocation>();
            return Places.Where(p => Distance(position, p.Latitude, p.Longitude) <= ReverseRangeMetres)
                .OrderBy(p => Distance(position, p.Latitude, p.Longitude)).Take(1).Select(Location).ToList();
        }

        /// <summary>Metres between two points on the earth (great circle).</summary>
        private static double Distance(GeoCoordinate a, double latitude, double longitude)
        {
            double rad = Math.PI / 180, dLat = (latitude - a.Latitude) * rad, dLon = (longitude - a.Longitude) * rad;
            double h = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(a.Latitude * rad) * Math.Cos(latitude * rad) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 2 * 6371000 * Math.Asin(Math.Sqrt(h));
        }

        private static MapLocation Location((string Name, string Street, string HouseNumber, string City, string Country, double Latitude, double Longitude) p)
        {
            return new MapLocation
            {
                GeoCoordinate = new GeoCoordinate(p.Latitude, p.Longitude),
                Information = new LocationInformation
                {
                    Name = p.Name,
                    Address = new MapAddress { Street = p.Street, HouseNumber = p.HouseNumber, City = p.City, Country = p.Country }
                }
            };
        }
    }
}
