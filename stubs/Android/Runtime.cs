// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// The types here grow with their callers.
// The binding machinery: Android.Runtime and Java.Interop.
using System;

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
}

namespace Java.Interop
{
	public static class JniEnvironment
	{
	}
}
