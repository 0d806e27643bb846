// Stand-in for Xamarin.Forms: the small value types and enums the app's views are built from (Thickness, LayoutOptions,
// Font, Keyboard, alignments, Rectangle, Size); plain stored values, no layout maths.
using System;
using System.Globalization;

namespace Xamarin.Forms
{
	public struct Thickness : IEquatable<Thickness>
	{
		public Thickness (double uniformSize) : this (uniformSize, uniformSize, uniformSize, uniformSize)
		{
		}

		public Thickness (double horizontalSize, double verticalSize) : this (horizontalSize, verticalSize, horizontalSize, verticalSize)
		{
		}

		public Thickness (double left, double top, double right, double bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public double Left { get; set; }
		public double Top { get; set; }
		public double Right { get; set; }
		public double Bottom { get; set; }

		public static implicit operator Thickness (double uniformSize) => new Thickness (uniformSize);

		public bool Equals (Thickness other) => Left == other.Left && Top == other.Top && Right == other.Right && Bottom == other.Bottom;
		public override bool Equals (object obj) => obj is Thickness && Equals ((Thickness)obj);
		public override int GetHashCode () => HashCode.Combine (Left, Top, Right, Bottom);
		public static bool operator == (Thickness a, Thickness b) => a.Equals (b);
		public static bool operator != (Thickness a, Thickness b) => !a.Equals (b);
		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "{0},{1},{2},{3}", Left, Top, Right, Bottom);
	}

	public enum LayoutAlignment
	{
		Start,
		Center,
		End,
		Fill,
	}

	public struct LayoutOptions : IEquatable<LayoutOptions>
	{
		public LayoutOptions (LayoutAlignment alignment, bool expands)
		{
			Alignment = alignment;
			Expands = expands;
		}

		public LayoutAlignment Alignment { get; set; }
		public bool Expands { get; set; }

		public static readonly LayoutOptions Start = new LayoutOptions (LayoutAlignment.Start, false);
		public static readonly LayoutOptions Center = new LayoutOptions (LayoutAlignment.Center, false);
		public static readonly LayoutOptions End = new LayoutOptions (LayoutAlignment.End, false);
		public static readonly LayoutOptions Fill = new LayoutOptions (LayoutAlignment.Fill, false);
		public static readonly LayoutOptions StartAndExpand = new LayoutOptions (LayoutAlignment.Start, true);
		public static readonly LayoutOptions CenterAndExpand = new LayoutOptions (LayoutAlignment.Center, true);
		public static readonly LayoutOptions EndAndExpand = new LayoutOptions (LayoutAlignment.End, true);
		public static readonly LayoutOptions FillAndExpand = new LayoutOptions (LayoutAlignment.Fill, true);

		public bool Equals (LayoutOptions other) => Alignment == other.Alignment && Expands == other.Expands;
		public override bool Equals (object obj) => obj is LayoutOptions && Equals ((LayoutOptions)obj);
		public override int GetHashCode () => HashCode.Combine (Alignment, Expands);
		public override string ToString () => Alignment + (Expands ? "AndExpand" : "");
	}

	public enum StackOrientation
	{
		Vertical,
		Horizontal,
	}

	public enum TextAlignment
	{
		Start,
		Center,
		End,
	}

	public enum LineBreakMode
	{
		NoWrap,
		WordWrap,
		CharacterWrap,
		HeadTruncation,
		/// <summary>
		/// The list stops at TailTruncation here; Xamarin.Forms also has MiddleTruncation after it.
		/// </summary>
		TailTruncation,
	}

	public enum Aspect
	{
		AspectFit,
		AspectFill,
		Fill,
	}

	[Flags]
	public enum FontAttributes
	{
		None = 0,
		/// <summary>
		/// Only Bold is defined besides None here; Xamarin.Forms also has Italic (1 &lt;&lt; 1), so
		/// code that combines or tests Italic finds no such member in this stub.
		/// </summary>
		Bold = 1 << 0,
	}

	public enum NamedSize
	{
		Default,
		Micro,
		Small,
		Medium,
		Large,
	}

	public struct Font : IEquatable<Font>
	{
		// Sizes a named size stands for on Android (sp).
		internal static double SizeOf (NamedSize size)
		{
			switch (size) {
			case NamedSize.Micro: return 10;
			case NamedSize.Small: return 14;
			case NamedSize.Large: return 22;
			case NamedSize.Medium: return 18;
			default: return 14;
			}
		}

		public string FontFamily { get; private set; }
		public double FontSize { get; private set; }
		public FontAttributes FontAttributes { get; private set; }

		public static Font SystemFontOfSize (double size, FontAttributes attributes = FontAttributes.None)
		{
			return new Font { FontSize = size, FontAttributes = attributes };
		}

		public static Font SystemFontOfSize (NamedSize size, FontAttributes attributes = FontAttributes.None)
		{
			// In this stub, SizeOf turns a named size into a fixed number as soon as the Font is
			// made, so FontSize is always that number. Xamarin.Forms instead keeps the NamedSize
			// on the Font and lets the platform resolve it.
			return new Font { FontSize = SizeOf (size), FontAttributes = attributes };
		}

		public bool Equals (Font other) => FontFamily == other.FontFamily && FontSize == other.FontSize && FontAttributes == other.FontAttributes;
		public override bool Equals (object obj) => obj is Font && Equals ((Font)obj);
		public override int GetHashCode () => HashCode.Combine (FontFamily, FontSize, FontAttributes);
		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "FontFamily: {0}, FontSize: {1}, FontAttributes: {2}", FontFamily, FontSize, FontAttributes);
	}

	// The kind of soft keyboard an input asks for; the instances are compared by reference, as in Xamarin.Forms.
	public class Keyboard
	{
		readonly string name;

		Keyboard (string name)
		{
			this.name = name;
		}

		public static Keyboard Default { get; } = new Keyboard ("Default");
		public static Keyboard Email { get; } = new Keyboard ("Email");
		public static Keyboard Numeric { get; } = new Keyboard ("Numeric");
		public static Keyboard Telephone { get; } = new Keyboard ("Telephone");
		public static Keyboard Text { get; } = new Keyboard ("Text");
		public static Keyboard Url { get; } = new Keyboard ("Url");

		public override string ToString () => name;
	}

	public struct Size : IEquatable<Size>
	{
		public Size (double width, double height)
		{
			Width = width;
			Height = height;
		}

		public double Width { get; set; }
		public double Height { get; set; }

		public bool Equals (Size other) => Width == other.Width && Height == other.Height;
		public override bool Equals (object obj) => obj is Size && Equals ((Size)obj);
		public override int GetHashCode () => HashCode.Combine (Width, Height);
		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "{{Width={0} Height={1}}}", Width, Height);
	}

	public struct Rectangle : IEquatable<Rectangle>
	{
		public Rectangle (double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public double X { get; set; }
		public double Y { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }

		public bool Equals (Rectangle other) => X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;
		public override bool Equals (object obj) => obj is Rectangle && Equals ((Rectangle)obj);
		public override int GetHashCode () => HashCode.Combine (X, Y, Width, Height);
		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "{{X={0} Y={1} Width={2} Height={3}}}", X, Y, Width, Height);
	}
}
