// Stand-in for Xamarin.Forms(.Platform.Android): Forms keeps the Android context the app started with; ExportRenderer
// names the renderer the platform makes for an element type.
using System;

namespace Xamarin.Forms
{
	public static class Forms
	{
		public static Android.Content.Context Context { get; private set; }

		public static bool IsInitialized { get; private set; }

		public static void Init (Android.Content.Context activity, Android.OS.Bundle bundle)
		{
			Context = activity;
			IsInitialized = true;
		}
	}

	[AttributeUsage (AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : Attribute
	{
		public ExportRendererAttribute (Type handler, Type target)
		{
			HandlerType = handler;
			TargetType = target;
		}

		// The element type (handler) and the renderer type (target) that shows it.
		public Type HandlerType { get; private set; }
		public Type TargetType { get; private set; }
	}
}
