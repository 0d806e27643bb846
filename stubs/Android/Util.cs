// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Android.Util: the display's metrics and the units text sizes are given in.
using System;

namespace Android.Util
{
	/// <summary>The display: a phone of 360 x 640 dp at density 2 (720 x 1280 pixels).</summary>
	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; } = 2f;

		public float ScaledDensity { get; set; } = 2f;

		public int DensityDpi { get; set; } = 320;

		public int WidthPixels { get; set; } = 720;

		public int HeightPixels { get; set; } = 1280;

		public float Xdpi { get; set; } = 320f;

		public float Ydpi { get; set; } = 320f;
	}

	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1,
		Sp = 2,
		Pt = 3,
		In = 4,
		Mm = 5,
	}

	public class TypedValue : Java.Lang.Object
	{
		public static float ApplyDimension (ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			switch (unit) {
			case ComplexUnitType.Px:
				return value;
			case ComplexUnitType.Dip:
				return value * metrics.Density;
			case ComplexUnitType.Sp:
				return value * metrics.ScaledDensity;
			case ComplexUnitType.Pt:
				return value * metrics.Xdpi / 72f;
			case ComplexUnitType.In:
				return value * metrics.Xdpi;
			case ComplexUnitType.Mm:
				return value * metrics.Xdpi / 25.4f;
			default:
				throw new ArgumentOutOfRangeException (nameof (unit));
			}
		}
	}
}
