/*
 * Binding classes for an apps listing whose JSON keys carry an @ prefix. The root holds Apps,
 * which holds the list of App entries with id, title and icon.
 */
namespace DalvoNor.LaunchApplication
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class LaunchApplicationResponse
    {
        [JsonProperty("apps")]
        public Apps Apps;
    }

    public class App
    {
        [JsonProperty("@id")]
        public string Id;

        [JsonProperty("@title")]
        public string Title;

        [JsonProperty("@icon")]
        public string Icon;
    }

    public class Apps
    {
        /// <summary>
        /// Named App but holding the whole list; an absent key leaves it null.
        /// </summary>
        [JsonProperty("app")]
        public IList<App> App;
    }
}
