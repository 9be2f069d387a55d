// Stand-in for MonoMac's Foundation, so that the app runs off macOS: only the members the app
// calls. The user defaults are kept in a plain file in the user's home folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace MonoMac.Foundation
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public string Name { get; }
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
	public sealed class ExportAttribute : Attribute
	{
		public ExportAttribute(string selector) { Selector = selector; }
		public string Selector { get; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ConnectAttribute : Attribute
	{
		public ConnectAttribute(string name) { }
	}

	public class NSObject : IDisposable
	{
		readonly Dictionary<string, NSObject> nativeFields = new Dictionary<string, NSObject>();

		public NSObject() { }
		public NSObject(IntPtr handle) { }
		public NSObject(NSCoder coder) { }

		public NSObject GetNativeField(string name)
		{
			NSObject value;
			nativeFields.TryGetValue(name, out value);
			return value;
		}

		public void SetNativeField(string name, NSObject value) { nativeFields[name] = value; }

		// Runs the action on the main thread's run loop and waits until it has run.
		public void InvokeOnMainThread(NSAction action)
		{
			if (Thread.CurrentThread == MainLoop.Thread) action();
			else using (var done = new ManualResetEventSlim())
			{
				MainLoop.Post(() => { action(); done.Set(); });
				done.Wait();
			}
		}

		public void Dispose() { }
	}

	public delegate void NSAction();

	// The main thread's run loop: typed commands, actions invoked on the main thread and location
	// reports run on it one at a time, in the order they were posted, until a null action is posted.
	static class MainLoop
	{
		static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		internal static Thread Thread;

		internal static void Post(Action action) { queue.Add(action); }

		internal static void Run()
		{
			Action action;
			while ((action = queue.Take()) != null) action();
		}
	}

	public class NSString : NSObject
	{
		readonly string value;

		public NSString(string value) { this.value = value; }

		public static explicit operator NSString(string value) { return new NSString(value); }

		public override string ToString() { return value; }
	}

	public class NSUserDefaults : NSObject
	{
		static readonly string file = Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".NSUserDefaults");
		public static readonly NSUserDefaults StandardUserDefaults = new NSUserDefaults();
		readonly Dictionary<string, string> values = new Dictionary<string, string>();

		NSUserDefaults()
		{
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file))
					values[line.Remove(line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
		}

		public NSObject this[string key]
		{
			get { lock (values) return values.ContainsKey(key) ? new NSString(values[key]) : null; }
			set { SetString(value.ToString(), key); }
		}

		public void SetString(string value, string key)
		{
			lock (values) values[key] = value;
			Synchronize();
		}

		public bool Synchronize()
		{
			lock (values) File.WriteAllLines(file, values.Select(v => v.Key + "\t" + v.Value));
			return true;
		}
	}

	public class NSAutoreleasePool : NSObject { }

	public class NSCoder : NSObject { }

	public class NSErrorEventArgs : EventArgs { }

	public class NSBundle : NSObject
	{
		public static readonly NSBundle MainBundle = new NSBundle();

		// The resources lie beside the exe, where a Mac bundle has them in Contents/Resources.
		public string PathForResource(string name, string ofType)
		{
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + "." + ofType);
			return File.Exists(path) ? path : null;
		}
	}

	public class NSUrl : NSObject
	{
		readonly string url;

		public NSUrl(string url) { this.url = url; }

		public override string ToString() { return url; }
	}
}
