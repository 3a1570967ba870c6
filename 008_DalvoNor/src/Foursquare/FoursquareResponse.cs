/*
 * Plain classes that Json.NET fills from a reply listing venues. FoursquareResponse is the root:
 * Meta carries the status code, and Response holds the Venue list. Each Venue nests its contact
 * details, location, categories, stats, likes, specials and here-now counts. Every field is public
 * and tied to its JSON key only by its JsonProperty name. Renaming a C# field keeps the binding,
 * but changing a quoted name stops that value from being filled.
 */
namespace DalvoNor.Foursquare
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class Category
    {
        [JsonProperty("id")]
        public string Id;

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("pluralName")]
        public string PluralName;

        [JsonProperty("shortName")]
        public string ShortName;

        /// <summary>
        /// Nested object; it stays null when the category has no icon key.
        /// </summary>
        [JsonProperty("icon")]
        public Icon Icon;

        /// <summary>
        /// Plain bool, so an absent key reads as false.
        /// </summary>
        [JsonProperty("primary")]
        public bool Primary;
    }

    public class Contact
    {
        [JsonProperty("phone")]
        public string Phone;

        [JsonProperty("formattedPhone")]
        public string FormattedPhone;

        [JsonProperty("twitter")]
        public string Twitter;
    }

    public class FoursquareResponse
    {
        [JsonProperty("meta")]
        public Meta Meta;

        [JsonProperty("response")]
        public Response Response;
    }

    public class Group
    {
        [JsonProperty("type")]
        public string Type;

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("count")]
        public int Count;

        /// <summary>
        /// Typed as object, so each entry stays an untyped JSON value (a JObject for objects)
        /// instead of a typed class.
        /// </summary>
        [JsonProperty("items")]
        public IList<object> Items;
    }

    public class HereNow
    {
        [JsonProperty("count")]
        public int Count;

        [JsonProperty("groups")]
        public IList<Group> Groups;
    }

    public class Icon
    {
        [JsonProperty("prefix")]
        public string Prefix;

        [JsonProperty("sizes")]
        public IList<int> Sizes;

        [JsonProperty("name")]
        public string Name;
    }

    public class Likes
    {
        [JsonProperty("count")]
        public int Count;

        [JsonProperty("groups")]
        public IList<object> Groups;
    }

    public class Location
    {

        [JsonProperty("address")]
        public string Address;

        /// <summary>
        /// Lat and Lng are non-nullable doubles, so a missing coordinate reads as 0 rather than
        /// failing.
        /// </summary>
        [JsonProperty("lat")]
        public double Lat;

        [JsonProperty("lng")]
        public double Lng;

        /// <summary>
        /// Int, so a missing distance reads as 0 and can't be told apart from a real zero.
        /// </summary>
        [JsonProperty("distance")]
        public int Distance;

        [JsonProperty("postalCode")]
        public string PostalCode;

        [JsonProperty("city")]
        public string City;

        [JsonProperty("state")]
        public string State;

        [JsonProperty("country")]
        public string Country;

        [JsonProperty("cc")]
        public string Cc;

        [JsonProperty("crossStreet")]
        public string CrossStreet;

        /// <summary>
        /// Nullable, so an absent key stays null and is kept distinct from an explicit false.
        /// </summary>
        [JsonProperty("isFuzzed")]
        public bool? IsFuzzed;
    }

    public class Meta
    {
        /// <summary>
        /// Status code of the reply; read it before relying on Response, which may be null.
        /// </summary>
        [JsonProperty("code")]
        public int Code;
    }

    public class Response
    {
        [JsonProperty("venues")]
        public IList<Venue> Venues;
    }

    public class Specials
    {
        [JsonProperty("count")]
        public int Count;

        [JsonProperty("items")]
        public IList<object> Items;
    }

    public class Stats
    {
        [JsonProperty("checkinsCount")]
        public int CheckinsCount;

        [JsonProperty("usersCount")]
        public int UsersCount;

        [JsonProperty("tipCount")]
        public int TipCount;
    }

    public class Venue
    {
        [JsonProperty("id")]
        public string Id;

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("contact")]
        public Contact Contact;

        [JsonProperty("location")]
        public Location Location;

        /// <summary>
        /// The list may be null or empty, so index it only after checking.
        /// </summary>
        [JsonProperty("categories")]
        public IList<Category> Categories;

        [JsonProperty("verified")]
        public bool Verified;

        [JsonProperty("restricted")]
        public bool Restricted;

        [JsonProperty("stats")]
        public Stats Stats;

        [JsonProperty("url")]
        public string Url;

        [JsonProperty("likes")]
        public Likes Likes;

        [JsonProperty("specials")]
        public Specials Specials;

        [JsonProperty("hereNow")]
        public HereNow HereNow;

        [JsonProperty("referralId")]
        public string ReferralId;
    }
}
