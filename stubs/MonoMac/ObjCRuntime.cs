// Stand-in for MonoMac's ObjCRuntime: the class lookup and message sending that the
// Objective-C runtime does on a Mac, done here with reflection over [Register] and [Export].
using System;
using System.Linq;
using System.Reflection;
using MonoMac.Foundation;

namespace MonoMac.ObjCRuntime
{
	public static class Runtime
	{
		internal static Type ClassNamed(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => t.GetCustomAttribute<RegisterAttribute>(false)?.Name == name);
		}

		// Calls the method of the target exported under the selector, as an action with its sender.
		internal static void Send(NSObject target, string selector, NSObject sender)
		{
			MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.First(m => m.GetCustomAttribute<ExportAttribute>()?.Selector == selector);
			method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { sender });
		}
	}
}
