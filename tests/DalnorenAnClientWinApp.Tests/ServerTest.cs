using AnServer;
using DalnoRen.An.Client.WinApp.Helpers;
using DalnoRen.An.Client.WinApp.Model.Internal;
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

// The tests share the registry, the SQLite file and the report folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalnoRen.An.Client.WinApp.Tests
{
    /// <summary>
    /// Starts the stand-in server, which writes the registry anew, on an empty database.
    /// </summary>
    public abstract class ServerTest : IDisposable
    {
        private const string Settings = "[Server]\nAuthKey=0123456789abcdef\nRevoked=0\n"
            + "[Profile]\nServerURL=http://127.0.0.1:18931/\nCompanyId=C0001\nDeviceId=1001\n"
            + "[AssetConfig]\nIsGetLocationLog=1\n";

        protected static readonly string ReportDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
            + @"\MOTEX\DalnoRenAnClient\Reports\LocationModule";

        protected static readonly string ReportName = DateTime.UtcNow.ToString("yyyyMMdd") + "_C0001_1001_L.log";

        private static readonly string ReportFile = ReportDir + @"\" + ReportName;

        private long _reportStart;

        protected Server Server { get; private set; }

        /// <summary>
        /// Starts the server with the default settings followed by the given lines.
        /// </summary>
        protected void Start(params string[] settings)
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, Settings + string.Join("\n", settings));
            Server = new Server(file);
            File.Delete(file);
            File.Delete(DBHelper.GetDbFile());
            _reportStart = File.Exists(ReportFile) ? new FileInfo(ReportFile).Length : 0;
        }

        protected static void Store(DateTime logTime, string address)
        {
            DBHelper.InsertLocation(new Location { LogTime = logTime, UtcOffset = 540, Address = address, Latitude = 35.5, Longitude = 139.25 });
        }

        /// <summary>
        /// The report log's lines written since Start.
        /// </summary>
        protected string[] ReportLines()
        {
            if (!File.Exists(ReportFile))
                return new string[0];
            var text = File.ReadAllBytes(ReportFile).Skip((int)_reportStart).ToArray();
            return Encoding.UTF8.GetString(text).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        public void Dispose()
        {
            Server?.Dispose();
        }
    }
}
