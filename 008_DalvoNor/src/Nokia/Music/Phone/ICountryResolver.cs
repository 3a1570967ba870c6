/*
 * Contract for checking a country code, with a boolean result delivered through a callback.
 */
using System;
using Newtonsoft.Json;

namespace Nokia.Music.Phone
{
    public interface ICountryResolver
    {
        void CheckAvailability(Action<Response<bool>> callback, String countryCode);
    }
}
