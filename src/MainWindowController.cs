/*
 * Runs the preferences window, which has three parts: a login form that exchanges an email and
 * password for a token, a registration form, and the beacon interval in hours, minutes and
 * seconds. Each action checks the text fields, then calls FindYourMacInterface or writes
 * NSUserDefaults and reports through MainClass.MsgBox. The login and interval actions then call
 * Fill to redraw the form from the token, email, h, m and s keys. Fill reads those keys with
 * ToString, so MainClass.initsett must have seeded them first.
 */
using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using System.Timers;

namespace FindYourMac
{
	[Register ("MainWindowController")]
	public class MainWindowController : NSWindowController
	{
		/// <summary>
		/// These hold the last outlet values read or written through the properties below. Each
		/// getter re-reads the native field every time.
		/// </summary>
		NSButton __mt_btnLogin;
		NSButton __mt_btnRegister;
		NSTextField __mt_txtBeaconHours;
		NSTextField __mt_txtBeaconMinutes;
		NSTextField __mt_txtBeaconSeconds;
		NSTextField __mt_txtLogin_email;
		NSTextField __mt_txtLogin_password;
		NSTextField __mt_txtRegisterCity;
		NSTextField __mt_txtRegisterCountry;
		NSTextField __mt_txtRegisterEmail;
		NSTextField __mt_txtRegisterFirstName;
		NSTextField __mt_txtRegisterLastName;
		NSTextField __mt_txtRegisterPassword;
		NSTextField __mt_txtRegisterPasswordAgain;

		#region Constructors

		// Called when created from unmanaged code
		public MainWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public MainWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public MainWindowController () : base ("MainWindow")
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
			
		}

		/// <summary>
		/// Redraws the form from NSUserDefaults. A non-empty token counts as logged in: the stored
		/// email is shown read-only, and the password field shows a fixed mask because this class
		/// never stores a password. With an empty token, both fields become editable and the
		/// password field is cleared. The beacon fields show the stored h, m and s text exactly as
		/// saved.
		/// </summary>
		void Fill()
		{
			Console.WriteLine("1");
			// A missing token key makes this line throw, which is why initsett has to run before
			// the window loads.
			if (NSUserDefaults.StandardUserDefaults["token"].ToString()!="")
			{
				txtLogin_email.StringValue = NSUserDefaults.StandardUserDefaults["email"].ToString();
				txtLogin_password.StringValue = "**********";
				txtLogin_email.Editable = false;
				txtLogin_password.Editable = false;
				Console.WriteLine("2.1");
			}
			else {
				txtLogin_email.StringValue = NSUserDefaults.StandardUserDefaults["email"].ToString();
				txtLogin_password.StringValue = "";
				txtLogin_email.Editable = true;
				txtLogin_password.Editable = true;
				Console.WriteLine("2.2");
			}
			txtBeaconHours.StringValue = NSUserDefaults.StandardUserDefaults["h"].ToString();
			txtBeaconMinutes.StringValue = NSUserDefaults.StandardUserDefaults["m"].ToString();
			txtBeaconSeconds.StringValue = NSUserDefaults.StandardUserDefaults["s"].ToString();
			Console.WriteLine("3");
		}
		#endregion

		//strongly typed window accessor
		public new MainWindow Window
		{
			// The cast throws InvalidCastException if the nib's window is not a MainWindow.
			// Reading base.Window loads the nib on first access, which leads to WindowDidLoad and
			// then Fill.
			get
			{
				return (MainWindow)base.Window;
			}
		}

		/// <summary>
		/// Checks the fields in order and stops at the first failure, showing one alert. The email
		/// needs only an @. The password needs at least 6 characters and must equal the repeat.
		/// City, country, first name and last name need at least 3 characters each, so a two-letter
		/// country such as UK is rejected. A successful registration stores no token and skips
		/// Fill, so the user still has to log in.
		/// </summary>
		[Export("doRegister:")]
		private void doRegister(NSObject sender)
		{
			//check stuff
			if(!txtRegisterEmail.StringValue.Contains("@"))
			{
				MainClass.MsgBox("Invalid input", "Please enter a valid email address.");
				return;
			}
			if(txtRegisterPassword.StringValue.Length < 6)
			{
				MainClass.MsgBox("Invalid input", "Your password must contain at least 6 characters.");
				return;
			}
			if(txtRegisterPassword.StringValue != txtRegisterPasswordAgain.StringValue)
			{
				MainClass.MsgBox("Invalid input", "The passwords don't match.");
				return;
			}
			if(txtRegisterCity.StringValue.Length < 3)
			{
				MainClass.MsgBox("Invalid input", "Invalid city.");
				return;
			}
			if(txtRegisterCountry.StringValue.Length < 3)
			{
				MainClass.MsgBox("Invalid input", "Invalid country.");
				return;
			}
			if(txtRegisterFirstName.StringValue.Length < 3)
			{
				MainClass.MsgBox("Invalid input", "Invalid first name.");
				return;
			}
			if(txtRegisterLastName.StringValue.Length < 3)
			{
				MainClass.MsgBox("Invalid input", "Invalid last name.");
				return;
			}
			//call web service
			try
			{
				FindYourMacInterface.registerUser(	txtRegisterEmail.StringValue,
				                                 	txtRegisterPassword.StringValue,
				                                 	txtRegisterFirstName.StringValue,
					                                txtRegisterLastName.StringValue,
					                                txtRegisterCountry.StringValue,
					                                txtRegisterCity.StringValue);
				MainClass.MsgBox("Registration successful", "Please log in now.");
			}
			catch(Exception e)
			{
				// Every exception from registerUser is reported with its message, as if the server
				// had returned that text.
				MainClass.MsgBox("Error during registration", "The server returned \"" + e.Message + "\".");
			}
		}

