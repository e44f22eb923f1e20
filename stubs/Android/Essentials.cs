// Stand-in for Xamarin.Essentials (Xamarin.Android cannot run here): only the members the app calls, with this stand-in device's values.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
	public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

	public static class Connectivity
	{
		public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
	}

	public class Location
	{
		public Location() { }

		public Location(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}

	public static class Geolocation
	{
		/// <summary>
		/// Returns the position last set by Host.Gps, null before any call; Connectivity always
		/// says Internet.
		/// </summary>
		public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(StandIn.Host.Current.loc);
	}

	public static class AppInfo
	{
		public static string Name => "Volcan";
		public static string VersionString => "1.0";
	}

	public readonly struct DevicePlatform
	{
		readonly string n;
		DevicePlatform(string n) => this.n = n;
		public static DevicePlatform Android { get; } = new("Android");
		public override string ToString() => n;
	}

	public static class DeviceInfo
	{
		public static string Manufacturer => "StandIn";
		public static string Model => "Phone";
		public static string VersionString => "10";
		public static DevicePlatform Platform => DevicePlatform.Android;
	}
}
