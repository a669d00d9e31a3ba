using DalnoRen.An.Client.WinApp.Command;
using DalnoRen.An.Client.WinApp.Helpers;
using DalnoRen.An.Client.WinApp.Model.Internal;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace DalnoRen.An.Client.WinApp.Tests
{
    public class LocationTests : ServerTest
    {
        private static readonly string PositionFile = Path.Combine(Path.GetTempPath(), "DalnorenAnClientWinApp.Tests.position");

        /// <summary>
        /// Gives the device stand-in a position; null takes it away (access denied).
        /// </summary>
        private static void SetPosition(string position)
        {
            File.Delete(PositionFile);
            if (position != null)
                File.WriteAllText(PositionFile, position);
            Environment.SetEnvironmentVariable("DEVICE_POSITION_FILE", PositionFile);
        }

        [Fact]
        public void APositionIsStoredWithItsAddressAsTheLastLocation()
        {
            Start();
            new InitializeCommand().Execute();
            SetPosition("35.6901 139.7003 40.5 12");
            var start = DateTime.UtcNow.AddSeconds(-1);

            new GetLocationLogCommand(RegistryHelper.LoadSettings()).Execute();

            var location = Assert.Single(DBHelper.LoadLocations(-1));
            Assert.Equal("東京都新宿区西新宿", location.Address);
            Assert.Equal(35.6901, location.Latitude);
            Assert.Equal(12, location.Accuracy);
            Assert.Equal(location.LogTime, DBHelper.LoadLastLocation().LogTime);
            Assert.Equal(location.Address, DBHelper.LoadLastLocation().Address);
            Assert.True(RegistryHelper.GetGetLatestLocationDateTime() >= start);
        }

        [Fact]
        public void WithoutAPositionNothingIsStored()
        {
            Start();
            new InitializeCommand().Execute();
            SetPosition(null);

            new GetLocationLogCommand(RegistryHelper.LoadSettings()).Execute();

            Assert.Empty(DBHelper.LoadLocations(-1));
            Assert.Contains(ReportLines(), x => x.Contains("\"W\",\"GetLocationLogCommand\""));
        }

        [Fact]
        public void BusinessTimeFollowsWeekdaysHoursHolidaysAndOverrides()
        {
            var settings = new LocationSettings
            {
                StartTime = new DateTime(1900, 1, 1, 9, 0, 0),
                EndTime = new DateTime(1900, 1, 1, 18, 0, 0),
                IsBusinessDayFri = true,
                Holidays = new List<DateTime> { new DateTime(2026, 12, 25) },
                BusinessDays = new List<DateTime> { new DateTime(2026, 12, 19), new DateTime(2026, 12, 25) },
            };
            var friday = new DateTime(2026, 12, 18);
            var saturday = new DateTime(2026, 12, 19);

            Assert.True(MainCommand.IsBusinessTime(settings, friday.AddHours(9)));
            Assert.False(MainCommand.IsBusinessTime(settings, friday.AddHours(8.99)));
            Assert.False(MainCommand.IsBusinessTime(settings, friday.AddHours(18)));
            Assert.False(MainCommand.IsBusinessTime(settings, saturday.AddHours(12)));
            Assert.True(MainCommand.IsBusinessTime(settings, friday.AddDays(7).AddHours(12)));

            settings.UseHoliday = true;
            Assert.False(MainCommand.IsBusinessTime(settings, friday.AddDays(7).AddHours(12)));

            settings.UseBusinessDay = true;
            Assert.True(MainCommand.IsBusinessTime(settings, saturday.AddHours(12)));
            Assert.True(MainCommand.IsBusinessTime(settings, friday.AddDays(7).AddHours(12)));
            Assert.False(MainCommand.IsBusinessTime(settings, saturday.AddHours(19)));
        }

        [Fact]
        public void GlsSavesThePermission()
        {
            SetPosition("35.6901 139.7003 40.5 12");
            Assert.Equal("1", RunGls());

            SetPosition(null);
            Assert.Equal("2", RunGls());
        }

        /// <summary>
        /// Runs the program with GLS on a registry of its own and returns the GeoPositionPermit it saved.
        /// </summary>
        private static string RunGls()
        {
            var registry = Path.Combine(Path.GetTempPath(), "DalnorenAnClientWinApp.Tests.gls");
            if (Directory.Exists(registry))
                Directory.Delete(registry, true);
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalnorenAnClientWinApp.exe") + "\" GLS") { UseShellExecute = false };
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            using (var process = Process.Start(start))
                process.WaitForExit();

            var values = XDocument.Load(Path.Combine(registry, "LocalMachine/software/ralberex/dalnoren an client/currentversion/operationset/values.xml"));
            return values.Root.Elements().Single(x => (string)x.Attribute("name") == "GeoPositionPermit").Value;
        }

        [Fact]
        public void MainCommandTakesAndUploadsAPositionUntilTheDeviceIsRevoked()
        {
            Start("[Server]", "Revoked=1");
            SetPosition("34.7 135.5 3 20");

            new MainCommand().Execute();

            Assert.Equal("大阪府大阪市北区", DBHelper.LoadLastLocation().Address);
            Assert.Empty(DBHelper.LoadLocations(-1));
            Assert.True(RegistryHelper.GetIsRestricted());
        }
    }
}
