// Stand-in of the internet for the parts: a loopback HTTP and HTTPS proxy that hands each call to the stand-in of the host it names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace PhoneStandIn
{
    /// <summary>The outside web services: one proxy per process on 127.0.0.1, set as WebRequest.DefaultWebProxy.</summary>
    public static class WebServices
    {
        /// <summary>One stand-in per outside host; a host that none serves fails as a missing network would.</summary>
        private static readonly List<WebService> services = new List<WebService> { new UserVoice(), new WindowsPhoneStore(), new StoreCatalogue(), new Spotify(), new AppsTopList(), new Mimvi(), new Foursquare(), new FacebookGraph(), new GooglePlus(), new YouTube(), new GoogleGeocoding() };
        private static readonly object gate = new object();
        private static WebProxy proxy;
        private static X509Certificate2 certificate;

        /// <summary>Starts the proxy once, points WebRequest.DefaultWebProxy at it and accepts its certificate in this process.</summary>
        public static IWebProxy Start()
        {
            lock (gate)
            {
                if (proxy == null)
                {
                    certificate = MakeCertificate();
                    TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                    listener.Start();
                    proxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
                    string ours = certificate.GetCertHashString();
                    // This replaces any earlier validation callback for the whole process. Unlike
                    // a real host, each tunnel presents one self-signed certificate. It passes
                    // only because its hash is accepted here.
                    ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) =>
                        errors == SslPolicyErrors.None || (cert != null && cert.GetCertHashString() == ours);
                    Task.Run(() => Accept(listener));
                }
                WebRequest.DefaultWebProxy = proxy;
                return proxy;
            }
        }

        private static X509Certificate2 MakeCertificate()
        {
            using (RSA key = RSA.Create(2048))
            {
                CertificateRequest request = new CertificateRequest("CN=Web services stand-in", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                using (X509Certificate2 made = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1)))
                    return X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null);
            }
        }

        private static async Task Accept(TcpListener listener)
        {
            while (true)
            {
                TcpClient client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Serve(client));
            }
        }

        /// <summary>Answers the calls of one connection: plain HTTP with absolute URLs, or a CONNECT tunnel then HTTPS.</summary>
        private static async Task Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    string tunnelHost = null;
                    while (true)
                    {
                        List<string> head = ReadHead(stream);
                        if (head == null || head.Count == 0) return;
                        string[] first = head[0].Split(' ');
                        Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (string line in head.Skip(1))
                        {
                            int colon = line.IndexOf(':');
                            if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                        }
                        if (first[0] == "CONNECT")
                        {
                            tunnelHost = first[1].Split(':')[0];
                            if (Find(tunnelHost) == null) { NoNetwork(stream, "CONNECT " + tunnelHost); return; }
                            Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n", null);
                            SslStream ssl = new SslStream(stream);
                            await ssl.AuthenticateAsServerAsync(certificate);
                            stream = ssl;
                            continue;
                        }
                        Uri url = first[1].StartsWith("/") ? new Uri("https://" + tunnelHost + first[1]) : new Uri(first[1]);
                        WebService service = Find(url.Host);
                        if (service == null) { NoNetwork(stream, first[0] + " " + url); return; }
                        if (headers.TryGetValue("Expect", out string expect) && expect.Contains("100-continue"))
                            Write(stream, "HTTP/1.1 100 Continue\r\n\r\n", null);
                        WebCall call = new WebCall { Method = first[0], Url = url, Headers = headers, Body = ReadBody(stream, headers) };
                        WebAnswer answer;
                        try { answer = service.Answer(call); }
                        catch (Exception e) { answer = new WebAnswer { Status = 500, ContentType = "text/plain", Body = e.Message }; }
                        Handset.Print("web", call.Method + " " + url + " -> " + answer.Status);
                        byte[] body = Encoding.UTF8.GetBytes(answer.Body ?? "");
                        // The reason phrase is the HttpStatusCode enum name, such as "NotFound" or
                        // "BadGateway", rather than the spaced phrases real servers send. A code
                        // without an enum name prints as its number.
                        StringBuilder response = new StringBuilder("HTTP/1.1 " + answer.Status + " " + (HttpStatusCode)answer.Status + "\r\n");
                        response.Append("Content-Type: " + answer.ContentType + "\r\nContent-Length: " + body.Length + "\r\n");
                        foreach (KeyValuePair<string, string> h in answer.Headers) response.Append(h.Key + ": " + h.Value + "\r\n");
                        Write(stream, response.Append("\r\n").ToString(), body);
                    }
                }
                catch (Exception e) when (e is IOException || e is System.Security.Authentication.AuthenticationException || e is ObjectDisposedException)
                {
                    // The caller hung up.
                }
            }
        }

        /// <summary>A host no stand-in serves: the caller gets a transport failure and no HTTP answer, as without a network
        /// (a refused tunnel for HTTPS, a reply that is not HTTP for plain HTTP).</summary>
        private static void NoNetwork(Stream stream, string call)
        {
            Handset.Print("web", call + " -> no network");
            Write(stream, call.StartsWith("CONNECT") ? "HTTP/1.1 502 No network\r\nContent-Length: 0\r\n\r\n" : "no network\r\n\r\n", null);
        }

        private static WebService Find(string host)
        {
            return services.FirstOrDefault(s => s.Serves(host.ToLowerInvariant()));
        }

        private static List<string> ReadHead(Stream stream)
        {
            List<string> lines = new List<string>();
            StringBuilder line = new StringBuilder();
            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0) return null;
                if (b == '\r') continue;
                if (b != '\n') { line.Append((char)b); continue; }
                if (line.Length == 0) { if (lines.Count > 0) return lines; continue; }
                lines.Add(line.ToString());
                line.Clear();
            }
        }

        private static string ReadBody(Stream stream, Dictionary<string, string> headers)
        {
            MemoryStream body = new MemoryStream();
            // Only chunked or Content-Length bodies are read. Chunk extensions and trailers are
            // read and discarded, and a body without either header is taken as empty.
            if (headers.TryGetValue("Transfer-Encoding", out string te) && te.Contains("chunked"))
            {
                int size;
                while ((size = int.Parse(ReadLine(stream).Split(';')[0], NumberStyles.HexNumber)) > 0)
                {
                    Copy(stream, body, size);
                    ReadLine(stream);
                }
                while (ReadLine(stream).Length > 0) { }
            }
            else if (headers.TryGetValue("Content-Length", out string length)) Copy(stream, body, int.Parse(length));
            return Encoding.UTF8.GetString(body.ToArray());
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte())
                if (b != '\r') line.Append((char)b);
            return line.ToString();
        }

        private static void Copy(Stream from, Stream to, int count)
        {
            byte[] buffer = new byte[count];
            from.ReadExactly(buffer, 0, count);
            to.Write(buffer, 0, count);
        }

        private static void Write(Stream stream, string head, byte[] body)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(head);
            stream.Write(bytes, 0, bytes.Length);
            if (body != null) stream.Write(body, 0, body.Length);
            stream.Flush();
        }
    }
}
