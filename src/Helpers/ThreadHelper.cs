using System;
using System.Threading.Tasks;

namespace DalnoRen.An.Client.WinApp.Helpers
{
    public class ThreadHelper
    {
        /// <summary>
        /// 指定した時間待機します。
        /// </summary>
        /// <param name="second">待機する秒数</param>
        public static async Task Sleep(int second)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();

            await Task.Delay(TimeSpan.FromSeconds(second));

            watch.Stop();
        }

        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        /// <param name="cmd">実行するコマンド</param>
        public static void Execute(IExecuteCommand cmd)
        {
            try
            {
                ReportLogHelper.Execute("D", "ThreadHelper", "Execute", "Start - Execute");

                cmd.Execute();

                ReportLogHelper.Execute("D", "ThreadHelper", "Execute", "Complete - Execute");
            }
            catch (Exception ex)
            {
                ReportLogHelper.Execute("E", "ThreadHelper", "Execute", ex.Message);
            }
        }
    }
}
