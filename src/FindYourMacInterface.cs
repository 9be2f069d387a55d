/*
 * Registers accounts, creates tokens and sends one location beacon through the fym_service SOAP
 * proxy. sendBeacon needs a non-empty token in the standard user defaults, creates the shared
 * static location manager if needed, and starts location updates. On an update with a token, the
 * handler posts the coordinates, the token and the machine name, then stops, disposes and clears
 * the manager. The failure handler does the same without posting.
 */
using System;
using System.Xml.Serialization;
using System.Web.Services;
using MonoMac.Foundation;
using MonoMac.CoreLocation;

namespace FindYourMac
{
	public class FindYourMacInterface : CLLocationManagerDelegate
	{
		/// <summary>
		/// Null means no beacon is in progress; the handlers reset it to null, so the next
		/// sendBeacon builds a new manager.
		/// </summary>
		public static CLLocationManager clmgr;
		  
		public FindYourMacInterface ()
		{
		}
		
		public static void registerUser(string email, string password, string first_name, string last_name, string country, string city)
		{
			be.galsalix.fym.fym_service fym = new be.galsalix.fym.fym_service();
			
			string result = fym.registerUser(email,password,first_name,last_name,country,city);
			
			// Any reply other than REGISTER_OK becomes the exception message, so callers see the
			// service's own code.
			if (result != "REGISTER_OK"){
				throw new Exception(result);
			}
		}
		
		public static void sendBeacon()
		{			
			Console.WriteLine("beacon send initiated");
			
			if (NSUserDefaults.StandardUserDefaults["token"] != null && NSUserDefaults.StandardUserDefaults["token"].ToString() != ""){
				// Handlers are attached only when a manager is created, so calling again while
				// updates run does not subscribe twice.
				if (FindYourMacInterface.clmgr == null){
					FindYourMacInterface.clmgr = new CLLocationManager();
					FindYourMacInterface.clmgr.UpdatedLocation += HandleClmgrUpdatedLocation;
					FindYourMacInterface.clmgr.Failed += HandleClmgrFailed;
				}
			clmgr.StartUpdatingLocation();
			}
			else{
				throw new Exception("No token saved. Please login using the preferences pane.");
			}
		}

		static void HandleClmgrFailed (object sender, NSErrorEventArgs e)
		{
			FindYourMacInterface.clmgr.StopUpdatingLocation();
			FindYourMacInterface.clmgr.Dispose();
			FindYourMacInterface.clmgr = null;
			Console.WriteLine("No location for you!");
		}
		
		
		public static string newToken(string email, string password){
			be.galsalix.fym.fym_service fym = new be.galsalix.fym.fym_service();
			
			string result = fym.createToken(email,password);
			
			// Only this reply counts as failure; any other string is returned as the token.
			if (result == "INVALID_USERNAME_OR_PASSWORD"){
				throw new Exception("Invalid username or password.");
			}
			return result;
		}

		
		
		static void HandleClmgrUpdatedLocation (object sender, CLLocationUpdatedEventArgs e)
		{
			try{
				string token = NSUserDefaults.StandardUserDefaults["token"].ToString();
				if (token != ""){
					be.galsalix.fym.fym_service fym = new be.galsalix.fym.fym_service();
			
					fym.addLocation(e.NewLocation.Coordinate.Latitude, 
					                e.NewLocation.Coordinate.Longitude,
					                token, System.Environment.MachineName);
					
					Console.WriteLine("Location send and determined.");
					
					FindYourMacInterface.clmgr.StopUpdatingLocation();
					FindYourMacInterface.clmgr.Dispose();
					FindYourMacInterface.clmgr = null;
				}
			}
			catch (Exception ex){
				Console.WriteLine(ex.Message);
			}

		}
		
		~FindYourMacInterface(){
			if (FindYourMacInterface.clmgr != null){
				FindYourMacInterface.clmgr.StopUpdatingLocation();
				FindYourMacInterface.clmgr.Dispose();
				FindYourMacInterface.clmgr = null;
			}
		}
	}
	
}
