using System;

using DalnoRen.An.Client.WinApp.Helpers;

namespace DalnoRen.An.Client.WinApp.Command
{
    public class MainCommand : IExecuteCommand
    {
        public void Execute()
        {
            // 報告ログのフォルダを作っておく（DeleteLogFileはフォルダが無いと失敗する）
            ReportLogHelper.Execute("I", "MainCommand", "Execute", "Start");

            ThreadHelper.Execute(new InitializeCommand());

            // 権限はく奪されるまで繰り返す
            while (!RegistryHelper.GetIsRestricted())
            {
                var settings = RegistryHelper.LoadSettings();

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
    }
}
