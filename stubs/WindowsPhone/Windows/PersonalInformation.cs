// Stand-in of Windows.Phone.PersonalInformation: a contact's names and its vCard, written and read as the phone does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading.Tasks;
using Windows.Storage.Streams;

namespace Windows.Phone.PersonalInformation
{
    public enum VCardFormat
    {
        Original,
        Version2_1,
        Version3
    }

    /// <summary>
    /// A contact with the names the apps set (also its GivenName and FamilyName properties). Its vCard starts with the MIME
    /// lines the phone writes before BEGIN:VCARD; N holds family and given name (escaped as vCard text), FN the name shown,
    /// then one line per text property of <see cref="VcardLines"/> it has. Reading takes the first two parts of N and the
    /// first line of each such property, and skips the other lines.
    /// </summary>
    public sealed partial class ContactInformation
    {
        private const string MimeLines = "Content-Type: text/x-vcard\r\nCHARSET=UTF-8\r\nprofile=vCard\r\n";

        /// <summary>Text properties and their vCard line: name and the type it is marked with (none for the plain one).</summary>
        private static readonly (string Property, string Name, string Type)[] VcardLines =
        {
            ("Telephone", "TEL", null), ("MobileTelephone", "TEL", "CELL"), ("WorkTelephone", "TEL", "WORK"),
            ("Email", "EMAIL", null), ("WorkEmail", "EMAIL", "WORK"), ("Url", "URL", null),
            ("CompanyName", "ORG", null), ("JobTitle", "TITLE", null), ("Notes", "NOTE", null)
        };

        public string FamilyName { get { return Name("FamilyName"); } set { SetName("FamilyName", value); } }
        public string GivenName { get { return Name("GivenName"); } set { SetName("GivenName", value); } }

        private string Name(string key)
        {
            return properties.TryGetValue(key, out object value) ? value as string : null;
        }

        private void SetName(string key, string value)
        {
            if (value == null) properties.Remove(key);
            else properties[key] = value;
        }

        /// <summary>Original and Version2_1 write a vCard 2.1, Version3 a vCard 3.0.</summary>
        public Task<IRandomAccessStream> ToVcardAsync(VCardFormat format)
        {
            StringBuilder card = new StringBuilder(MimeLines);
            card.Append("BEGIN:VCARD\r\nVERSION:").Append(format == VCardFormat.Version3 ? "3.0" : "2.1").Append("\r\n");
            card.Append("N:").Append(Escape(FamilyName)).Append(';').Append(Escape(GivenName)).Append(";;;\r\n");
            card.Append("FN:").Append(Escape(((GivenName ?? "") + " " + (FamilyName ?? "")).Trim())).Append("\r\n");
            foreach (var line in VcardLines)
                if (properties.TryGetValue(line.Property, out object value) && value is string text && text.Length > 0)
                    card.Append(line.Name).Append(line.Type == null ? "" : ";" + line.Type).Append(':').Append(Escape(text)).Append("\r\n");
            card.Append("END:VCARD\r\n");
            return Task.FromResult<IRandomAccessStream>(new StreamAdapter(new MemoryStream(Encoding.UTF8.GetBytes(card.ToString()))));
        }

        public static async Task<ContactInformation> ParseVcardAsync(IInputStream vcard)
        {
            MemoryStream all = new MemoryStream();
            byte[] chunk = new byte[4096];
            IBuffer buffer = chunk.AsBuffer();
            while ((await vcard.ReadAsync(buffer, (uint)chunk.Length, InputStreamOptions.None)).Length > 0) all.Write(chunk, 0, (int)buffer.Length);
            // Folded lines go on after a line break and a space or tab.
            string text = Encoding.UTF8.GetString(all.ToArray()).Replace("\r\n ", "").Replace("\r\n\t", "");
            if (text.IndexOf("BEGIN:VCARD", StringComparison.OrdinalIgnoreCase) < 0) throw new ArgumentException("The stream holds no vCard.");
            ContactInformation contact = new ContactInformation();
            foreach (string line in text.Split('\n'))
            {
                int colon = line.IndexOf(':');
                if (colon < 0) continue;
                string[] head = line.Substring(0, colon).ToUpperInvariant().Split(';');
                if (head[0] != "N")
                {
                    var known = Array.FindLast(VcardLines, l => l.Name == head[0] && (l.Type == null || Array.Exists(head, h => h.Contains(l.Type))));
                    if (known.Property != null && !contact.properties.ContainsKey(known.Property))
                        contact.properties[known.Property] = string.Join(";", Components(line.Substring(colon + 1).TrimEnd('\r')));
                    continue;
                }
                List<string> parts = Components(line.Substring(colon + 1).TrimEnd('\r'));
                contact.FamilyName = parts[0];
                contact.GivenName = parts.Count > 1 ? parts[1] : "";
            }
            return contact;
        }

        private static string Escape(string value)
        {
            return (value ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\n", "\\n");
        }

        /// <summary>The parts of a structured value: split at each ';' that no backslash escapes, then unescaped.</summary>
        private static List<string> Components(string value)
        {
            List<string> parts = new List<string>();
            StringBuilder part = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length) part.Append(char.ToLowerInvariant(value[++i]) == 'n' ? '\n' : value[i]);
                else if (value[i] == ';') { parts.Add(part.ToString()); part.Clear(); }
                else part.Append(value[i]);
            }
            parts.Add(part.ToString());
            return parts;
        }
    }
}
