using System;
using System.Drawing;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using MonoMac.CoreLocation;
using System.Threading;
using System.Timers;

namespace FindYourMac
{
	[Register ("AppDelegate")]
	public class AppDelegate : NSApplicationDelegate
	{
		public static System.Timers.Timer timer;
		MainWindowController mainWindowController;
		NSStatusItem statusItem;
		NSMenu __mt_mnuStatus;

		public AppDelegate()
		{
			
		}
		
		public override void FinishedLaunching (NSObject notification)
		{
			MainClass.initsett();
			// The fallback is 900000 ms, which is 15 minutes. It is used when a stored part fails
			// to parse or the interval overflows.
			int period = 900000;
			// The status item is 35 points wide.
			statusItem = NSStatusBar.SystemStatusBar.CreateStatusItem(35);
			statusItem.Menu = mnuStatus;
			statusItem.Image = new NSImage(NSBundle.MainBundle.PathForResource("radar_sl_small", "png"));
			mainWindowController = new MainWindowController();
			try 
			{
				// For example, h=0, m=15, s=0 gives 900 seconds, times 1000 gives 900000 ms. More
				// than about 596 hours overflows the int milliseconds.
				period = int.Parse(NSUserDefaults.StandardUserDefaults["h"].ToString()) * 3600 +
					int.Parse(NSUserDefaults.StandardUserDefaults["m"].ToString()) * 60 +
						int.Parse(NSUserDefaults.StandardUserDefaults["s"].ToString());
				period = checked(period * 1000);
				Console.WriteLine("Period: " + period.ToString());
			}
			catch { period = 900000; }
			if(timer == null)
			{
				// One beacon is sent at launch, before the first timer tick.
				timer = new System.Timers.Timer(period);
				timer.Elapsed += delegate {
					// Elapsed runs on a thread-pool thread, which needs its own autorelease pool;
					// sendBeacon runs on the main thread, whose run loop the location manager and
					// the alerts need.
					using(var pool = new NSAutoreleasePool())
					{
						InvokeOnMainThread(sendBeacon);
					}
				};
				timer.Start();
				sendBeacon();
			}
		}

		/// <summary>
		/// Flushes the defaults before the process is ended abruptly, so pending writes are saved.
		/// </summary>
		[Export("doExit:")]
		private void doExit(NSObject sender)
		{
			NSUserDefaults.StandardUserDefaults.Synchronize();
			Environment.Exit(0);
		}

		[Export("doPreferences:")]
		private void doPreferences(NSObject sender)
		{
			mainWindowController.Window.MakeKeyAndOrderFront(this);
		}

		[Export("doSendBeacon:")]
		private void doSendBeacon(NSObject sender)
		{
			sendBeacon();
		}

		[Export("viewPastLocations:")]
		private void viewPastLocations(NSObject sender)
		{
			NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl("http://fym.example"));
		}

		/// <summary>
		/// Any failure shows the error and disposes the shared timer, which stops automatic beacons
		/// until the app is restarted.
		/// </summary>
		[Export("sendb:")]
		private void sendBeacon()
		{
			try 
			{
				FindYourMacInterface.sendBeacon();
			}
			catch(Exception e)
			{
				MainClass.MsgBox("Error", e.Message);
				if(timer != null)
				{
					timer.Dispose();
				}
			}
		}

		~AppDelegate()
		{
			Console.WriteLine("Cleaning up AppDelegate...");
			FindYourMacInterface.clmgr?.StopUpdatingLocation();
			if(timer != null) 
			{
				timer.Stop();
				timer = null;
			}
		}

		[Connect ("mnuStatus")]
		NSMenu mnuStatus {
			get {
				__mt_mnuStatus = (NSMenu) GetNativeField ("mnuStatus");
				return __mt_mnuStatus;
			}
			set {
				__mt_mnuStatus = value;
				SetNativeField ("mnuStatus", value);
			}
		}
    }
}
