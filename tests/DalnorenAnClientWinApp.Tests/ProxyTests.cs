using AnServer;
using DalnoRen.An.Client.WinApp.Command;
using DalnoRen.An.Client.WinApp.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace DalnoRen.An.Client.WinApp.Tests
{
    public class ProxyTests : ServerTest
    {
        // The server's host name does not resolve: only a proxy reaches it.
        private const string ServerUrl = "ServerURL=http://anserver.invalid:18931/";

        private static readonly string Credentials = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("taro:secret"));

        /// <summary>
        /// An HTTP proxy on 127.0.0.1 that asks for Basic credentials, records each request it is
        /// then given with those credentials, and answers it itself with no error.
        /// </summary>
        private sealed class TestProxy : IDisposable
        {
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);

            public readonly List<string> Requests = new List<string>();

            public TestProxy()
            {
                _listener.Start();
                new Thread(() => Server.Serve(_listener, Answer)) { IsBackground = true }.Start();
            }

            public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

            public string Url => "http://127.0.0.1:" + Port;

            public void Dispose() => _listener.Stop();

            private void Answer(Stream stream)
            {
                Dictionary<string, string> headers;
                byte[] body;
                var request = Server.ReadRequest(stream, out headers, out body);
                if (!headers.ContainsKey("Proxy-Authorization"))
                {
                    Write(stream, "HTTP/1.1 407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"test\"\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    return;
                }
                lock (Requests)
                    Requests.Add(request + " " + headers["Proxy-Authorization"]);
                Write(stream, "HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\n{}");
            }

            private static void Write(Stream stream, string text) => stream.Write(Encoding.ASCII.GetBytes(text), 0, text.Length);
        }

        [Fact]
        public void AnExplicitProxyCarriesTheUploadWithTheUserAndPassword()
        {
            using (var proxy = new TestProxy())
            {
                Start("[Profile]", ServerUrl, "ProxyEnable=1", "ProxyAddress=127.0.0.1", "ProxyPort=" + proxy.Port,
                      "IsProxyUserSetting=1", "ProxyUserId=taro", "ProxyUserPassword=secret");
                new InitializeCommand().Execute();
                Store(new DateTime(2026, 12, 1, 9, 30, 0), "Tokyo");

                new SetWindowsLocationLogCommand().Execute();

                Assert.Equal("POST http://anserver.invalid:18931/SetWindowsLocationLog HTTP/1.1 " + Credentials, Assert.Single(proxy.Requests));
                Assert.Empty(DBHelper.LoadLocations(-1));
            }
        }

        [Fact]
        public void TheLastUsedModeGoesFirstAndAFailingModeFallsThrough()
        {
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            closed.Stop();
            using (var configProxy = new TestProxy())
            using (var serverProxy = new TestProxy())
            {
                Start("[Profile]", ServerUrl, "IsProxyUserSetting=1", "ProxyUserId=taro", "ProxyUserPassword=secret",
                      "ProxyAutoDetect=1", "ProxyAutoDetectGetFlag=1", "ProxyAutoDetectUrl=http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port,
                      "ProxyAutoConfigGetFlag=1", "ProxyAutoConfigUrl=http://127.0.0.1/proxy.pac", "ProxyAutoConfigProxyUrl=" + configProxy.Url,
                      "ProxyServerGetFlag=1", "ProxyServerUrl=" + serverProxy.Url, "ProxyLastUseMode=3");

                Assert.Null(HttpHelper.Geocode(35.5, 139.25).Error);
                Assert.Single(serverProxy.Requests);
                Assert.Empty(configProxy.Requests);
                Assert.Equal(3, RegistryHelper.LoadProxyApi().ProxyLastUseMode);

                // SERVER and AUTODETECT fail now: CONFIGURL, the next one, works.
                serverProxy.Dispose();
                Assert.Null(HttpHelper.Geocode(35.5, 139.25).Error);
                Assert.Equal("GET http://anserver.invalid:18931/geocode?latlng=35.5,139.25 HTTP/1.1 " + Credentials, Assert.Single(configProxy.Requests));
                Assert.Equal(2, RegistryHelper.LoadProxyApi().ProxyLastUseMode);
            }
        }
    }
}
