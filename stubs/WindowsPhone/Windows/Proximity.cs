// Stand-in of Windows.Networking.Proximity: the phone's NFC device, which the phone host drives with tags and peers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading;
using Windows.Storage.Streams;
using PhoneStandIn;

namespace Windows.Networking.Proximity
{
    public delegate void MessageReceivedHandler(ProximityDevice sender, ProximityMessage message);
    public delegate void MessageTransmittedHandler(ProximityDevice sender, long messageId);
    public delegate void DeviceArrivedEventHandler(ProximityDevice sender);
    public delegate void DeviceDepartedEventHandler(ProximityDevice sender);

    public sealed class ProximityMessage
    {
        internal ProximityMessage(string type, byte[] data, long id) { MessageType = type; Data = data.AsBuffer(); SubscriptionId = id; }
        public string MessageType { get; private set; }
        public IBuffer Data { get; private set; }
        public long SubscriptionId { get; private set; }
        public string DataAsString { get { return Encoding.Unicode.GetString(Data.ToArray()).TrimEnd('\0'); } }
    }

    public sealed class ProximityDevice
    {
        private class Subscription { public long Id; public string Type; public MessageReceivedHandler Handler; }
        private class Publication { public long Id; public string Type; public byte[] Data; public MessageTransmittedHandler Handler; public object SentTo; }

        private static ProximityDevice current;
        private readonly List<Subscription> subscriptions = new List<Subscription>();
        private readonly List<Publication> publications = new List<Publication>();
        private long nextId = 1;

        /// <summary>What is near the phone: null, a tag, or another phone.</summary>
        internal NearTag Tag;
        internal bool PeerNear;
        private object arrival;

        static ProximityDevice()
        {
            Handset.ResetHandlers += () => current = null;
        }

        public static ProximityDevice GetDefault()
        {
            if (!Handset.NfcOn) return null;
            return current ?? (current = new ProximityDevice());
        }

        internal static ProximityDevice Existing { get { return current; } }

        /// <summary>
        /// A fixed id in this stub, whereas the phone gives the DeviceInformation id of its
        /// proximity hardware.
        /// </summary>
        public string DeviceId { get { return "NFC0"; } }
        /// <summary>
        /// A fixed size in this stub, whereas the phone reports the largest message that its own
        /// proximity hardware supports.
        /// </summary>
        public uint MaxMessageBytes { get { return 10240; } }

        public event DeviceArrivedEventHandler DeviceArrived;
        public event DeviceDepartedEventHandler DeviceDeparted;

        public long SubscribeForMessage(string messageType, MessageReceivedHandler messageReceivedHandler)
        {
            long id;
            lock (subscriptions)
            {
                id = nextId++;
                subscriptions.Add(new Subscription { Id = id, Type = messageType, Handler = messageReceivedHandler });
            }
            return id;
        }

        public void StopSubscribingForMessage(long subscriptionId)
        {
            lock (subscriptions) subscriptions.RemoveAll(s => s.Id == subscriptionId);
        }

        public long PublishMessage(string messageType, string message)
        {
            return PublishMessage(messageType, message, null);
        }

        public long PublishMessage(string messageType, string message, MessageTransmittedHandler messageTransmittedHandler)
        {
            return Publish(messageType, Encoding.Unicode.GetBytes(message + "\0"), messageTransmittedHandler);
        }

        public long PublishBinaryMessage(string messageType, IBuffer message)
        {
            return PublishBinaryMessage(messageType, message, null);
        }

        public long PublishBinaryMessage(string messageType, IBuffer message, MessageTransmittedHandler messageTransmittedHandler)
        {
            return Publish(messageType, message.ToArray(), messageTransmittedHandler);
        }

        public void StopPublishingMessage(long messageId)
        {
            lock (publications) publications.RemoveAll(p => p.Id == messageId);
        }

        /// <summary>
        /// This stub accepts any message type, whereas the phone throws an ArgumentException for a
        /// type that it does not support.
        /// </summary>
        private long Publish(string type, byte[] data, MessageTransmittedHandler handler)
        {
            Publication p;
            lock (publications)
            {
                p = new Publication { Id = nextId++, Type = type, Data = data, Handler = handler };
                publications.Add(p);
            }
            // Like the phone's, a publication reaches what is near after the call has returned its id.
            if (Tag != null || PeerNear) global::System.Windows.Threading.Dispatcher.Enqueue(() => Driver.OffUi(() => Transmit(p)));
            return p.Id;
        }

