namespace Microsoft.ApplicationInsights.Telemetry.WindowsStore
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Utility class
    /// </summary>
    internal static class Utility
    {
        /// <summary>
        /// If the value is null, will return as an empty string.
        /// If value is not null, will return itself.
        /// </summary>
        /// <param name="value">object to null check</param>
        /// <returns><c>string.Empty </c> if <paramref name="value"/> is null; 
        /// <c>value</c> object if not null</returns>
        internal static string SanitizeNullString(string value)
        {
            return value == null ? string.Empty : value;
        }

        /// <summary>
        /// Converts any values in the dictionary that are Enums into to String
        /// </summary>
        /// <param name="propertyList">dictionary with enums as values</param>
        /// <returns>dictionary with enums as value converted to strings</returns>
        internal static IDictionary<string, Object> ConvertEnumToString(IDictionary<string, Object> propertyList)
        {
            // A null dictionary is passed back as null instead of throwing, so callers can forward
            // optional properties as they are.
            if (propertyList == null)
            {
                return null;
            }

            List<string> enumList = new List<string>();

            // First iteration needed as we cannot change the type of Dictionary values when iterating over it.
            // Enums that need to be converted are collected as keys inside this list.
            foreach (string key in propertyList.Keys)
            {
                // Null values are skipped, because calling GetType on them would throw; they stay
                // null in the result.
                if (propertyList[key] != null && propertyList[key].GetType().BaseType == typeof(System.Enum))
                {
                    enumList.Add(key);
                }
            }

            // Writing to the dictionary while enumerating its Keys would invalidate the
            // enumerator, so the writes happen in this second loop.
            foreach (string key in enumList)
            {
                // Can change the value because we are iterating over the collected keys, not the dictionary.
                propertyList[key] = propertyList[key].ToString();
            }

            // The same dictionary is changed in place and returned, so the caller's own dictionary
            // now holds strings where it held enums.
            return propertyList;
        }
    }
}
