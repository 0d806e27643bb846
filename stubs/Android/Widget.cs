// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Android.Widget: the native controls the renderers touch (text views, edit fields, buttons,
// radio buttons, image views, linear layouts, list views), holding what is set on them that is read back.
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

		// The device's screen is text: nothing here reads colours or line counts.
		public void SetTextColor (Color color)
		{
		}

		public void SetHintTextColor (Color color)
		{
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

		public void SetMaxLines (int maxlines)
		{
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

		public void SetImageResource (int resId)
		{
			Drawable = resId == 0 ? null : Resources.GetDrawable (resId);
		}

		// The device shows an image by its name: how it is scaled and bounded changes nothing on its screen.
		public void SetScaleType (ScaleType scaleType)
		{
		}

		public void SetAdjustViewBounds (bool adjustViewBounds)
		{
		}

		public sealed class ScaleType : Java.Lang.Object
		{
			readonly string name;

			ScaleType (string name)
			{
				this.name = name;
			}

			public static readonly ScaleType FitCenter = new ScaleType ("FIT_CENTER");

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