        /// <summary>Hands a publication to what is near: a tag is written, a phone receives it.</summary>
        private void Transmit(Publication p)
        {
            lock (publications)
            {
                if (!publications.Contains(p) || p.SentTo == arrival) return;
                p.SentTo = arrival;
            }
            bool toTag = p.Type.EndsWith(":WriteTag") || p.Type.Contains(":WriteTag.") || p.Type == "SetTagReadOnly";
            if (toTag && Tag != null)
            {
                if (!Tag.Write(p.Type, p.Data)) return;
            }
            else if (!toTag && PeerNear)
                Handset.Print("pushed", p.Type + " " + Convert.ToHexString(p.Data));
            else return;
            p.Handler?.Invoke(this, p.Id);
        }

        internal void Arrive()
        {
            arrival = new object();
            DeviceArrived?.Invoke(this);
            if (Tag != null && Tag.Ndef.Length > 0) Deliver(Tag.Ndef);
            if (Tag != null && !Tag.ReadOnly) Deliver("WriteableTag", BitConverter.GetBytes(Tag.Capacity));
            List<Publication> pending;
            lock (publications) pending = publications.ToList();
            foreach (Publication p in pending) Transmit(p);
        }

        internal void Depart()
        {
            DeviceDeparted?.Invoke(this);
        }

        /// <summary>Delivers an NDEF message to the subscriptions for it, as the phone's NFC stack sorts it.</summary>
        internal void Deliver(byte[] ndef)
        {
            Deliver("NDEF", ndef);
            foreach (KeyValuePair<string, byte[]> m in NdefReader.PlatformMessages(ndef)) Deliver(m.Key, m.Value);
        }

        private void Deliver(string type, byte[] data)
        {
            List<Subscription> matching;
            lock (subscriptions) matching = subscriptions.Where(s => s.Type == type).ToList();
            foreach (Subscription s in matching) s.Handler(this, new ProximityMessage(type, data, s.Id));
        }
    }

    /// <summary>A tag the host holds to the phone.</summary>
    internal sealed class NearTag
    {
        public byte[] Ndef;
        public int Capacity;
        public bool ReadOnly;
        private bool tooSmall;

        /// <summary>A lock follows the message written with it: a tag too small for that message stays as it is.</summary>
        public bool Write(string type, byte[] data)
        {
            if (ReadOnly) return false;
            if (type == "SetTagReadOnly")
            {
                if (tooSmall) return false;
                ReadOnly = true;
                Handset.Print("tag locked", "read-only");
                return true;
            }
            byte[] ndef = type.StartsWith("NDEF") ? data : NdefReader.FromPlatform(type, data);
            tooSmall = ndef != null && ndef.Length > Capacity;
            if (ndef == null || ndef.Length > Capacity) return false;
            Ndef = ndef;
            Handset.Print("tag written", Convert.ToHexString(ndef));
            return true;
        }
    }

    /// <summary>The phone's own reading of NDEF records into its platform message types (WindowsUri, WindowsMime).</summary>
    internal static class NdefReader
    {
        private static readonly string[] UriPrefixes =
        {
            "", "http://www.", "https://www.", "http://", "https://", "tel:", "mailto:", "ftp://anonymous:anonymous@", "ftp://ftp.",
            "ftps://", "sftp://", "smb://", "nfs://", "ftp://", "dav://", "news:", "telnet://", "imap:", "rtsp://", "urn:", "pop:",
            "sip:", "sips:", "tftp:", "btspp://", "btl2cap://", "btgoep://", "tcpobex://", "irdaobex://", "file://", "urn:epc:id:",
            "urn:epc:tag:", "urn:epc:pat:", "urn:epc:raw:", "urn:epc:", "urn:nfc:"
        };

