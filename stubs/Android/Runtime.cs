// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// The binding machinery: Android.Runtime (handles, resource ids, the unhandled-exception hook) and Java.Interop.
using System;
using System.Linq;
using System.Reflection;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo ("Vernacular")]

namespace Android.Runtime
{
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Constructor
		| AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name)
		{
			Name = name;
		}

		public string Name { get; }

		public bool DoNotGenerateAcw { get; set; }
	}

	/// <summary>Who owns a Java handle handed to a wrapper's constructor.</summary>
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
	}

	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	/// <summary>
	/// Fills the library projects' Resource classes with the ids the app's generated Resource class holds:
	/// finds the app's Resource class among the loaded assemblies and calls its UpdateIdValues once.
	/// </summary>
	public static class ResourceIdManager
	{
		static bool updated;
		static readonly object gate = new object ();

		public static void UpdateIdValues ()
		{
			lock (gate) {
				if (updated)
					return;
				var resourceClass = Android.Content.Res.ResourceTable.FindAppResourceClass ();
				if (resourceClass == null)
					return;
				updated = true;
				var method = resourceClass.GetMethod ("UpdateIdValues", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
				if (method != null)
					method.Invoke (null, null);
			}
		}
	}

	public class RaiseThrowableEventArgs : EventArgs
	{
		public RaiseThrowableEventArgs (Exception exception)
		{
			Exception = exception;
		}

		public Exception Exception { get; }

		public bool Handled { get; set; }
	}

	public static class AndroidEnvironment
	{
		/// <summary>Raised for an exception no app code caught on the main thread (a queued callback that threw).</summary>
		public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

		/// <summary>
		/// Device hook: offers an exception that escaped app code to the app's handlers; true when one marked it handled.
		/// The main-thread queue (Application.RunPending) calls it for callbacks that throw.
		/// </summary>
		public static bool RaiseUnhandledException (Exception exception)
		{
			var handler = UnhandledExceptionRaiser;
			if (handler == null)
				return false;
			var args = new RaiseThrowableEventArgs (exception);
			handler (null, args);
			return args.Handled;
		}
	}
}

namespace Java.Interop
{
	public static class JniEnvironment
	{
	}
}
