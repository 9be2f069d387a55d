using System;
using System.Linq;
using Xunit;

namespace FindYourMac.Tests
{
	public class ServiceTests : IClassFixture<Service>
	{
		/// <summary>
		/// Passed as CLLOCATION; the service joins latitude and longitude with ", ", so Stored
		/// looks for "50.85, 4.35".
		/// </summary>
		const string Location = "50.85,4.35";
		readonly Service service;
		/// <summary>
		/// xUnit makes a new instance for each test, so each test registers its own address and
		/// never meets another test's account on the shared service.
		/// </summary>
		readonly string email = Guid.NewGuid().ToString("N") + "@example.org";

		public ServiceTests(Service service) { this.service = service; }

		string Register() => "menu Preferences\ntype txtRegisterEmail " + email + "\ntype txtRegisterPassword secret1\ntype txtRegisterPasswordAgain secret1\n"
			+ "type txtRegisterFirstName Ann\ntype txtRegisterLastName Lee\ntype txtRegisterCountry Belgium\ntype txtRegisterCity Brussels\nclick Register\n";

		string Login(string password) => "menu Preferences\ntype txtLogin_email " + email + "\ntype txtLogin_password " + password + "\nclick Login / Logout\n";

		(string Output, int ExitCode) Run(string home, string commands, int openMs = 0, string location = Location) => App.Run(home, commands, openMs, location, service);

		/// <summary>
		/// Registers and logs in during one run, which saves the token in this home's defaults
		/// file; that run started without a token, so it stores no location.
		/// </summary>
		string SignedIn(string commands = "")
		{
			string home = App.NewHome();
			Assert.Contains("ALERT Token saved!", Run(home, Register() + Login("secret1") + commands).Output);
			return home;
		}

		/// <summary>
		/// The service stores "time email latitude, longitude desc", so this counts only lines that
		/// are for this email at Location and whose description begins with the machine name.
		/// </summary>
		int Stored() => service.Page().Split('\n').Count(l => l.Contains(" " + email + " 50.85, 4.35 " + Environment.MachineName));

		[Fact]
		public void RegisterChecksRunInOrderAndSendNothing()
		{
			// Each click comes after one more field is filled, so each alert can only appear once
			// every earlier check passes; the order of the alerts is the order of the checks.
			// "abcde" has 5 characters, one too few.
			var run = Run(App.NewHome(), "menu Preferences\nclick Register\ntype txtRegisterEmail " + email + "\ntype txtRegisterPassword abcde\nclick Register\n"
				+ "type txtRegisterPassword secret1\nclick Register\ntype txtRegisterPasswordAgain secret1\nclick Register\ntype txtRegisterCity Ghe\nclick Register\n"
				+ "type txtRegisterCountry Bel\nclick Register\ntype txtRegisterFirstName Ann\nclick Register\n");
			Assert.Equal(new[] {
				"ALERT Invalid input: Please enter a valid email address.",
				"ALERT Invalid input: Your password must contain at least 6 characters.",
				"ALERT Invalid input: The passwords don't match.",
				"ALERT Invalid input: Invalid city.",
				"ALERT Invalid input: Invalid country.",
				"ALERT Invalid input: Invalid first name.",
				"ALERT Invalid input: Invalid last name." }, run.Output.Split('\n').Where(l => l.StartsWith("ALERT Invalid")));
			// With no success or error alert about registration, no call reached the service.
			Assert.DoesNotContain("Registration", run.Output);
			Assert.Contains("ALERT Registration successful", Run(App.NewHome(), Register()).Output);
		}

		[Fact]
		public void RegisterShowsTheServersAnswerForATakenEmail()
		{
			// The second click sends the same email again, and the service's
			// EMAIL_ALREADY_REGISTERED is shown as it came.
			var run = Run(App.NewHome(), Register() + "click Register\n");
			Assert.Contains("ALERT Registration successful: Please log in now.", run.Output);
			Assert.Contains("ALERT Error during registration: The server returned \"EMAIL_ALREADY_REGISTERED\".", run.Output);
		}

		[Fact]
		public void LoginRefusesAnEmptyPasswordAndAnEmailWithoutAt()
		{
			var run = Run(App.NewHome(), "menu Preferences\ntype txtLogin_email " + email + "\nclick Login / Logout\ntype txtLogin_email ann\ntype txtLogin_password secret1\nclick Login / Logout\n");
			Assert.Contains("ALERT Invalid password: The password should not be empty.", run.Output);
			Assert.Contains("ALERT Invalid email: Please enter a valid email address.", run.Output);
		}

		[Fact]
		public void LoginStoresTheTokenAndLocksTheFields()
		{
			string home = App.NewHome();
			// The wrong password gets INVALID_USERNAME_OR_PASSWORD from the service; the same home
			// is then reused for the right one.
			Assert.Contains("ALERT Error: Invalid username or password.", Run(home, Register() + Login("secret2")).Output);
			Assert.Contains("ALERT Token saved!: Your unique token has been saved.", Run(home, Login("secret1")).Output);
			var run = Run(home, "menu Preferences\nshow\ntype txtLogin_email x@example.org\n");
			Assert.Contains("txtLogin_email \"" + email + "\" not editable", run.Output);
			Assert.Contains("txtLogin_password \"**********\" not editable", run.Output);
			Assert.Contains("txtLogin_email is not editable.", run.Output);
		}

		[Fact]
		public void LogoutClearsTheTokenAndFreesTheFields()
		{
			string home = SignedIn();
			var run = Run(home, "menu Preferences\nclick Login / Logout\nshow\n");
			Assert.Contains("txtLogin_email \"\" editable", run.Output);
			Assert.Contains("txtLogin_password \"\" editable", run.Output);
			Assert.Contains("ALERT Error: No token saved.", Run(home, "").Output);
		}

		[Fact]
		public void BeaconSendsTheLocationWithTheMachineName()
		{
			string home = SignedIn();
			// Input stays open for 3 seconds so that the location report and the send finish
			// before the run loop ends.
			Assert.Contains("Location send and determined.", Run(home, "menu Send beacon\n", 3000).Output);
			// Two locations: the launch beacon, now with a token, and the one sent from the menu.
			Assert.Equal(2, Stored());
		}

		[Fact]
		public void BeaconWithoutLocationSendsNothing()
		{
			// With CLLOCATION unset, each of the two beacons, at launch and from the menu, prints
			// the message once and sends nothing.
			var run = Run(SignedIn(), "menu Send beacon\n", 3000, null);
			Assert.Equal(2, run.Output.Split('\n').Count(l => l == "No location for you!"));
			Assert.DoesNotContain("ALERT Error", run.Output);
			Assert.Equal(0, Stored());
		}

		[Fact]
		public void BeaconsAreSentEveryInterval()
		{
			// The one-second interval is saved in the signing-in run and only takes effect at the
			// next start.
			string home = SignedIn("type txtBeaconMinutes 0\ntype txtBeaconSeconds 1\nclick Save\n");
			Run(home, "", 2500);
			// Over 2.5 seconds with a one-second period, the launch beacon and the ticks near 1
			// and 2 seconds give three; more are allowed.
			Assert.True(Stored() >= 3);
		}

		[Fact]
		public void ViewPastLocationsOpensTheSiteThatListsThem()
		{
			var run = Run(SignedIn(), "menu View past locations\n");
			Assert.Contains("OPEN http://fym.example", run.Output);
			// The single location is this run's launch beacon; opening the site sends nothing.
			Assert.Equal(1, Stored());
		}
	}
}
