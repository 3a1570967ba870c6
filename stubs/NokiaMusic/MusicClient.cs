// Stand-in of the Nokia Music API (Nokia.Music.Phone: MusicClient, CountryResolver), a plain stand-in of the music service: the countries
// it serves, its genres and each genre's top artists come from a small catalogue, searched by the request.
using System;
using System.Collections.Generic;
using System.Linq;
using Nokia.Music.Phone.Types;

namespace Nokia.Music.Phone
{
    public class Response<T>
    {
        public Response(Exception error) { Error = error; }
        public Response(T result) { Result = result; }
        public Exception Error { get; private set; }
        public T Result { get; private set; }
    }

    public class ListResponse<T>
    {
        public ListResponse(Exception error) { Error = error; }
        public ListResponse(IEnumerable<T> result) { Result = result; }
        public Exception Error { get; private set; }
        public IEnumerable<T> Result { get; private set; }
    }

    /// <summary>The service's catalogue: the countries it serves, its genres, and artists (id, name, country, genre id) by rank.</summary>
    internal static class MusicCatalogue
    {
        internal static readonly string[] Countries = { "us", "gb", "de", "fi", "in", "it", "es", "fr" };

        internal static readonly Genre[] Genres =
        {
            new Genre { Id = "rock", Name = "Rock" }, new Genre { Id = "jazz", Name = "Jazz" }, new Genre { Id = "pop", Name = "Pop" }
        };

        internal static readonly (string Id, string Name, string Country, string GenreId)[] Artists =
        {
            ("101", "The Tag Readers", "GB", "rock"), ("102", "Harbour Blues", "US", "jazz"), ("103", "Mira Lund", "FI", "pop"),
            ("104", "Near Field Orchestra", "DE", "jazz"), ("105", "Static Antennas", null, "rock"), ("106", "Loop Coil", "US", "pop")
        };
    }

    public class CountryResolver
    {
        public CountryResolver(string appId, string appCode) { }

        /// <summary>Whether the service serves the country of that two-letter code.</summary>
        public void CheckAvailability(Action<Response<bool>> callback, string countryCode)
        {
            if (string.IsNullOrEmpty(countryCode) || countryCode.Length != 2)
                callback(new Response<bool>(new ArgumentException("A two-letter country code is needed.")));
            else callback(new Response<bool>(MusicCatalogue.Countries.Contains(countryCode)));
        }
    }

    public class MusicClient
    {
        public MusicClient(string appId, string appCode) { }

        public void GetGenres(Action<ListResponse<Genre>> callback)
        {
            callback(new ListResponse<Genre>(MusicCatalogue.Genres.ToList()));
        }

        /// <summary>The artists of that genre by rank, from startIndex, at most itemsPerPage; an unknown genre is an error.</summary>
        public void GetTopArtistsForGenre(Action<ListResponse<Artist>> callback, string genreId, int startIndex, int itemsPerPage)
        {
            Genre genre = MusicCatalogue.Genres.FirstOrDefault(g => g.Id == genreId);
            if (genre == null)
            {
                callback(new ListResponse<Artist>(new ArgumentException("Unknown genre " + genreId + ".")));
                return;
            }
            callback(new ListResponse<Artist>(MusicCatalogue.Artists.Where(a => a.GenreId == genreId).Skip(startIndex).Take(itemsPerPage)
                .Select(a => new Artist { Id = a.Id, Name = a.Name, Country = a.Country, Genres = new[] { genre } }).ToList()));
        }
    }
}

namespace Nokia.Music.Phone.Types
{
    public class Genre
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class Artist
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Country { get; set; }
        public Genre[] Genres { get; set; }
        public Uri Thumb100Uri { get; set; }
    }
}
