/*
 * Stand-in for the management server, and for the agent that writes the server's settings to this
 * machine's registry. Started with a settings file (settings.ini beside this file), it writes
 * the registry values that the program reads, then serves HTTP on 127.0.0.1 at the port of
 * ServerURL: SetWindowsLocationLog checks company, device and auth key (else error code 2),
 * answers code 8 when the device is marked revoked, and otherwise records and prints every
 * entry it received and answers no error. geocode?latlng=LAT,LNG answers with the nearest entry
 * of places.txt, as a Google-style reverse-geocoding reply with address components.
 */
using DalnoRen.An.Client.WinApp.Helpers;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace AnServer
{
    public class Server : IDisposable
    {
        private const string RegistryKey = @"SOFTWARE\RALBEREX\DalnoRen An Client\CurrentVersion";

        private static readonly Dictionary<string, string> SectionKeys = new Dictionary<string, string>
        {
            { "Profile", @"\Profile" },
            { "OperationSet", @"\OperationSet" },
            { "BusinessHour", @"\OperationSet\BusinessHour" },
            { "AssetConfig", @"\OperationSet\AssetConfig" },
        };

        private readonly Dictionary<string, Dictionary<string, string>> _settings;
        private readonly TcpListener _listener;

        /// <summary>
        /// Every entry received, as its JSON keys and values.
        /// </summary>
        public List<Dictionary<string, string>> Entries { get; } = new List<Dictionary<string, string>>();

        public static void Main(string[] args)
        {
            using (var server = new Server(args[0]))
            {
                Console.WriteLine("Listening on " + server._listener.LocalEndpoint + " for " + server._settings["Profile"]["ServerURL"]);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public Server(string settingsFile)
        {
            _settings = ReadSettings(settingsFile);
            WriteRegistry();
            _listener = new TcpListener(IPAddress.Loopback, new Uri(_settings["Profile"]["ServerURL"]).Port);
            _listener.Start();
            new Thread(() => Serve(_listener, Answer)) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private static Dictionary<string, Dictionary<string, string>> ReadSettings(string file)
        {
            var settings = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> section = null;
            foreach (var line in File.ReadAllLines(file).Select(x => x.Trim()))
            {
                if (line.StartsWith("[") && !settings.TryGetValue(line.Trim('[', ']'), out section))
                    settings[line.Trim('[', ']')] = section = new Dictionary<string, string>();
                else if (line.Contains("=") && !line.StartsWith(";"))
                    section[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            }
            return settings;
        }

        /// <summary>
        /// Writes the settings as the agent would on a fresh install: the key is emptied first.
        /// </summary>
        private void WriteRegistry()
        {
            Registry.LocalMachine.DeleteSubKeyTree(RegistryKey, false);
            var profile = _settings["Profile"];
            profile["AccessToken"] = CryptHelper.Encrypt(_settings["Server"]["AuthKey"]);

            foreach (var section in SectionKeys.Where(x => _settings.ContainsKey(x.Key)))
            {
                // Mono keeps the registry in files: flush, so that the program reads these values.
                using (var key = Registry.LocalMachine.CreateSubKey(RegistryKey + section.Value))
                {
                    foreach (var value in _settings[section.Key])
                    {
                        object data = value.Value;
                        int number;
                        if (value.Key == "Holidays" || value.Key == "BusinessDays")
                            data = value.Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        else if (value.Key == "ProxyUserPassword")
                            data = Encoding.Unicode.GetBytes(value.Value);
                        else if (int.TryParse(value.Value, out number))
                            data = number;
                        key.SetValue(value.Key, data);
                    }
                    key.Flush();
                }
            }
        }

        /// <summary>
        /// Answers the listener's connections one at a time until it is stopped.
        /// </summary>
        public static void Serve(TcpListener listener, Action<Stream> answer)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                using (client)
                using (var stream = client.GetStream())
                {
                    try
                    {
                        answer(stream);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Request failed: " + ex.Message);
                    }
                }
            }
        }

        private void Answer(Stream stream)
        {
            var reply = Encoding.UTF8.GetBytes(Handle(stream));
            var head = "HTTP/1.1 200 OK\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(head), 0, head.Length);
            stream.Write(reply, 0, reply.Length);
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            for (int c = stream.ReadByte(); c != '\n'; c = stream.ReadByte())
            {
                if (c < 0)
                    throw new IOException("Connection closed");
                if (c != '\r')
                    line.Append((char)c);
            }
            return line.ToString();
        }

        /// <summary>
        /// Reads one HTTP request: returns its request line, and gives its headers and body.
        /// </summary>
        public static string ReadRequest(Stream stream, out Dictionary<string, string> headers, out byte[] body)
        {
            var request = ReadLine(stream);
            headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (var line = ReadLine(stream); line.Length > 0; line = ReadLine(stream))
                headers[line.Substring(0, line.IndexOf(':'))] = line.Substring(line.IndexOf(':') + 1).Trim();

            body = new byte[headers.ContainsKey("Content-Length") ? int.Parse(headers["Content-Length"]) : 0];
            if (headers.ContainsKey("Expect") && body.Length > 0)
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"), 0, 25);
            for (int read = 0; read < body.Length; )
                read += stream.Read(body, read, body.Length - read);
            return request;
        }

        /// <summary>
        /// Reads one request and returns the JSON reply.
        /// </summary>
        private string Handle(Stream stream)
        {
            Dictionary<string, string> headers;
            byte[] body;
            var target = ReadRequest(stream, out headers, out body).Split(' ')[1];
            var uri = new Uri(new Uri("http://localhost/"), target);
            if (uri.AbsolutePath.EndsWith("/SetWindowsLocationLog"))
                return SetWindowsLocationLog(body);
            if (uri.AbsolutePath.EndsWith("/geocode"))
                return Geocode(Uri.UnescapeDataString(uri.Query.Substring(uri.Query.IndexOf("latlng=") + 7)).Split(','));
            return "{\"error\":{\"code\":404,\"message\":\"Unknown API: " + uri.AbsolutePath + "\"}}";
        }

        private string SetWindowsLocationLog(byte[] body)
        {
            var request = XElement.Load(JsonReaderWriterFactory.CreateJsonReader(body, XmlDictionaryReaderQuotas.Max));
            var header = request.Element("header");
            var profile = _settings["Profile"];
            if (header == null
                || (string)header.Element("company") != profile["CompanyId"]
                || (string)header.Element("mobile") != profile["DeviceId"]
                || !string.Equals((string)header.Element("auth"), _settings["Server"]["AuthKey"], StringComparison.OrdinalIgnoreCase))
            {
                Console.WriteLine("Refused: wrong company, device or auth key");
                return "{\"error\":{\"code\":2,\"message\":\"Mobile error\"}}";
            }

            if (_settings["Server"]["Revoked"] == "1")
            {
                Console.WriteLine("Refused: the device is revoked");
                return "{\"error\":{\"code\":8,\"message\":\"Restricted\"}}";
            }

            foreach (var item in request.Element("data").Elements())
            {
                var entry = item.Elements().ToDictionary(x => x.Name.LocalName, x => (string)x);
                lock (Entries)
                    Entries.Add(entry);
                Console.WriteLine("Entry from " + header.Element("company").Value + "/" + header.Element("mobile").Value + ": "
                    + string.Join(", ", entry.Select(x => x.Key + "=" + x.Value)));
            }
            return "{}";
        }

        private static string Geocode(string[] latlng)
        {
            double latitude = double.Parse(latlng[0], CultureInfo.InvariantCulture), longitude = double.Parse(latlng[1], CultureInfo.InvariantCulture);
            var place = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "places.txt"))
                .Where(x => !x.StartsWith("#") && x.Contains(","))
                .Select(x => x.Split(','))
                .OrderBy(x => Math.Pow(double.Parse(x[0], CultureInfo.InvariantCulture) - latitude, 2) + Math.Pow(double.Parse(x[1], CultureInfo.InvariantCulture) - longitude, 2))
                .First();

            // Google lists the components from the narrowest to the country.
            var types = new[] { "country", "administrative_area_level_1", "locality", "sublocality_level_1" };
            var components = Enumerable.Range(2, 4).Reverse().Select(i => "{\"long_name\":" + Quote(place[i]) + ",\"short_name\":"
                + Quote(place[i]) + ",\"types\":[\"" + types[i - 2] + "\",\"political\"]}");
            var address = string.Join(", ", Enumerable.Range(2, 4).Reverse().Select(i => place[i]));
            Console.WriteLine("Geocode " + string.Join(",", latlng) + ": " + address);
            return "{\"results\":[{\"types\":[\"sublocality_level_1\",\"political\"],\"formatted_address\":" + Quote(address)
                + ",\"address_components\":[" + string.Join(",", components) + "]}],\"status\":\"OK\"}";
        }

        private static string Quote(string text)
        {
            return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
