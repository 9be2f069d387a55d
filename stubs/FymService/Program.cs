// Stand-in for the fym web service, which can't be had here: a small working replacement that
// answers the app's three SOAP calls (RPC/encoded, namespace urn:fym_service) and lists the
// locations sent on its site. State is kept in memory while it runs.
// Usage: mono FymService.exe PORT; the app reaches it with http_proxy=http://127.0.0.1:PORT.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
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
			var listener = new HttpListener();
			listener.Prefixes.Add("http://*:" + args[0] + "/");
			listener.Start();
			Console.WriteLine("Listening on port " + args[0]);
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				string answer;
				if (context.Request.HttpMethod == "GET")
				{
					Console.WriteLine("GET " + context.Request.RawUrl);
					context.Response.ContentType = "text/plain; charset=utf-8";
					answer = string.Concat(locations.Select(l => l + "\n"));
				}
				else
				{
					XElement call = XDocument.Load(context.Request.InputStream).Root.Element(soap + "Body").Elements().First();
					Func<string, string> parameter = name => call.Element(name).Value;
					string result = Answer(call.Name.LocalName, parameter);
					Console.WriteLine(call.Name.LocalName + ": " + result);
					context.Response.ContentType = "text/xml; charset=utf-8";
					answer = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "SOAP-ENV", soap), new XAttribute(XNamespace.Xmlns + "ns", fym),
						new XAttribute(XNamespace.Xmlns + "xsi", xsi), new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"),
						new XElement(soap + "Body", new XElement(fym + (call.Name.LocalName + "Response"),
							new XElement("return", new XAttribute(xsi + "type", "xsd:string"), result)))).ToString();
				}
				byte[] body = Encoding.UTF8.GetBytes(answer);
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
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