        private static IEnumerable<(int tnf, string type, byte[] payload)> Records(byte[] m)
        {
            int i = 0;
            while (i < m.Length)
            {
                byte h = m[i++];
                int typeLen = m[i++];
                int payloadLen;
                if ((h & 0x10) != 0) payloadLen = m[i++];
                else { payloadLen = (m[i] << 24) | (m[i + 1] << 16) | (m[i + 2] << 8) | m[i + 3]; i += 4; }
                int idLen = (h & 0x08) != 0 ? m[i++] : 0;
                string type = Encoding.ASCII.GetString(m, i, typeLen);
                i += typeLen + idLen;
                byte[] payload = new byte[payloadLen];
                Array.Copy(m, i, payload, 0, payloadLen);
                i += payloadLen;
                yield return (h & 0x07, type, payload);
                if ((h & 0x40) != 0) yield break;
            }
        }

        public static IEnumerable<KeyValuePair<string, byte[]>> PlatformMessages(byte[] ndef)
        {
            List<KeyValuePair<string, byte[]>> found = new List<KeyValuePair<string, byte[]>>();
            try
            {
                foreach ((int tnf, string type, byte[] payload) in Records(ndef))
                {
                    if (tnf == 1 && type == "U" && payload.Length > 0)
                    {
                        string uri = (payload[0] < UriPrefixes.Length ? UriPrefixes[payload[0]] : "") + Encoding.UTF8.GetString(payload, 1, payload.Length - 1);
                        found.Add(new KeyValuePair<string, byte[]>("WindowsUri", Encoding.Unicode.GetBytes(uri + "\0")));
                    }
                    else if (tnf == 2)
                    {
                        found.Add(new KeyValuePair<string, byte[]>("WindowsMime." + type, payload));
                        byte[] withType = new byte[256 + payload.Length];
                        Encoding.ASCII.GetBytes(type).CopyTo(withType, 0);
                        payload.CopyTo(withType, 256);
                        found.Add(new KeyValuePair<string, byte[]>("WindowsMime", withType));
                    }
                }
            }
            catch (IndexOutOfRangeException)
            {
            }
            catch (ArgumentException)
            {
            }
            return found;
        }

        /// <summary>The NDEF message a platform publication writes to a tag.</summary>
        public static byte[] FromPlatform(string type, byte[] data)
        {
            if (type.StartsWith("WindowsUri"))
            {
                byte[] uri = Encoding.UTF8.GetBytes(Encoding.Unicode.GetString(data).TrimEnd('\0'));
                return Record(1, "U", new byte[] { 0 }.Concat(uri).ToArray());
            }
            if (type == "LaunchApp:WriteTag")
            {
                // "arguments\tplatform\tapp id[\tplatform\tapp id...]" as the phone's LaunchApp record: two bytes of platform
                // count, each platform with one length byte and its app id with two, then the arguments with two.
                string[] parts = Encoding.Unicode.GetString(data).TrimEnd('\0').Split('\t');
                List<byte> payload = new List<byte> { (byte)(parts.Length / 2 >> 8), (byte)(parts.Length / 2) };
                for (int i = 1; i <= parts.Length; i++)
                {
                    byte[] b = Encoding.UTF8.GetBytes(parts[i % parts.Length]);
                    if (i % 2 == 0 || i == parts.Length) payload.Add((byte)(b.Length >> 8));
                    payload.Add((byte)b.Length);
                    payload.AddRange(b);
                }
                return Record(4, "windows.com:LaunchApp", payload.ToArray());
            }
            if (type.StartsWith("WindowsMime:WriteTag."))
                return Record(2, type.Substring("WindowsMime:WriteTag.".Length), data);
            return null;
        }

        private static byte[] Record(int tnf, string type, byte[] payload)
        {
            bool shortRecord = payload.Length < 256;
            List<byte> r = new List<byte> { (byte)(0xC0 | (shortRecord ? 0x10 : 0) | tnf), (byte)type.Length };
            if (shortRecord) r.Add((byte)payload.Length);
            else r.AddRange(new[] { (byte)(payload.Length >> 24), (byte)(payload.Length >> 16), (byte)(payload.Length >> 8), (byte)payload.Length });
            r.AddRange(Encoding.ASCII.GetBytes(type));
            r.AddRange(payload);
            return r.ToArray();
        }
    }
}
