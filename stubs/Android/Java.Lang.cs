// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Java.Lang: the base of every bound Java object, and the character sequences the text APIs hand out.
using System;
using System.Threading;

namespace Java.Lang
{
	/// <summary>A Java object seen from C#: it has a handle (non-zero while alive) and can be disposed.</summary>
	public class Object : IDisposable, Android.Runtime.IJavaObject
	{
		static long lastHandle;

		IntPtr handle;

		public Object ()
		{
			handle = new IntPtr (Interlocked.Increment (ref lastHandle));
		}

		/// <summary>The form the runtime uses to wrap an existing Java instance.</summary>
		public Object (IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
		{
			this.handle = handle != IntPtr.Zero ? handle : new IntPtr (Interlocked.Increment (ref lastHandle));
		}

		/// <summary>The Java handle; IntPtr.Zero once the object is disposed.</summary>
		public IntPtr Handle {
			get { return handle; }
		}

		public void Dispose ()
		{
			if (handle == IntPtr.Zero)
				return;
			Dispose (true);
			handle = IntPtr.Zero;
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing)
		{
		}
	}

	/// <summary>java.lang.CharSequence.</summary>
	public interface ICharSequence : Android.Runtime.IJavaObject, IDisposable
	{
		int Length ();

		char CharAt (int index);

		string ToString ();
	}
}

namespace Java.Lang.Reflect
{
	public class Method : Java.Lang.Object
	{
	}
}
