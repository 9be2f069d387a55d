using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace FindYourMac.Tests
{
	// Runs the app as the README starts it, with its own HOME, typing the given commands.
	static class App
	{
		static readonly string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../src/bin/Debug/net48/FindYourMac.exe"));

		public static string NewHome()
		{
			string home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(home);
			return home;
		}

		// Input stays open for the given time after the commands, then the run loop ends.
		public static (string Output, int ExitCode) Run(string home, string commands, int openMs = 0, string location = null, Service service = null)
		{
			var info = new ProcessStartInfo("mono", exe) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
			info.EnvironmentVariables["HOME"] = home;
			info.EnvironmentVariables.Remove("CLLOCATION");
			if (location != null) info.EnvironmentVariables["CLLOCATION"] = location;
			info.EnvironmentVariables.Remove("http_proxy");
			if (service != null)
			{
				info.EnvironmentVariables["http_proxy"] = service.Proxy;
				info.EnvironmentVariables["XDG_CONFIG_HOME"] = service.Config;
			}
			using (Process process = Process.Start(info))
			{
				process.StandardInput.Write(commands);
				process.StandardInput.Flush();
				Thread.Sleep(openMs);
				process.StandardInput.Close();
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return (output, process.ExitCode);
			}
		}
	}
}