		/// <summary>
		/// The three fields are parsed only to check them; the defaults then receive the raw text,
		/// which AppDelegate parses again at launch. The total in seconds must be at least 1: 0/0/1
		/// gives 1 and passes, while 0/0/0 gives 0 and is rejected.
		/// </summary>
		[Export("doSaveBeacon:")]
		private void doSaveBeacon(NSObject sender)
		{
			//check input
			try 
			{
				int h = int.Parse(txtBeaconHours.StringValue);
				int m = int.Parse(txtBeaconMinutes.StringValue);
				int s = int.Parse(txtBeaconSeconds.StringValue);
				// The message "nul" marks this case so the catch block can tell it apart from a
				// FormatException or OverflowException thrown by int.Parse.
				if(s + 60*m + 3600*h < 1) throw new Exception("nul");
			}
			catch(Exception e)
			{
				if(e.Message == "nul") MainClass.MsgBox("Error", "There must be at least an interval of 1 second.");
				else MainClass.MsgBox("Error", "The interval must be specified in whole numbers.");
				return;
			}
			//save stuffs!
			NSUserDefaults.StandardUserDefaults["h"] = (NSString)txtBeaconHours.StringValue;
			NSUserDefaults.StandardUserDefaults["m"] = (NSString)txtBeaconMinutes.StringValue;
			NSUserDefaults.StandardUserDefaults["s"] = (NSString)txtBeaconSeconds.StringValue;
			NSUserDefaults.StandardUserDefaults.Synchronize();
			// AppDelegate creates the timer once, in FinishedLaunching, and it keeps its old
			// period, so the new interval takes effect only after a restart.
			MainClass.MsgBox("Saved", "The beacon interval has been set.\nPlease restart the app.");
			Fill();
		}

		/// <summary>
		/// Works as a toggle. If the stored token or email is empty, it logs in with the typed
		/// email and password; otherwise it logs out by clearing both keys. Fill runs at the end on
		/// every path, so after a rejected login the fields are reloaded from defaults and what was
		/// typed is lost.
		/// </summary>
		[Export("doLoginLogout:")]
		private void doLoginLogout(NSObject sender)
		{
			//check stuff
			string token = NSUserDefaults.StandardUserDefaults["token"].ToString();
			string email = NSUserDefaults.StandardUserDefaults["email"].ToString();
			string password = "";
			if(token == "" || email == "")
			{
				//login
				email = txtLogin_email.StringValue;
				password = txtLogin_password.StringValue;
				// The password is checked first, so an empty password with a bad email reports
				// only the password.
				if(password == "") { MainClass.MsgBox("Invalid password", "The password should not be empty."); }
				else if(!email.Contains("@")) { MainClass.MsgBox("Invalid email", "Please enter a valid email address."); }
				else
				{
					//go send it to the server
					try 
					{
						// If newToken throws, both keys stay as they were and the state remains
						// logged out. Only the token and email are ever stored.
						token = FindYourMacInterface.newToken(email, password);
						//get liff!
						NSUserDefaults.StandardUserDefaults["token"] = (NSString)token;
						// Both keys must be non-empty for the next click to take the logout
						// branch.
						NSUserDefaults.StandardUserDefaults["email"] = (NSString)txtLogin_email.StringValue;
						MainClass.MsgBox("Token saved!", "Your unique token has been saved.\nRemember, your username and password are not stored on this computer.");
					}
					catch(Exception e)
					{
						MainClass.MsgBox("Error", e.Message);
					}
				}
			}
			else 
			{
				//logout!
				NSUserDefaults.StandardUserDefaults["token"] = (NSString)"";
				// With both keys empty, Fill shows an empty, editable login form.
				NSUserDefaults.StandardUserDefaults["email"] = (NSString)"";
			}
			//fill properties
			Fill();
		}


		#region Window state management

		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();
			
