// Stand-in for Xamarin.Forms: Color, an RGBA value in 0..1 with the named colours and constructors the app uses.
using System;
using System.Globalization;

namespace Xamarin.Forms
{
	public struct Color : IEquatable<Color>
	{
		readonly bool isDefault;

		public Color (double r, double g, double b, double a)
		{
			R = Clamp (r);
			G = Clamp (g);
			B = Clamp (b);
			A = Clamp (a);
			isDefault = false;
		}

		public Color (double r, double g, double b) : this (r, g, b, 1)
		{
		}

		/// <summary>
		/// Default has R, G, B and A all equal to 0 here. Xamarin.Forms' Color.Default reports -1
		/// for each.
		/// </summary>
		Color (bool isDefault) : this (0, 0, 0, 0)
		{
			this.isDefault = isDefault;
		}

		public double R { get; }
		public double G { get; }
		public double B { get; }
		public double A { get; }

		// The "no colour set" value: the platform keeps its own colour.
		public static Color Default => new Color (true);

		public static readonly Color Transparent = new Color (1, 1, 1, 0);
		public static readonly Color White = new Color (1, 1, 1);
		public static readonly Color Black = new Color (0, 0, 0);
		public static readonly Color Gray = FromRgb (128, 128, 128);
		public static readonly Color Red = new Color (1, 0, 0);
		public static readonly Color Green = FromRgb (0, 128, 0);

		public static Color FromRgb (int r, int g, int b) => FromRgba (r, g, b, 255);
		public static Color FromRgba (int r, int g, int b, int a) => new Color (r / 255.0, g / 255.0, b / 255.0, a / 255.0);

		// "#rgb", "#argb", "#rrggbb" or "#aarrggbb", with or without '#'.
		public static Color FromHex (string hex)
		{
			if (hex == null)
				return Default;
			hex = hex.Trim ().TrimStart ('#');
			switch (hex.Length) {
			case 3:
				return FromRgb (Nibble (hex [0]), Nibble (hex [1]), Nibble (hex [2]));
			case 4:
				return FromRgba (Nibble (hex [1]), Nibble (hex [2]), Nibble (hex [3]), Nibble (hex [0]));
			case 6:
				return FromRgb (Byte (hex, 0), Byte (hex, 2), Byte (hex, 4));
			case 8:
				return FromRgba (Byte (hex, 2), Byte (hex, 4), Byte (hex, 6), Byte (hex, 0));
			default:
				return Default;
			}
		}

		static int Nibble (char c) => int.Parse (c.ToString (), NumberStyles.HexNumber) * 17;
		static int Byte (string hex, int at) => int.Parse (hex.Substring (at, 2), NumberStyles.HexNumber);
		static double Clamp (double v) => v < 0 ? 0 : v > 1 ? 1 : v;

		public bool Equals (Color other) => isDefault == other.isDefault && R == other.R && G == other.G && B == other.B && A == other.A;
		public override bool Equals (object obj) => obj is Color && Equals ((Color)obj);
		public override int GetHashCode () => HashCode.Combine (isDefault, R, G, B, A);
		public static bool operator == (Color a, Color b) => a.Equals (b);
		public static bool operator != (Color a, Color b) => !a.Equals (b);

		/// <summary>
		/// Prints "#AARRGGBB". Xamarin.Forms instead prints the A, R, G, B, hue, saturation and
		/// luminosity values.
		/// </summary>
		public override string ToString ()
		{
			if (isDefault)
				return "[Color: Default]";
			return string.Format (CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}",
				(int)Math.Round (A * 255), (int)Math.Round (R * 255), (int)Math.Round (G * 255), (int)Math.Round (B * 255));
		}
	}
}
