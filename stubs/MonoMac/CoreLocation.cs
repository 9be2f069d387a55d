// Stand-in for MonoMac's CoreLocation, so that the app runs off macOS: the position is read from
// the environment variable CLLOCATION ("latitude,longitude"); where it is unset, there is none.
// As on a Mac, a manager goes on reporting until it is stopped.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using MonoMac.Foundation;

namespace MonoMac.CoreLocation
{
	public class CLLocationManager : NSObject
	{
		// Reports arrive through the run loop of the thread that made the manager; only the main
		// thread has one.
		readonly bool onMainLoop = Thread.CurrentThread == MainLoop.Thread;
		bool updating;

		public event EventHandler<CLLocationUpdatedEventArgs> UpdatedLocation;
		public event EventHandler<NSErrorEventArgs> Failed;

		public void StartUpdatingLocation()
		{
			if (!onMainLoop || updating) return;
			updating = true;
			Report();
		}

		// Reports the position, then again each second until updating stops.
		void Report()
		{
			if (!updating) return;
			string position = Environment.GetEnvironmentVariable("CLLOCATION");
			if (position == null) Failed?.Invoke(this, new NSErrorEventArgs());
			else
			{
				string[] parts = position.Split(',');
				var coordinate = new CLLocationCoordinate2D(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
				UpdatedLocation?.Invoke(this, new CLLocationUpdatedEventArgs(new CLLocation(coordinate)));
			}
			Task.Delay(1000).ContinueWith(_ => MainLoop.Post(Report));
		}

		public void StopUpdatingLocation() { updating = false; }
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
