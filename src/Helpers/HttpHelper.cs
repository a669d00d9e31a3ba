/*
 * Talks to the management server at the ServerURL of the registry. Bodies are JSON written and
 * read with DataContractJsonSerializer. Nothing throws out of here: any failure comes back as a
 * response whose Error holds the message and the exception.
 */
using DalnoRen.An.Client.WinApp.Model.Internal;
using DalnoRen.An.Client.WinApp.Model.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;

namespace DalnoRen.An.Client.WinApp.Helpers
{
    public class HttpHelper
    {
        /// <summary>
        /// 位置情報ログを送信します。
        /// </summary>
        /// <param name="locs">送信する位置情報</param>
        public static Responce SetWindowsLocationLog(List<Location> locs)
        {
            return Send<Responce>("SetWindowsLocationLog", mobile =>
            {
                return new SetWindowsLocationLogRequest
                {
                    Header = new Header { Company = mobile.CompanyId, Mobile = int.Parse(mobile.DeviceId), Auth = mobile.AuthKey },
                    Data = locs.Select(x => new LocationLog
                    {
                        LogTime = x.LogTime,
                        UtcOffset = x.UtcOffset,
                        Address = x.Address,
                        Accuracy = x.Accuracy.ToString(CultureInfo.InvariantCulture),
                        Longitude = x.Longitude.ToString(CultureInfo.InvariantCulture),
                        Latitude = x.Latitude.ToString(CultureInfo.InvariantCulture),
                        Altitude = x.Altitude.ToString(CultureInfo.InvariantCulture)
                    }).ToList()
                };
            });
        }

        /// <summary>
        /// 逆ジオコーディングの結果を取得します。
        /// </summary>
        public static GeocodeResponse Geocode(double latitude, double longitude)
        {
            return Send<GeocodeResponse>("geocode?latlng=" + latitude.ToString(CultureInfo.InvariantCulture)
                + "," + longitude.ToString(CultureInfo.InvariantCulture), null);
        }

        /// <summary>
        /// リクエストを送信し、応答を読み込みます。
        /// </summary>
        /// <param name="api">ServerURL以降のパス</param>
        /// <param name="request">端末情報からPOSTする本文を作る関数（nullはGET）</param>
        private static T Send<T>(string api, Func<Mobile, object> request) where T : Responce, new()
        {
            try
            {
                var mobile = RegistryHelper.LoadMobile();
                var url = mobile.ServerURL + api;
                byte[] body = null;
                if (request != null)
                {
                    var data = request(mobile);
                    using (var stream = new MemoryStream())
                    {
                        new DataContractJsonSerializer(data.GetType()).WriteObject(stream, data);
                        body = stream.ToArray();
                    }
                }

                byte[] reply;
                try
                {
                    reply = Request(url, body);
                }
                catch (WebException ex)
                {
                    // 応答があればサーバーには到達している
                    RegistryHelper.SaveIsNetworkStatus(ex.Response == null ? 0 : 1);
                    throw;
                }
                RegistryHelper.SaveIsNetworkStatus(1);

                using (var stream = new MemoryStream(reply))
                {
                    return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
                }
            }
            catch (Exception ex)
            {
                return new T { Error = new Error { Message = ex.Message, exp = ex } };
            }
        }

        /// <summary>
        /// 設定されたプロキシを通してリクエストを送信します。
        /// </summary>
        private static byte[] Request(string url, byte[] body)
        {
            var proxy = RegistryHelper.LoadProxy();
            var credentials = proxy.IsProxyUserSetting ? new NetworkCredential(proxy.ProxyUserId, proxy.ProxyUserPassword) : null;

            // 明示的なプロキシ設定
            if (proxy.ProxyEnable)
            {
                return Request(url, body, new WebProxy(proxy.ProxyAddress, proxy.ProxyPort), credentials);
            }

            var proxyApi = RegistryHelper.LoadProxyApi();
            if (!proxyApi.HasProxySetting)
            {
                return Request(url, body, null, null);
            }

            // 取得済みのモードのプロキシ（NONEは直接）
            var proxies = new Dictionary<ProxyApi.GeoProxyMode, WebProxy> { { ProxyApi.GeoProxyMode.NONE, null } };
            if (proxyApi.ProxyAutoDetectGetFlag && proxyApi.ProxyAutoDetect && !string.IsNullOrEmpty(proxyApi.ProxyAutoDetectUrl))
            {
                proxies[ProxyApi.GeoProxyMode.AUTODETECT] = new WebProxy(proxyApi.ProxyAutoDetectUrl);
            }
            if (proxyApi.ProxyAutoConfigGetFlag && !string.IsNullOrEmpty(proxyApi.ProxyAutoConfigProxyUrl))
            {
                proxies[ProxyApi.GeoProxyMode.CONFIGURL] = new WebProxy(proxyApi.ProxyAutoConfigProxyUrl);
            }
            if (proxyApi.ProxyServerGetFlag && !string.IsNullOrEmpty(proxyApi.ProxyServerUrl))
            {
                // 除外リストの空の項目はすべてを除外してしまうため、空のときは渡さない
                var bypassList = string.IsNullOrEmpty(proxyApi.ProxyServerBypass) ? null : proxyApi.GetServerBypassList;
                proxies[ProxyApi.GeoProxyMode.SERVER] = new WebProxy(proxyApi.ProxyServerUrl, false, bypassList);
            }

            // 最後に使用したモード、残りのモード、プロキシ無しの順に試し、つながったモードを保存する
            var modes = new[] { (ProxyApi.GeoProxyMode)proxyApi.ProxyLastUseMode, ProxyApi.GeoProxyMode.AUTODETECT,
                                ProxyApi.GeoProxyMode.CONFIGURL, ProxyApi.GeoProxyMode.SERVER, ProxyApi.GeoProxyMode.NONE };
            WebException error = null;
            foreach (var mode in modes.Distinct().Where(proxies.ContainsKey))
            {
                try
                {
                    var reply = Request(url, body, proxies[mode], credentials);
                    RegistryHelper.SaveProxySuccessMode((int)mode);
                    return reply;
                }
                catch (WebException ex)
                {
                    error = ex;
                }
            }
            throw error;
        }

        /// <summary>
        /// 指定したプロキシ（nullは直接）でリクエストを送信します。
        /// </summary>
        private static byte[] Request(string url, byte[] body, WebProxy proxy, ICredentials credentials)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            if (proxy != null)
            {
                proxy.Credentials = credentials;
            }
            request.Proxy = proxy;
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = "application/json; charset=utf-8";
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }

            using (var response = request.GetResponse())
            using (var stream = response.GetResponseStream())
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
