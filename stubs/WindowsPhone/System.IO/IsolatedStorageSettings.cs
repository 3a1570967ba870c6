// Stand-in of the phone's application settings store (System.IO.IsolatedStorage.IsolatedStorageSettings): key-value pairs
// saved as a file in the phone's storage folder by Save() and when the app closes or is deactivated, and read back at the
// next start on the same phone; each host start is a fresh phone with none. Plain types (numbers, text, dates, Booleans) and
// the framework's collections of them (arrays, lists, dictionaries, kept by their data contract) are saved; other values are kept for the run only.
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Xml;
using PhoneStandIn;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings : Dictionary<string, object>
    {
        private static IsolatedStorageSettings current;

        static IsolatedStorageSettings()
        {
            Handset.ResetHandlers += () => current = null;
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return current ?? (current = Load()); }
        }

        private static string FilePath
        {
            get { return Handset.StorageFolder == null ? null : Path.Combine(Handset.StorageFolder, "ApplicationSettings.json"); }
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
            if (FilePath == null) return;
            Dictionary<string, string[]> saved = new Dictionary<string, string[]>();
            foreach (KeyValuePair<string, object> p in this)
                if (p.Value is DateTime d) saved[p.Key] = new[] { "System.DateTime", d.ToString("o") };
                else if (p.Value is IConvertible c && p.Value.GetType().Namespace == "System")
                    saved[p.Key] = new[] { p.Value.GetType().FullName, c.ToString(CultureInfo.InvariantCulture) };
                else if (p.Value != null && p.Value.GetType().Assembly == typeof(object).Assembly)
                    saved[p.Key] = new[] { p.Value.GetType().AssemblyQualifiedName, Contract(p.Value), "contract" };
            File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
        }

        /// <summary>A collection of the framework's types (arrays, lists, dictionaries) as its data contract's XML.</summary>
        private static string Contract(object value)
        {
            StringWriter text = new StringWriter();
            using (XmlWriter w = XmlWriter.Create(text)) new DataContractSerializer(value.GetType()).WriteObject(w, value);
            return text.ToString();
        }

        private static object Uncontract(string xml, Type type)
        {
            using (XmlReader r = XmlReader.Create(new StringReader(xml))) return new DataContractSerializer(type).ReadObject(r);
        }

        /// <summary>The phone saves the settings of an app that closes or is deactivated.</summary>
        internal static void SaveCurrent() { current?.Save(); }

        private static IsolatedStorageSettings Load()
        {
            IsolatedStorageSettings settings = new IsolatedStorageSettings();
            if (FilePath == null || !File.Exists(FilePath)) return settings;
            foreach (KeyValuePair<string, string[]> p in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
                settings[p.Key] = p.Value.Length > 2 ? Uncontract(p.Value[1], Type.GetType(p.Value[0])) : p.Value[0] == "System.DateTime" ? DateTime.Parse(p.Value[1], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                    : Convert.ChangeType(p.Value[1], Type.GetType(p.Value[0]), CultureInfo.InvariantCulture);
            return settings;
        }
    }
}
