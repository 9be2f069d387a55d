// Stand-in for MonoMac's CoreLocation, so that the app runs off macOS: the position is read from
// the environment variable CLLOCATION ("latitude,longitude"); where it is unset, there is none.
using System;
using System.Globalization;
using MonoMac.Foundation;

namespace MonoMac.CoreLocation
{
	public class CLLocationManager : NSObject
	{
		public event EventHandler<CLLocationUpdatedEventArgs> UpdatedLocation;
		public event EventHandler<NSErrorEventArgs> Failed;

		public void StartUpdatingLocation()
		{
			string position = Environment.GetEnvironmentVariable("CLLOCATION");
			if (position == null)
			{
				Failed?.Invoke(this, new NSErrorEventArgs());
				return;
			}
			string[] parts = position.Split(',');
			var coordinate = new CLLocationCoordinate2D(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
			UpdatedLocation?.Invoke(this, new CLLocationUpdatedEventArgs(new CLLocation(coordinate)));
		}

		public void StopUpdatingLocation() { }
	}

	public class CLLocationManagerDelegate : NSObject { }

	public class CLLocationUpdatedEventArgs : EventArgs
	{
		public CLLocationUpdatedEventArgs(CLLocation newLocation) { NewLocation = newLocation; }
		public CLLocation NewLocation { get; }
	}

	public class CLLocation : NSObject
	{
		public CLLocation(CLLocationCoordinate2D coordinate) { Coordinate = coordinate; }
		public CLLocationCoordinate2D Coordinate { get; }
	}

	public struct CLLocationCoordinate2D
	{
		public CLLocationCoordinate2D(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
		public double Latitude { get; }
		public double Longitude { get; }
	}
}
