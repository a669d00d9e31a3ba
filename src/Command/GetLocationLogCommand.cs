using System;
using System.Device.Location;
using System.Linq;

using DalnoRen.An.Client.WinApp.Helpers;
using DalnoRen.An.Client.WinApp.Model.Internal;

namespace DalnoRen.An.Client.WinApp.Command
{
    public class GetLocationLogCommand : IExecuteCommand
    {
        // 位置情報の取得を待つ時間
        internal static readonly TimeSpan START_TIMEOUT = TimeSpan.FromSeconds(30);

        private readonly LocationSettings _settings;

        public GetLocationLogCommand(LocationSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// 位置情報を取得して保存します。
        /// </summary>
        public void Execute()
        {
            var accuracy = (GeoPositionAccuracy)Enum.Parse(typeof(GeoPositionAccuracy), _settings.DesiredAccuracy);
            GeoCoordinate coord;
            using (var watcher = new GeoCoordinateWatcher(accuracy))
            {
                watcher.MovementThreshold = _settings.MovementThreshold;
                if (!watcher.TryStart(false, START_TIMEOUT) || watcher.Position.Location.IsUnknown)
                {
                    ReportLogHelper.Execute("W", "GetLocationLogCommand", "Execute", "Location is unknown. Permission: " + watcher.Permission);
                    return;
                }
                coord = watcher.Position.Location;
            }

            var location = new Location
            {
                LogTime = DateTime.UtcNow,
                UtcOffset = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                Latitude = coord.Latitude,
                Longitude = coord.Longitude,
                Altitude = coord.Altitude,
                Accuracy = coord.HorizontalAccuracy,
                Address = GetAddress(coord)
            };
            DBHelper.InsertLocation(location);

            // 最終位置情報は今回の1件のみ
            using (var conn = DBHelper.Connect())
            {
                DBHelper.BeginTransaction(conn);
                DBHelper.DeleteAll<LastLocation>(conn);
                DBHelper.Insert(conn, new LastLocation
                {
                    LogTime = location.LogTime,
                    UtcOffset = location.UtcOffset,
                    Latitude = location.Latitude,
                    Longitude = location.Longitude,
                    Altitude = location.Altitude,
                    Accuracy = location.Accuracy,
                    Address = location.Address
                });
                DBHelper.Commit(conn);
            }

            RegistryHelper.SaveGetLatestLocationDateTime(DateTime.UtcNow);
        }

        /// <summary>
        /// 逆ジオコーディングで住所を取得します（失敗時はnull）。
        /// </summary>
        private string GetAddress(GeoCoordinate coord)
        {
            var res = HttpHelper.Geocode(coord.Latitude, coord.Longitude);
            if (res.Error != null)
            {
                ReportLogHelper.Execute("E", "GetLocationLogCommand", "GetAddress", res.Error.Code + "," + res.Error.Message);
                return null;
            }
            return res.Result == null ? null : res.Result.Select(x => x.AnFormattedAddress).FirstOrDefault();
        }
    }
}
