using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace FindYourMac.Tests
{
	// Runs the fym service stand-in on a free port; the app reaches it as its http_proxy and trusts
	// its certificate through XDG_CONFIG_HOME.
	public sealed class Service : IDisposable
	{
		static readonly string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/FymService/bin/Debug/net48/FymService.exe"));
		readonly Process process;

		public Service()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Proxy = "http://127.0.0.1:" + port;
			var info = new ProcessStartInfo("mono", exe + " " + port) { UseShellExecute = false, RedirectStandardOutput = true };
			info.EnvironmentVariables["XDG_CONFIG_HOME"] = Config = App.NewHome();
			process = Process.Start(info);
			process.StandardOutput.ReadLine();
		}

		public string Proxy { get; }

		// The trust store that holds the stand-in's certificate for fym.example.
		public string Config { get; }

		// The site that "View past locations" opens, fetched through the same proxy.
		public string Page()
		{
			using (var client = new WebClient { Proxy = new WebProxy(Proxy) })
				return client.DownloadString("http://fym.example");
		}

		public void Dispose() { process.Kill(); }
	}
}
