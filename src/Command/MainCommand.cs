using System;
using System.Device.Location;

using DalnoRen.An.Client.WinApp.Helpers;
using DalnoRen.An.Client.WinApp.Model.Internal;

namespace DalnoRen.An.Client.WinApp.Command
{
    public class MainCommand : IExecuteCommand
    {
        public void Execute()
        {
            // GLS: 位置情報取得設定状態を保存して終了する
            if (Array.IndexOf(Environment.GetCommandLineArgs(), "GLS") > -1)
            {
                using (var watcher = new GeoCoordinateWatcher())
                {
                    watcher.TryStart(false, GetLocationLogCommand.START_TIMEOUT);
                    RegistryHelper.SaveLocationSetting((int)watcher.Permission);
                }
                return;
            }

            // 報告ログのフォルダを作っておく（DeleteLogFileはフォルダが無いと失敗する）
            ReportLogHelper.Execute("I", "MainCommand", "Execute", "Start");

            ThreadHelper.Execute(new InitializeCommand());

            // 権限はく奪されるまで繰り返す
            while (!RegistryHelper.GetIsRestricted())
            {
                var settings = RegistryHelper.LoadSettings();

                if (settings.IsGetLocationLog && (!settings.IsOnlyBizTimeLocationLog || IsBusinessTime(settings, DateTime.Now)))
                {
                    ThreadHelper.Execute(new GetLocationLogCommand(settings));
                }

                ThreadHelper.Execute(new SetWindowsLocationLogCommand());

                try
                {
                    ReportLogHelper.DeleteLogFile();
                }
                catch (Exception ex)
                {
                    ReportLogHelper.Execute("E", "MainCommand", "Execute", ex.Message);
                }

                // 権限はく奪時は待たずに終了する
                if (!RegistryHelper.GetIsRestricted())
                {
                    ThreadHelper.Sleep(settings.LocationInterval * 60).Wait();
                }
            }
        }

        /// <summary>
        /// 業務時間内かどうかを判定します。
        /// </summary>
        public static bool IsBusinessTime(LocationSettings settings, DateTime now)
        {
            if (now.TimeOfDay < settings.StartTime.TimeOfDay || now.TimeOfDay >= settings.EndTime.TimeOfDay)
            {
                return false;
            }

            // 日別オーバーライド設定は曜日・祝日より優先
            if (settings.UseBusinessDay && settings.BusinessDays.Contains(now.Date))
            {
                return true;
            }
            if (settings.UseHoliday && settings.Holidays.Contains(now.Date))
            {
                return false;
            }

            var businessDays = new[] { settings.IsBusinessDaySun, settings.IsBusinessDayMon, settings.IsBusinessDayTue, settings.IsBusinessDayWed,
                                       settings.IsBusinessDayThu, settings.IsBusinessDayFri, settings.IsBusinessDaySat };
            return businessDays[(int)now.DayOfWeek];
        }
    }
}
