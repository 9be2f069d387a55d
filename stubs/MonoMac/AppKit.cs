// Stand-in for MonoMac's AppKit, so that the app runs off macOS: only the members the app calls.
// The run loop runs typed commands from standard input (see README.md), alerts and opened
// addresses are printed, and nibs are loaded from the .xib files beside the exe.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;

namespace MonoMac.AppKit
{
	public class NSApplication : NSObject
	{
		static readonly NSApplication shared = new NSApplication();

		/// <summary>
		/// Init does nothing in this stub, while MonoMac's NSApplication.Init sets up the Cocoa
		/// application before any AppKit object is made.
		/// </summary>
		public static void Init() { }

		public static void Main(string[] args)
		{
			// Standard output stays open to the end, as the console does on a Mac, so that what
			// finalizers print while the process ends still reaches it.
			Stream output = Console.OpenStandardOutput();
			GC.SuppressFinalize(output);
			Console.SetOut(new StreamWriter(output) { AutoFlush = true });
			MainLoop.Thread = Thread.CurrentThread;
			XElement key = XDocument.Load(NSBundle.MainBundle.PathForResource("Info", "plist"))
				.Descendants("key").First(k => k.Value == "NSMainNibFile");
			Nib.Load(((XElement)key.NextNode).Value, shared);
			((NSApplicationDelegate)shared.GetNativeField("delegate")).FinishedLaunching(shared);
			new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					string[] words = line.Split(new[] { ' ' }, 2);
					MainLoop.Post(() => Run(words[0], words.Length > 1 ? words[1] : ""));
				}
				MainLoop.Post(null);
			}) { IsBackground = true }.Start();
			MainLoop.Run();
		}

		static void Run(string command, string argument)
		{
			NSWindow window = NSWindow.Shown;
			if (command == "menu")
			{
				NSMenuItem item = NSStatusBar.SystemStatusBar.Items.SelectMany(s => s.Menu.Items).FirstOrDefault(i => i.Title == argument);
				if (item == null) Console.WriteLine("No menu item " + argument);
				else item.Activated();
			}
			else if (window == null) Console.WriteLine("No window is open.");
			else if (command == "show")
				foreach (NSTextField f in window.Views.OfType<NSTextField>())
					Console.WriteLine(f.Outlet + " \"" + f.StringValue + "\" " + (f.Editable ? "editable" : "not editable"));
			else if (command == "click")
			{
				NSButton button = window.Views.OfType<NSButton>().FirstOrDefault(b => b.Title == argument);
				if (button == null) Console.WriteLine("No button " + argument);
				else button.Activated();
			}
			else if (command == "type")
			{
				string[] words = argument.Split(new[] { ' ' }, 2);
				NSTextField field = window.Views.OfType<NSTextField>().FirstOrDefault(f => f.Outlet == words[0]);
				if (field == null) Console.WriteLine("No text field " + words[0]);
				else if (!field.Editable) Console.WriteLine(words[0] + " is not editable.");
				else field.StringValue = words.Length > 1 ? words[1] : "";
			}
			else Console.WriteLine("Unknown command " + command);
		}
	}

	public class NSApplicationDelegate : NSObject
	{
		public virtual void FinishedLaunching(NSObject notification) { }
	}

	public class NSWindow : NSObject
	{
		internal static NSWindow Shown;
		internal readonly List<NSControl> Views = new List<NSControl>();

		public NSWindow(IntPtr handle) : base(handle) { }
		public NSWindow(NSCoder coder) : base(coder) { }

		/// <summary>
		/// Only records this window as the one the typed commands act on; on a Mac the window is
		/// also brought to the front and made the key window.
		/// </summary>
		public void MakeKeyAndOrderFront(NSObject sender) { Shown = this; }
	}

	public class NSWindowController : NSObject
	{
		readonly string windowNibName;

		public NSWindowController(IntPtr handle) : base(handle) { }
		public NSWindowController(NSCoder coder) : base(coder) { }
		public NSWindowController(string windowNibName) { this.windowNibName = windowNibName; }

		// The nib is loaded the first time the window is asked for, with this controller as its owner.
		public NSWindow Window
		{
			get
			{
				if (GetNativeField("window") == null && windowNibName != null)
				{
					Nib.Load(windowNibName, this);
					WindowDidLoad();
				}
				return (NSWindow)GetNativeField("window");
			}
		}

		public virtual void WindowDidLoad() { }
	}

	public class NSControl : NSObject
	{
		internal string Outlet;
		internal Action Activated;

		public string StringValue { get; set; }
	}

	public class NSTextField : NSControl
	{
		public bool Editable { get; set; }
	}

	public class NSButton : NSControl
	{
		public string Title { get; set; }
	}

	public class NSMenu : NSObject
	{
		internal readonly List<NSMenuItem> Items = new List<NSMenuItem>();
	}

	public class NSMenuItem : NSObject
	{
		internal Action Activated;

		public string Title { get; set; }
	}

	public class NSStatusBar : NSObject
	{
		public static readonly NSStatusBar SystemStatusBar = new NSStatusBar();
		internal readonly List<NSStatusItem> Items = new List<NSStatusItem>();

		/// <summary>
		/// The length is ignored in this stub, while on a Mac it sets the width of the item in the
		/// menu bar.
		/// </summary>
		public NSStatusItem CreateStatusItem(float length)
		{
			var item = new NSStatusItem();
			Items.Add(item);
			return item;
		}
	}

	public class NSStatusItem : NSObject
	{
		public NSMenu Menu { get; set; }
		public NSImage Image { get; set; }
	}

	public class NSImage : NSObject
	{
		/// <summary>
		/// Only checks that the file exists and keeps no image, while MonoMac's NSImage reads the
		/// image from the file.
		/// </summary>
		public NSImage(string fileName)
		{
			if (!File.Exists(fileName)) throw new ArgumentException("No image file at " + fileName);
		}
	}

	public class NSAlert : NSObject
	{
		string messageText, informativeText;

		/// <summary>
		/// The three button titles are ignored in this stub, while Cocoa shows them as the alert's
		/// buttons.
		/// </summary>
		public static NSAlert WithMessage(string messageText, string defaultButton, string alternateButton, string otherButton, string informativeText)
		{
			return new NSAlert { messageText = messageText, informativeText = informativeText };
		}

		// Prints the alert on one line and answers as if its default button were clicked.
		public int RunModal()
		{
			Console.WriteLine("ALERT " + messageText + ": " + informativeText.Replace('\n', ' '));
			return 1;
		}
	}

	public class NSWorkspace : NSObject
	{
		public static readonly NSWorkspace SharedWorkspace = new NSWorkspace();

		public bool OpenUrl(NSUrl url)
		{
			Console.WriteLine("OPEN " + url);
			return true;
		}
	}

	// Loads a .xib from beside the exe as Cocoa loads a nib: creates each object it names (a custom
	// class by its [Register] name), puts items and views into their menu or window, then sets the
	// outlets through SetNativeField and gives each action its selector and target.
	static class Nib
	{
		static readonly Dictionary<string, Type> kinds = new Dictionary<string, Type> {
			{ "menu", typeof(NSMenu) }, { "menuItem", typeof(NSMenuItem) }, { "window", typeof(NSWindow) },
			{ "textField", typeof(NSTextField) }, { "secureTextField", typeof(NSTextField) }, { "button", typeof(NSButton) } };

		internal static void Load(string name, NSObject owner)
		{
			XElement root = XDocument.Load(NSBundle.MainBundle.PathForResource(name, "xib")).Root.Element("objects");
			var objects = new Dictionary<string, NSObject> { { "-2", owner } };
			foreach (XElement e in root.Descendants())
			{
				string id = (string)e.Attribute("id"), custom = (string)e.Attribute("customClass");
				Type type;
				if (id == null || id.StartsWith("-") || !kinds.TryGetValue(e.Name.LocalName, out type) && custom == null) continue;
				if (custom != null) type = Runtime.ClassNamed(custom);
				var o = (NSObject)(type.GetConstructor(new[] { typeof(NSCoder) }) != null ? Activator.CreateInstance(type, new NSCoder()) : Activator.CreateInstance(type));
				XElement cell = e.Elements().FirstOrDefault(c => (string)c.Attribute("key") == "cell");
				string title = (string)(cell ?? e).Attribute("title") ?? "";
				if (o is NSTextField field)
				{
					field.StringValue = title;
					field.Editable = (string)cell.Attribute("editable") == "YES";
				}
				if (o is NSButton button) button.Title = title;
				if (o is NSMenuItem item) item.Title = title;
				NSObject parent = e.Ancestors().Select(a => (string)a.Attribute("id")).Where(a => a != null && objects.ContainsKey(a)).Select(a => objects[a]).FirstOrDefault();
				if (parent is NSMenu menu) menu.Items.Add((NSMenuItem)o);
				if (parent is NSWindow window) window.Views.Add((NSControl)o);
				objects[id] = o;
			}
			foreach (XElement connections in root.Descendants("connections"))
			{
				NSObject source = objects[(string)connections.Parent.Attribute("id")];
				foreach (XElement outlet in connections.Elements("outlet"))
				{
					NSObject destination = objects[(string)outlet.Attribute("destination")];
					source.SetNativeField((string)outlet.Attribute("property"), destination);
					if (destination is NSControl control) control.Outlet = (string)outlet.Attribute("property");
				}
				foreach (XElement action in connections.Elements("action"))
				{
					NSObject target = objects[(string)action.Attribute("target")];
					Action send = () => Runtime.Send(target, (string)action.Attribute("selector"), source);
					if (source is NSMenuItem item) item.Activated = send;
					else ((NSControl)source).Activated = send;
				}
			}
		}
	}
}
