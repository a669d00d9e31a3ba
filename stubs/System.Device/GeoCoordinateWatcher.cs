/*
 * Stand-in for the framework's System.Device.dll, which Mono does not have, and for the device's
 * location sensor behind it. Only the members the program calls are here. The position is read
 * from the text file that the environment variable DEVICE_POSITION_FILE names: latitude,
 * longitude, altitude and horizontal accuracy, separated by blanks or commas. No file means that
 * the user has denied access to the location.
 */
using System.Globalization;
using System.IO;

namespace System.Device.Location
{
    public enum GeoPositionAccuracy
    {
        Default = 0,
        High = 1
    }

    public enum GeoPositionPermission
    {
        Unknown = 0,
        Granted = 1,
        Denied = 2
    }

    public class GeoCoordinate
    {
        public static readonly GeoCoordinate Unknown = new GeoCoordinate();

        public double Latitude { get; private set; }
        public double Longitude { get; private set; }
        public double Altitude { get; private set; }
        public double HorizontalAccuracy { get; private set; }

        public bool IsUnknown
        {
            get { return ReferenceEquals(this, Unknown); }
        }

        private GeoCoordinate()
        {
        }

        internal GeoCoordinate(double latitude, double longitude, double altitude, double horizontalAccuracy)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
            HorizontalAccuracy = horizontalAccuracy;
        }
    }

    public class GeoPosition<T>
    {
        public T Location { get; private set; }

        internal GeoPosition(T location)
        {
            Location = location;
        }
    }

    public class GeoCoordinateWatcher : IDisposable
    {
        public const string PositionFileVariable = "DEVICE_POSITION_FILE";

        public GeoCoordinateWatcher()
        {
            Position = new GeoPosition<GeoCoordinate>(GeoCoordinate.Unknown);
        }

        public GeoCoordinateWatcher(GeoPositionAccuracy desiredAccuracy) : this()
        {
        }

        public double MovementThreshold { get; set; }

        public GeoPositionPermission Permission { get; private set; }

        public GeoPosition<GeoCoordinate> Position { get; private set; }

        /// <summary>
        /// Reads the position file; false when there is none (access denied).
        /// </summary>
        public bool TryStart(bool suppressPermissionPrompt, TimeSpan timeout)
        {
            var file = Environment.GetEnvironmentVariable(PositionFileVariable);
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                Permission = GeoPositionPermission.Denied;
                return false;
            }

            var values = File.ReadAllText(file).Split(new[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Func<int, double> value = i => double.Parse(values[i], CultureInfo.InvariantCulture);
            Permission = GeoPositionPermission.Granted;
            Position = new GeoPosition<GeoCoordinate>(new GeoCoordinate(value(0), value(1), value(2), value(3)));
            return true;
        }

        public void Dispose()
        {
        }
    }
}
