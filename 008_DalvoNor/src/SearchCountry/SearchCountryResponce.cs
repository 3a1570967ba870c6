namespace DalvoNor.SearchCountry
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// The country list of ListOfCountry.txt: {"Country":[...]}.
    /// </summary>
    public class SearchCountryResponce
    {
        [JsonProperty("Country")]
        public IList<string> Country;
    }
}
