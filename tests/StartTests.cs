/*
 * Starts the app without the service, each time in a fresh home unless a test reuses one, and
 * checks the defaults, the printed beacon period in milliseconds and the checks on the saved
 * interval.
 */
using System.Linq;
using Xunit;

namespace FindYourMac.Tests
{
	public class StartTests
	{
		const string NoToken = "ALERT Error: No token saved. Please login using the preferences pane.";

		[Fact]
		public void StartFillsTheDefaultsAndSendsTheLaunchBeacon()
		{
			var run = App.Run(App.NewHome(), "");
			// 900000 ms is the default 15 minutes: 15 × 60 × 1000.
			Assert.Contains("Period: 900000", run.Output);
			Assert.Contains(NoToken, run.Output);
			Assert.Equal(0, run.ExitCode);
		}

		[Fact]
		public void PreferencesShowTheStoredValues()
		{
			var run = App.Run(App.NewHome(), "show\nmenu Preferences\nshow\n");
			// The first show runs before any window is open.
			Assert.Contains("No window is open.", run.Output);
			Assert.Contains("txtLogin_email \"\" editable", run.Output);
			Assert.Contains("txtLogin_password \"\" editable", run.Output);
			Assert.Contains("txtBeaconHours \"0\" editable", run.Output);
			Assert.Contains("txtBeaconMinutes \"15\" editable", run.Output);
			Assert.Contains("txtBeaconSeconds \"0\" editable", run.Output);
		}

		[Fact]
		public void SavedIntervalIsUsedAtTheNextStart()
		{
			string home = App.NewHome();
			var run = App.Run(home, "menu Preferences\ntype txtBeaconSeconds 30\ntype txtBeaconMinutes 0\nclick Save\n");
			Assert.Contains("ALERT Saved: The beacon interval has been set. Please restart the app.", run.Output);
			// The saved 30 seconds is read at the next start: 30 × 1000 = 30000 ms.
			Assert.Contains("Period: 30000", App.Run(home, "").Output);
		}

		[Fact]
		public void IntervalMustBeWholeAndAtLeastOneSecond()
		{
			string home = App.NewHome();
			var run = App.Run(home, "menu Preferences\ntype txtBeaconMinutes x\nclick Save\ntype txtBeaconMinutes 0\nclick Save\n");
			Assert.Contains("ALERT Error: The interval must be specified in whole numbers.", run.Output);
			Assert.Contains("ALERT Error: There must be at least an interval of 1 second.", run.Output);
			Assert.DoesNotContain("ALERT Saved", run.Output);
			// Both failed saves leave the 15-minute default in place.
			Assert.Contains("Period: 900000", App.Run(home, "").Output);
		}

		[Fact]
		public void ExitEndsTheProcessWithZero()
		{
			var run = App.Run(App.NewHome(), "menu Exit\nmenu Preferences\nshow\n");
			// After Exit the later commands never run, so no field is printed.
			Assert.DoesNotContain("txtBeaconHours", run.Output);
			Assert.Equal(0, run.ExitCode);
		}

		[Fact]
		public void BeaconWithoutTokenAlertsAndStopsTheTimer()
		{
			string home = App.NewHome();
			App.Run(home, "menu Preferences\ntype txtBeaconMinutes 0\ntype txtBeaconSeconds 1\nclick Save\n");
			var run = App.Run(home, "", 2500);
			// In 2.5 seconds at a one-second period only one alert appears, so the timer stops
			// after the first beacon without a token.
			Assert.Equal(1, run.Output.Split('\n').Count(l => l == NoToken));
			run = App.Run(home, "menu Send beacon\n");
			// One alert from the launch beacon and one from the menu.
			Assert.Equal(2, run.Output.Split('\n').Count(l => l == NoToken));
		}
	}
}
