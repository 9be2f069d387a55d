// Stand-in for the fym web service, which can't be had here: a small working replacement that
// answers the app's three SOAP calls (RPC/encoded, namespace urn:fym_service) over HTTPS and lists
// the locations sent on its site over HTTP. State is kept in memory while it runs.
// Usage: mono FymService.exe PORT; the app reaches it with http_proxy=http://127.0.0.1:PORT, which
// it asks to CONNECT to fym.example:443 for HTTPS. The stand-in makes a certificate for fym.example
// with openssl and adds it to the Mono trust store of the user who runs it (under
// XDG_CONFIG_HOME), as a Mac trusts the real service's certificate.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;

namespace FymService
{
	static class Program
	{
		static readonly XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/", xsi = "http://www.w3.org/2001/XMLSchema-instance", fym = "urn:fym_service";
		static readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
		static readonly Dictionary<string, string> accounts = new Dictionary<string, string>();
		static readonly List<string> locations = new List<string>();

		static void Main(string[] args)
		{
			X509Certificate2 certificate = Certificate();
			var listener = new TcpListener(IPAddress.Any, int.Parse(args[0]));
			listener.Start();
			Console.WriteLine("Listening on port " + args[0]);
			while (true)
				using (TcpClient client = listener.AcceptTcpClient())
					try { Serve(client.GetStream(), false, certificate); }
					catch (Exception e) { Console.WriteLine("Connection dropped: " + e.Message); }
		}

		// Answers one request: CONNECT opens the HTTPS tunnel and serves the request inside it, GET
		// lists the locations, and a POST over HTTPS is a SOAP call; the service takes no call over
		// plain HTTP.
		static void Serve(Stream stream, bool secure, X509Certificate2 certificate)
		{
			string[] request = ReadLine(stream).Split(' ');
			var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			for (string line; (line = ReadLine(stream)) != "";)
				headers[line.Remove(line.IndexOf(':'))] = line.Substring(line.IndexOf(':') + 1).Trim();
			if (request[0] == "CONNECT")
			{
				Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
				var tls = new SslStream(stream);
				tls.AuthenticateAsServer(certificate);
				Serve(tls, true, certificate);
				return;
			}
			string status = "200 OK", type = "text/plain; charset=utf-8", answer;
			if (request[0] == "GET")
			{
				Console.WriteLine("GET " + request[1]);
				answer = string.Concat(locations.Select(l => l + "\n"));
			}
			else if (!secure)
			{
				Console.WriteLine(request[0] + " over HTTP refused");
				status = "403 Forbidden";
				answer = "The fym service takes calls over HTTPS only.";
			}
			else
			{
				var body = new byte[int.Parse(headers["Content-Length"])];
				for (int read = 0; read < body.Length;) read += stream.Read(body, read, body.Length - read);
				XElement call = XDocument.Load(new MemoryStream(body)).Root.Element(soap + "Body").Elements().First();
				Func<string, string> parameter = name => call.Element(name).Value;
				string result = Answer(call.Name.LocalName, parameter);
				Console.WriteLine(call.Name.LocalName + ": " + result);
				type = "text/xml; charset=utf-8";
				answer = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "SOAP-ENV", soap), new XAttribute(XNamespace.Xmlns + "ns", fym),
					new XAttribute(XNamespace.Xmlns + "xsi", xsi), new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"),
					new XElement(soap + "Body", new XElement(fym + (call.Name.LocalName + "Response"),
						new XElement("return", new XAttribute(xsi + "type", "xsd:string"), result)))).ToString();
			}
			byte[] content = Encoding.UTF8.GetBytes(answer);
			Write(stream, "HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(content, 0, content.Length);
			stream.Flush();
		}

		static string ReadLine(Stream stream)
		{
			var line = new StringBuilder();
			for (int b; (b = stream.ReadByte()) >= 0 && b != '\n';)
				if (b != '\r') line.Append((char)b);
			return line.ToString();
		}

		static void Write(Stream stream, string text)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}

		static X509Certificate2 Certificate()
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			Run("openssl", "req -x509 -newkey rsa:2048 -nodes -days 30 -subj /CN=fym.example -addext subjectAltName=DNS:fym.example -keyout key.pem -out cert.pem", folder);
			Run("openssl", "pkcs12 -export -legacy -passout pass: -inkey key.pem -in cert.pem -out cert.pfx", folder);
			Run("cert-sync", "--user cert.pem", folder);
			return new X509Certificate2(Path.Combine(folder, "cert.pfx"), "");
		}

		static void Run(string command, string arguments, string folder)
		{
			var info = new ProcessStartInfo(command, arguments) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
			using (Process process = Process.Start(info))
			{
				process.StandardError.ReadToEndAsync();
				process.StandardOutput.ReadToEnd();
				process.WaitForExit();
			}
		}

		static string Answer(string method, Func<string, string> parameter)
		{
			switch (method)
			{
				case "registerUser":
					if (passwords.ContainsKey(parameter("email"))) return "EMAIL_ALREADY_REGISTERED";
					passwords[parameter("email")] = parameter("password");
					return "REGISTER_OK";
				case "createToken":
					if (!passwords.TryGetValue(parameter("email"), out string password) || password != parameter("password")) return "INVALID_USERNAME_OR_PASSWORD";
					string token = Guid.NewGuid().ToString("N");
					accounts[token] = parameter("email");
					return token;
				case "addLocation":
					if (!accounts.TryGetValue(parameter("token"), out string email)) return "INVALID_TOKEN";
					locations.Add(DateTime.Now.ToString("s") + " " + email + " " + parameter("latitude") + ", " + parameter("longitude") + " " + parameter("desc"));
					return "LOCATION_ADDED";
				default:
					return "UNKNOWN_METHOD";
			}
		}
	}
}
