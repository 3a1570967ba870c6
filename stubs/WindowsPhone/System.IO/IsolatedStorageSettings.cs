// Stand-in of the phone's application settings store (System.IO.IsolatedStorage.IsolatedStorageSettings): key-value pairs kept for the run of one app; each host start begins with none, a restart with those saved last.
using System.Collections.Generic;
using PhoneStandIn;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings : Dictionary<string, object>
    {
        private static IsolatedStorageSettings current;
        private static Dictionary<string, object> saved;

        static IsolatedStorageSettings()
        {
            Handset.ResetHandlers += () =>
            {
                current = null;
                if (!Driver.KeepStorage) saved = null;
            };
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (current != null) return current;
                current = new IsolatedStorageSettings();
                if (saved != null) foreach (KeyValuePair<string, object> pair in saved) current.Add(pair.Key, pair.Value);
                return current;
            }
        }

        public bool Contains(string key) { return ContainsKey(key); }

        public bool TryGetValue<T>(string key, out T value)
        {
            if (base.TryGetValue(key, out object o) && o is T t)
            {
                value = t;
                return true;
            }
            value = default(T);
            return false;
        }

        public void Save()
        {
            saved = new Dictionary<string, object>(this);
        }
    }
}
