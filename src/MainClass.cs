/*
 * Starts the Cocoa application and provides two static helpers: a modal alert with a single Ok
 * button, and a routine that seeds any missing user defaults before they are read.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace FindYourMac
{
	class MainClass
	{
		public MainClass ()
		{
		}
		
		static void Main (string[] args)
		{
			// Any exception escaping the run loop is printed to standard error before the process
			// ends.
			try 
			{
				NSApplication.Init ();
				NSApplication.Main (args);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
		}

		public static void MsgBox(string title, string message)
		{
			NSAlert a = NSAlert.WithMessage(title, "Ok", "", "", message);
			a.RunModal();
		}
		
		/// <summary>
		/// Each key is written only when it is absent, so saved values survive a restart. The seeds
		/// give a 0 h 15 min 0 s interval and an empty token and email.
		/// </summary>
		public static void initsett()
		{
			using(var pool = new NSAutoreleasePool()) 
			{
				if(NSUserDefaults.StandardUserDefaults["token"] == null) NSUserDefaults.StandardUserDefaults.SetString("", "token");
				if(NSUserDefaults.StandardUserDefaults["h"] == null) NSUserDefaults.StandardUserDefaults.SetString("0", "h");
				if(NSUserDefaults.StandardUserDefaults["m"] == null) NSUserDefaults.StandardUserDefaults.SetString("15", "m");
				if(NSUserDefaults.StandardUserDefaults["s"] == null) NSUserDefaults.StandardUserDefaults.SetString("0", "s");
				if(NSUserDefaults.StandardUserDefaults["email"] == null) NSUserDefaults.StandardUserDefaults.SetString("", "email");
			}
		}
		
	}
}
