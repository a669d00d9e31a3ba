using DalnoRen.An.Client.WinApp.Command;
using DalnoRen.An.Client.WinApp.Helpers;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace DalnoRen.An.Client.WinApp.Tests
{
    public class CommandTests : ServerTest
    {
        [Fact]
        public void FirstStartCreatesBothTablesAndSavesTheVersion()
        {
            Start();

            new InitializeCommand().Execute();

            using (var conn = DBHelper.Connect())
            {
                Assert.NotEmpty(conn.GetTableInfo("Location"));
                Assert.NotEmpty(conn.GetTableInfo("LastLocation"));
            }
            Assert.Equal("3.3.1.0", RegistryHelper.GetWinAppVersion());
        }

        [Fact]
        public void UploadSendsTheStoredRecordsThenDeletesThem()
        {
            Start();
            new InitializeCommand().Execute();
            var start = DateTime.UtcNow.AddSeconds(-1);
            Store(new DateTime(2026, 12, 1, 9, 30, 0), "Tokyo \"Chiyoda\"");
            Store(new DateTime(2026, 12, 1, 9, 33, 0), null);

            new SetWindowsLocationLogCommand().Execute();

            Assert.Equal(new[] { "2026-12-01T09:30:00.000Z", "2026-12-01T09:33:00.000Z" }, Server.Entries.Select(x => x["time"]));
            Assert.Equal("Tokyo \"Chiyoda\"", Server.Entries[0]["addr"]);
            Assert.Equal("35.5", Server.Entries[0]["lati"]);
            Assert.Equal("540", Server.Entries[0]["offset"]);
            Assert.Empty(DBHelper.LoadLocations(-1));
            Assert.True(RegistryHelper.GetSendLatestLocationDateTime() >= start);
            Assert.Contains("\"result: true\"", ReportLines().Last());
        }

        [Fact]
        public void ErrorCode8EmptiesTheTableAndRestrictsTheDevice()
        {
            Start("[Server]", "Revoked=1");
            new InitializeCommand().Execute();
            Store(new DateTime(2026, 12, 1, 9, 30, 0), "Tokyo");

            new SetWindowsLocationLogCommand().Execute();

            Assert.Empty(Server.Entries);
            Assert.Empty(DBHelper.LoadLocations(-1));
            Assert.True(RegistryHelper.GetIsRestricted());
            Assert.False(RegistryHelper.LoadSettings().IsGetLocationLog);
        }

        [Fact]
        public void AnUnreachableServerKeepsTheRecords()
        {
            Start();
            new InitializeCommand().Execute();
            Store(new DateTime(2026, 12, 1, 9, 30, 0), "Tokyo");
            Server.Dispose();

            new SetWindowsLocationLogCommand().Execute();

            Assert.Single(DBHelper.LoadLocations(-1));
            Assert.Contains(ReportLines(), x => x.Contains("\"E\",\"SetWindowsLocationLogCommand\",\"SendLocation\""));
            Assert.False(RegistryHelper.GetIsNetworkStatus());
        }

        [Fact]
        public void AReportLineDoublesItsQuotesAndDLinesAreNotWritten()
        {
            Start();

            ReportLogHelper.Execute("D", "CommandTests", "Report", "debug");
            ReportLogHelper.Execute("I", "CommandTests", "Report", "say \"hi\"");

            var line = Assert.Single(ReportLines());
            Assert.EndsWith("\"I\",\"CommandTests\",\"Report\",\"say \"\"hi\"\"\"", line);
        }

        [Fact]
        public void LogCleanupDeletesTheOldestLogsAndEveryOtherFile()
        {
            Start();
            ReportLogHelper.Execute("I", "CommandTests", "Cleanup", "today");
            foreach (var file in Directory.GetFiles(ReportDir).Where(x => !x.EndsWith(ReportName)))
                File.Delete(file);
            var names = Enumerable.Range(0, 31).Select(i => new DateTime(2026, 1, 1).AddDays(i).ToString("yyyyMMdd") + "_C0001_1001_L.log").ToList();
            foreach (var name in names)
                File.WriteAllText(ReportDir + @"\" + name, "");
            File.WriteAllText(ReportDir + @"\lock.tmp", "");

            ReportLogHelper.DeleteLogFile();

            Assert.Equal(names.Skip(2).Concat(new[] { ReportName }), Directory.GetFiles(ReportDir).Select(Path.GetFileName).OrderBy(x => x));
        }
    }
}
