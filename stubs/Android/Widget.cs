// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Android.Widget: the native controls the renderers touch (text views, edit fields, buttons,
// radio buttons, image views, linear layouts, list views), holding what is set on them.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class TextView : View
	{
		string text = string.Empty;
		float textSizePx;

		protected TextView ()
		{
		}

		public TextView (Context context) : base (context)
		{
		}

		public string Text {
			get { return text; }
			set {
				var old = text;
				text = value ?? string.Empty;
				if (old != text) {
					var handler = TextChanged;
					if (handler != null)
						handler (this, new TextChangedEventArgs (text, 0, old.Length, text.Length));
				}
			}
		}

		public event EventHandler<TextChangedEventArgs> TextChanged;

		public string Hint { get; set; }

		public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;

		public InputTypes InputType { get; set; } = InputTypes.ClassText;

		public Color CurrentTextColor { get; private set; } = Color.Black;

		public Color CurrentHintTextColor { get; private set; } = Color.Gray;

		public void SetTextColor (Color color)
		{
			CurrentTextColor = color;
		}

		public void SetHintTextColor (Color color)
		{
			CurrentHintTextColor = color;
		}

		DisplayMetrics Metrics {
			get { return Resources.DisplayMetrics; }
		}

		/// <summary>The text size in pixels; setting it gives the size in scaled pixels (sp).</summary>
		public float TextSize {
			get { return textSizePx > 0 ? textSizePx : 14f * Metrics.ScaledDensity; }
			set { textSizePx = TypedValue.ApplyDimension (ComplexUnitType.Sp, value, Metrics); }
		}

		public void SetTextSize (ComplexUnitType unit, float size)
		{
			textSizePx = TypedValue.ApplyDimension (unit, size, Metrics);
		}

		public Typeface Typeface { get; set; } = Typeface.Default;

		public void SetTypeface (Typeface tf, TypefaceStyle style)
		{
			Typeface = Typeface.Create (tf, style);
		}

		public int MaxLines { get; private set; } = int.MaxValue;

		public void SetMaxLines (int maxlines)
		{
			MaxLines = maxlines;
		}

		public void SetSingleLine (bool singleLine)
		{
			MaxLines = singleLine ? 1 : int.MaxValue;
		}
	}

	public class EditText : TextView
	{
		protected EditText ()
		{
		}

		public EditText (Context context) : base (context)
		{
		}

		public void SetSelection (int index)
		{
			SelectionStart = index;
		}

		public int SelectionStart { get; private set; }
	}

	public class Button : TextView
	{
		protected Button ()
		{
		}

		public Button (Context context) : base (context)
		{
		}
	}

	public class CompoundButton : Button
	{
		bool isChecked;

		protected CompoundButton ()
		{
		}

		public CompoundButton (Context context) : base (context)
		{
		}

		public bool Checked {
			get { return isChecked; }
			set {
				if (isChecked == value)
					return;
				isChecked = value;
				var handler = CheckedChange;
				if (handler != null)
					handler (this, new CheckedChangeEventArgs (value));
			}
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public virtual void Toggle ()
		{
			Checked = !Checked;
		}

		/// <summary>A tap toggles the button, then calls the click listeners.</summary>
		public override bool PerformClick ()
		{
			if (!Enabled)
				return false;
			Toggle ();
			base.PerformClick ();
			return true;
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs (bool isChecked)
			{
				IsChecked = isChecked;
			}

			public bool IsChecked { get; }
		}
	}

	public class RadioButton : CompoundButton
	{
		protected RadioButton ()
		{
		}

		public RadioButton (Context context) : base (context)
		{
		}

		/// <summary>A radio button is checked by a tap, never unchecked by one.</summary>
		public override void Toggle ()
		{
			if (!Checked)
				Checked = true;
		}
	}

	public class ImageView : View
	{
		protected ImageView ()
		{
		}

		public ImageView (Context context) : base (context)
		{
		}

		public Drawable Drawable { get; private set; }

		ScaleType scaleType = ScaleType.FitCenter;

		public void SetImageResource (int resId)
		{
			Drawable = resId == 0 ? null : Resources.GetDrawable (resId);
		}

		public void SetImageDrawable (Drawable drawable)
		{
			Drawable = drawable;
		}

		public void SetImageBitmap (Bitmap bm)
		{
			Drawable = bm == null ? null : new BitmapDrawable (Resources, bm) { ResourceName = bm.Name };
		}

		public void SetScaleType (ScaleType scaleType)
		{
			this.scaleType = scaleType;
		}

		public ScaleType GetScaleType ()
		{
			return scaleType;
		}

		public bool AdjustViewBounds { get; private set; }

		public void SetAdjustViewBounds (bool adjustViewBounds)
		{
			AdjustViewBounds = adjustViewBounds;
		}

		public sealed class ScaleType : Java.Lang.Object
		{
			readonly string name;

			ScaleType (string name)
			{
				this.name = name;
			}

			public static readonly ScaleType Matrix = new ScaleType ("MATRIX");
			public static readonly ScaleType FitXy = new ScaleType ("FIT_XY");
			public static readonly ScaleType FitStart = new ScaleType ("FIT_START");
			public static readonly ScaleType FitCenter = new ScaleType ("FIT_CENTER");
			public static readonly ScaleType FitEnd = new ScaleType ("FIT_END");
			public static readonly ScaleType Center = new ScaleType ("CENTER");
			public static readonly ScaleType CenterCrop = new ScaleType ("CENTER_CROP");
			public static readonly ScaleType CenterInside = new ScaleType ("CENTER_INSIDE");

			public override string ToString ()
			{
				return name;
			}
		}
	}

	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1,
	}

	public class LinearLayout : ViewGroup
	{
		protected LinearLayout ()
		{
		}

		public LinearLayout (Context context) : base (context)
		{
		}

		public Orientation Orientation { get; set; }

		public GravityFlags Gravity { get; private set; } = GravityFlags.Top | GravityFlags.Start;

		public void SetGravity (GravityFlags gravity)
		{
			Gravity = gravity;
		}

		public int DividerPadding { get; set; }

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams ()
		{
			return Orientation == Orientation.Horizontal
				? new ViewGroup.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
				: new ViewGroup.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
		}
	}

	public class ListView : ViewGroup
	{
		protected ListView ()
		{
		}

		public ListView (Context context) : base (context)
		{
		}

		public Drawable Divider { get; set; }

		public int DividerHeight { get; set; }
	}
}
