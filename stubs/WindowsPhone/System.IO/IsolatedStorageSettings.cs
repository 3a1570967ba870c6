// Stand-in of the phone's application settings store (System.IO.IsolatedStorage.IsolatedStorageSettings): key-value pairs, saved by Save() and when the app closes or is left
// to the phone's storage folder (Handset.StorageFolder, one per host start and kept when the host restarts the app), and read back when the app starts again.
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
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

        private static string FilePath { get { return Handset.StorageFolder == null ? null : Path.Combine(Handset.StorageFolder, "ApplicationSettings.xml"); } }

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

        /// <summary>Writes every value the phone can serialize (by its data contract) to the storage folder.</summary>
        public void Save()
        {
            if (FilePath == null) return;
            XElement all = new XElement("settings");
            foreach (KeyValuePair<string, object> kv in this)
            {
                if (kv.Value == null) continue;
                try
                {
                    StringWriter text = new StringWriter();
                    using (XmlWriter w = XmlWriter.Create(text)) new DataContractSerializer(kv.Value.GetType()).WriteObject(w, kv.Value);
                    all.Add(new XElement("entry", new XAttribute("key", kv.Key), new XAttribute("type", kv.Value.GetType().AssemblyQualifiedName), text.ToString()));
                }
                catch (InvalidDataContractException)
                {
                }
            }
            Directory.CreateDirectory(Handset.StorageFolder);
            all.Save(FilePath);
        }

        /// <summary>The phone saves the settings when the app closes or is left.</summary>
        internal static void SaveOnExit()
        {
            current?.Save();
        }

        private static IsolatedStorageSettings Load()
        {
            IsolatedStorageSettings settings = new IsolatedStorageSettings();
            if (FilePath == null || !File.Exists(FilePath)) return settings;
            foreach (XElement e in XElement.Load(FilePath).Elements("entry"))
            {
                Type t = Type.GetType((string)e.Attribute("type"));
                if (t == null) continue;
                using (XmlReader r = XmlReader.Create(new StringReader(e.Value))) settings[(string)e.Attribute("key")] = new DataContractSerializer(t).ReadObject(r);
            }
            return settings;
        }
    }
}
