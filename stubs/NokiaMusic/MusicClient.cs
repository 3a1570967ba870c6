// Stand-in of the Nokia Music API (Nokia.Music.Phone: MusicClient, CountryResolver); no music service is reachable here yet, so each request answers with an error as with no network.
using System;
using System.Collections.Generic;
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

    public class CountryResolver
    {
        public CountryResolver(string appId, string appCode) { }

        public void CheckAvailability(Action<Response<bool>> callback, string countryCode)
        {
            callback(new Response<bool>(new Exception("The music service cannot be reached.")));
        }
    }

    public class MusicClient
    {
        public MusicClient(string appId, string appCode) { }

        public void GetGenres(Action<ListResponse<Genre>> callback)
        {
            callback(new ListResponse<Genre>(new Exception("The music service cannot be reached.")));
        }

        public void GetTopArtistsForGenre(Action<ListResponse<Artist>> callback, string genreId, int startIndex, int itemsPerPage)
        {
            callback(new ListResponse<Artist>(new Exception("The music service cannot be reached.")));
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