			// Outlets are connected once the nib has loaded, so this is the first point at which
			// Fill can set the text fields.
			Fill();
		}


		#endregion

		#region Outlets

		/// <summary>
		/// Each outlet getter fetches its control by the Connect name and caches it in the matching
		/// __mt_ field, and the setter updates both. The name string has to match the outlet name
		/// in the nib.
		/// </summary>
		[Connect ("btnLogin")]
		NSButton btnLogin {
			get {
				__mt_btnLogin = (NSButton) GetNativeField ("btnLogin");
				return __mt_btnLogin;
			}
			set {
				__mt_btnLogin = value;
				SetNativeField ("btnLogin", value);
			}
		}

		[Connect ("btnRegister")]
		NSButton btnRegister {
			get {
				__mt_btnRegister = (NSButton) GetNativeField ("btnRegister");
				return __mt_btnRegister;
			}
			set {
				__mt_btnRegister = value;
				SetNativeField ("btnRegister", value);
			}
		}

		[Connect ("txtBeaconHours")]
		NSTextField txtBeaconHours {
			get {
				__mt_txtBeaconHours = (NSTextField) GetNativeField ("txtBeaconHours");
				return __mt_txtBeaconHours;
			}
			set {
				__mt_txtBeaconHours = value;
				SetNativeField ("txtBeaconHours", value);
			}
		}

		[Connect ("txtBeaconMinutes")]
		NSTextField txtBeaconMinutes {
			get {
				__mt_txtBeaconMinutes = (NSTextField) GetNativeField ("txtBeaconMinutes");
				return __mt_txtBeaconMinutes;
			}
			set {
				__mt_txtBeaconMinutes = value;
				SetNativeField ("txtBeaconMinutes", value);
			}
		}

		[Connect ("txtBeaconSeconds")]
		NSTextField txtBeaconSeconds {
			get {
				__mt_txtBeaconSeconds = (NSTextField) GetNativeField ("txtBeaconSeconds");
				return __mt_txtBeaconSeconds;
			}
			set {
				__mt_txtBeaconSeconds = value;
				SetNativeField ("txtBeaconSeconds", value);
			}
		}

		[Connect ("txtLogin_email")]
		NSTextField txtLogin_email {
			get {
				__mt_txtLogin_email = (NSTextField) GetNativeField ("txtLogin_email");
				return __mt_txtLogin_email;
			}
			set {
				__mt_txtLogin_email = value;
				SetNativeField ("txtLogin_email", value);
			}
		}

		[Connect ("txtLogin_password")]
		NSTextField txtLogin_password {
			get {
				__mt_txtLogin_password = (NSTextField) GetNativeField ("txtLogin_password");
				return __mt_txtLogin_password;
			}
			set {
				__mt_txtLogin_password = value;
				SetNativeField ("txtLogin_password", value);
			}
		}

		[Connect ("txtRegisterCity")]
		NSTextField txtRegisterCity {
			get {
				__mt_txtRegisterCity = (NSTextField) GetNativeField ("txtRegisterCity");
				return __mt_txtRegisterCity;
			}
			set {
				__mt_txtRegisterCity = value;
				SetNativeField ("txtRegisterCity", value);
			}
		}

		[Connect ("txtRegisterCountry")]
		NSTextField txtRegisterCountry {
			get {
				__mt_txtRegisterCountry = (NSTextField) GetNativeField ("txtRegisterCountry");
				return __mt_txtRegisterCountry;
			}
			set {
				__mt_txtRegisterCountry = value;
				SetNativeField ("txtRegisterCountry", value);
			}
		}

		[Connect ("txtRegisterEmail")]
		NSTextField txtRegisterEmail {
			get {
				__mt_txtRegisterEmail = (NSTextField) GetNativeField ("txtRegisterEmail");
				return __mt_txtRegisterEmail;
			}
			set {
				__mt_txtRegisterEmail = value;
				SetNativeField ("txtRegisterEmail", value);
			}
		}

		[Connect ("txtRegisterFirstName")]
		NSTextField txtRegisterFirstName {
			get {
				__mt_txtRegisterFirstName = (NSTextField) GetNativeField ("txtRegisterFirstName");
				return __mt_txtRegisterFirstName;
			}
			set {
				__mt_txtRegisterFirstName = value;
				SetNativeField ("txtRegisterFirstName", value);
			}
		}

		[Connect ("txtRegisterLastName")]
		NSTextField txtRegisterLastName {
			get {
				__mt_txtRegisterLastName = (NSTextField) GetNativeField ("txtRegisterLastName");
				return __mt_txtRegisterLastName;
			}
			set {
				__mt_txtRegisterLastName = value;
				SetNativeField ("txtRegisterLastName", value);
			}
		}

		[Connect ("txtRegisterPassword")]
		NSTextField txtRegisterPassword {
			get {
				__mt_txtRegisterPassword = (NSTextField) GetNativeField ("txtRegisterPassword");
				return __mt_txtRegisterPassword;
			}
			set {
				__mt_txtRegisterPassword = value;
				SetNativeField ("txtRegisterPassword", value);
			}
		}

		[Connect ("txtRegisterPasswordAgain")]
		NSTextField txtRegisterPasswordAgain {
			get {
				__mt_txtRegisterPasswordAgain = (NSTextField) GetNativeField ("txtRegisterPasswordAgain");
				return __mt_txtRegisterPasswordAgain;
			}
			set {
				__mt_txtRegisterPasswordAgain = value;
				SetNativeField ("txtRegisterPasswordAgain", value);
			}
		}

		#endregion
	}
}
