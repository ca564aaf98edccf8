// Stand-in for Xam.Plugin.Geolocator (CrossGeolocator, IGeolocator, Position): only the members the app
// calls. The fix comes from the phone's location manager; without one the request times out, as on a
// device that gets no fix.
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Locations;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Accuracy { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        static readonly Lazy<IGeolocator> geolocator = new Lazy<IGeolocator>(() => new GeolocatorImplementation());

        public static IGeolocator Current => geolocator.Value;
    }

    class GeolocatorImplementation : IGeolocator
    {
        public double DesiredAccuracy { get; set; } = 100;

        public async Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            var manager = (LocationManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.LocationService);
            Location fix = manager.GetLastKnownLocation(LocationManager.GpsProvider);
            if (fix == null)
            {
                // No fix comes: the wait ends with the timeout (or the caller's cancellation).
                await Task.Delay(timeout ?? Timeout.InfiniteTimeSpan, token ?? CancellationToken.None);
                throw new TaskCanceledException();
            }
            return new Position {
                Latitude = fix.Latitude,
                Longitude = fix.Longitude,
                Accuracy = fix.Accuracy,
                Timestamp = DateTimeOffset.FromUnixTimeMilliseconds(fix.Time),
            };
        }
    }
}
