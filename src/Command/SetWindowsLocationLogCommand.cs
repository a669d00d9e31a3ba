using System;
using System.Collections.Generic;
using System.Linq;

using DalnoRen.An.Client.WinApp.Model.Internal;
using DalnoRen.An.Client.WinApp.Model.Json;
using DalnoRen.An.Client.WinApp.Helpers;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Reflection;

namespace DalnoRen.An.Client.WinApp.Command
{
    public class SetWindowsLocationLogCommand : IExecuteCommand
    {
        private const int LIMIT_LOADLOCATIONLOG_COUNT = 100;

        // 便宜的にレポートログで使うのでクラスフィールド化
        private string _className;
        private string _methodName;
        private string _message;


        public void Execute()
        {

            var locs = DBHelper.LoadLocations(LIMIT_LOADLOCATIONLOG_COUNT);
            if (locs == null || !locs.Any())
            {
                ReportLogHelper.Execute("D", "SetWindowsLocationLogCommand", "Execute", "None LocationLog.");
                return;
            }

            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                _className = GetType().Name;
                _methodName = MethodBase.GetCurrentMethod().Name;
                ReportLogHelper.Execute("E", _className, _methodName, "Network is not Available. SendLocation Do not run.");
                return;
            }

            SendLocation(locs);

        }

        /// <summary>
        /// Locationを送信をします。
        /// </summary>
        /// <param name="locs">送信する位置情報</param>
        private void SendLocation(List<Location> locs)
        {
            _className = GetType().Name;
            _methodName = MethodBase.GetCurrentMethod().Name;

            var restMsg = HttpHelper.SetWindowsLocationLog(locs);

            // エラー時
            if (restMsg.Error != null)
            {
                if (Consts.RES_ERRORCODE_RESTRICTED.Equals(restMsg.Error.Code))
                {
                    DBHelper.ExecuteRestricted();
                }

                _message = restMsg.Error.Code + "," + restMsg.Error.exp + "," + restMsg.Error.Message + "," + restMsg.Error.Trace;

                ReportLogHelper.Execute("E", _className, _methodName, _message);

                return;
            }

            // 送信成功時
            ReportLogHelper.Execute("I", _className, _methodName, "result: true");

            using (var conn = DBHelper.Connect())
            {
                var delTms = locs.Select(x => x.LogTime);
                DBHelper.BeginTransaction(conn);
                foreach (var delTm in delTms)
                {
                    DBHelper.Delete<Location>(conn, delTm);
                }
                DBHelper.Commit(conn);
            }

            RegistryHelper.SaveSendLatestLocationDateTime(DateTime.UtcNow);

        }

    }
}
