using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DalnoRen.An.Client.WinApp.Model.Internal;

namespace DalnoRen.An.Client.WinApp.Helpers
{
    public class ReportLogHelper
    {
        public static void Execute(string reportType,string className,string methodName, string msg)
        {
            // 打鍵ログは報告ログを取得しない
            if (reportType.Equals("D")) return;

            // 共通変数設定
            string utcDt = DateTime.UtcNow.ToString("yyyy/MM/dd HH:mm:ss");
            string mbDt = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            string utcOffset = DateTimeOffset.Now.ToString("zzz").Replace(":", "");
            string ymd = DateTime.UtcNow.ToString("yyyyMMdd");
            Mobile mobile = RegistryHelper.LoadMobile();
            string dirPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\MOTEX\DalnoRenAnClient\Reports\LocationModule";
            string fileName = ymd + "_" + mobile.CompanyId + "_" + mobile.DeviceId + "_" + "L.log";
            string filePath = dirPath + @"\" + fileName;

            // 日時更新&空き容量チェック
            var utcNow = DateTime.UtcNow;
            if (RegistryHelper.GetLatestCapacity().AddHours(1) <= utcNow)
            {
                CheckSystemCapacity(utcNow, dirPath, filePath,utcDt,mbDt,utcOffset,reportType,className,methodName);
            }

            if (RegistryHelper.GetIsWriteReportLog())
            {

                // ディレクトリ生成
                if (!System.IO.Directory.Exists(dirPath))
                {
                    System.IO.Directory.CreateDirectory(dirPath);
                }

                // ファイルがなければ生成
                if (!File.Exists(filePath))
                {
                    CreateFileHeader(filePath);
                }

                // 内容の“を""に置換
                if (msg.Contains("\"")) { msg = msg.Replace("\"", "\"\""); }
                string reportLog = "\"" + utcDt + "\"" + "," + "\"" + mbDt + "\"" + "," + "\"" + utcOffset + "\"" + ","
                                + "\"" + reportType + "\"" + "," + "\"" + className + "\"" + "," + "\"" + methodName + "\"" + "," + "\"" + msg + "\"";

                WriteReportLog(filePath, reportLog);
                RegistryHelper.SaveIsWriteReportLog(true);

            }


        }

        /// <summary>
        /// ファイルヘッダー生成
        /// </summary>
        private static void CreateFileHeader(string filePath)
        {
            StreamWriter sw = new StreamWriter(filePath, true, Encoding.GetEncoding("utf-8"));
            string header = "UTC時刻, 端末時刻, 時差, ログ種別, 発生クラス, 発生メソッド, 内容";
            sw.Write(header + "\r\n");
            sw.Close();
        }

        /// <summary>
        /// システム空き容量チェック
        /// </summary>
        private static void CheckSystemCapacity(DateTime utcNow, string dirPath, string filePath, string utcDt, string mbDt, string utcOffset,
                                                string reportType,string className,string methodName)
        {
             string systemPath = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
             foreach (var drive in DriveInfo.GetDrives())
             {
                 if (drive.Name == systemPath)
                 {
                     // 容量チェック
                     if (drive.AvailableFreeSpace < (1 * 1024 * 1024 * 1024))
                     {

                         // ファイル作成
                         if (!System.IO.Directory.Exists(dirPath))
                         {
                             System.IO.Directory.CreateDirectory(dirPath);
                         }

                         // ファイルがなければ生成
                         if (!File.Exists(filePath))
                         {
                             CreateFileHeader(filePath);
                         }

                         // ログ出力
                         string warMsg = "ディスクの空き容量が少なくなっている為ログ出力を停止します。";
                         string reportLog = "\"" + utcDt + "\"" + "," + "\"" + mbDt + "\"" + "," + "\"" + utcOffset + "\"" + ","
                                     + "\"" + reportType + "\"" + "," + "\"" + className + "\"" + "," + "\"" + methodName + "\"" + "," + "\"" + warMsg + "\"";

                         WriteReportLog(filePath, reportLog);
                         // フラグをfalseに
                         RegistryHelper.SaveIsWriteReportLog(false);
                     } 
                     else
                     {
                         // フラグをtrueに
                         RegistryHelper.SaveIsWriteReportLog(true);
                     }



                    break;
                 }
             }

             // WinRegにCheck日時保存
             RegistryHelper.SaveLatestCapacity(utcNow);
        }

        /// <summary>
        /// 期限切れログを削除する関数
        /// </summary>
        public static void DeleteLogFile()
        {
            //UTC時刻を取得(YYYYMMDD形式)
            DateTime utcTime = DateTime.UtcNow;
            string utcymd = utcTime.ToString("yyyyMMdd");

            //ログファイルの置き場
            string dirPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\MOTEX\DalnoRenAnClient\Reports\LocationModule";

            //日付の数値化
            int num = int.Parse(utcymd.Substring(0, 4)) * 10000 + int.Parse(utcymd.Substring(4, 2)) * 100 + int.Parse(utcymd.Substring(6, 2));

            //ログファイルを保管しているフォルダから全ファイルを探索して、今日より前のログファイルを集める
            string[] filesPath = Directory.GetFiles(dirPath, "*.log");

            List<string> logFilesPath = new List<string>();
            foreach (string file in filesPath)
            {
                int parsed;
                if (int.TryParse(Path.GetFileName(file).Substring(0, 8), out parsed) == true)
                {
                    if (int.Parse(Path.GetFileName(file).Substring(0, 4)) * 10000 + int.Parse(Path.GetFileName(file).Substring(4, 2)) * 100 + int.Parse(Path.GetFileName(file).Substring(6, 2)) < num)
                    {
                        logFilesPath.Add(file);
                    }
                }

            }

            //ログファイルを29個だけ残して削除する（ファイル名の日付で古い順に並べる）
            logFilesPath.Sort(StringComparer.Ordinal);
            if (logFilesPath.Count > Consts.REPORT_PERIOD)
            {
                int count = logFilesPath.Count - Consts.REPORT_PERIOD;
                for (int i = 0; i <= count - 1; i++)
                {
                    File.Delete(logFilesPath[i]);
                }
            }

            //フォルダ内のログ以外のファイルを削除する
            string[] lockFilePath = Directory.GetFiles(dirPath);
            foreach (string file in lockFilePath)
            {
                if (file.Contains(".log") == false)
                {
                    File.Delete(file);
                }
            }
        }


        /// <summary>
        /// 報告ログ書き込み
        /// </summary>
        private static void WriteReportLog(string filePath, string reportLog)
        {
            StreamWriter sw = new StreamWriter(filePath,true, Encoding.GetEncoding("utf-8"));
            sw.Write(reportLog + "\r\n");
            sw.Close();
        }

    }
}
