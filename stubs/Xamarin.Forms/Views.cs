// Stand-in for Xamarin.Forms: the controls (Label, Entry, Editor, SearchBar, Button, Image, Switch, Picker, DatePicker,
// ActivityIndicator, BoxView) with their bindable properties, default binding modes and events. A device drives them
// through their properties (SetValueFromRenderer) and the Send... methods.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms
{
	/// <summary>
	/// Imitates the Xamarin.Forms controls, each keeping its state in bindable properties made by
	/// BindableProperty.Create and read or written through GetValue and SetValue. Entry, Editor,
	/// SearchBar, Switch, Picker and DatePicker raise their change events from each property's
	/// propertyChanged callback, not from a setter. Picker and DatePicker also coerce the values
	/// they are given, and Button raises Clicked only from SendClicked.
	/// </summary>
	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs (string oldTextValue, string newTextValue)
		{
			OldTextValue = oldTextValue;
			NewTextValue = newTextValue;
		}

		public string OldTextValue { get; private set; }
		public string NewTextValue { get; private set; }
	}

	public class ToggledEventArgs : EventArgs
	{
		public ToggledEventArgs (bool value)
		{
			Value = value;
		}

		public bool Value { get; private set; }
	}

	public class DateChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The stub drops oldDate, so these arguments carry only NewDate, whereas the real
		/// DateChangedEventArgs also exposes OldDate.
		/// </summary>
		public DateChangedEventArgs (DateTime oldDate, DateTime newDate)
		{
			NewDate = newDate;
		}

		public DateTime NewDate { get; private set; }
	}

	// Text for a label; the app only makes it from a string.
	public class FormattedString
	{
		/// <summary>
		/// Holds one plain string, while the real FormattedString is built from a Spans collection
		/// and its ToString joins their text; this stub has no spans.
		/// </summary>
		readonly string text;

		FormattedString (string text)
		{
			this.text = text;
		}

		public static implicit operator FormattedString (string text) => new FormattedString (text);

		public override string ToString () => text;
	}

	public class Label : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create ("Text", typeof (string), typeof (Label), null);
		public static readonly BindableProperty FormattedTextProperty = BindableProperty.Create ("FormattedText", typeof (FormattedString), typeof (Label), null);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create ("TextColor", typeof (Color), typeof (Label), Color.Default);
		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create ("FontSize", typeof (double), typeof (Label), -1d);
		public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create ("FontFamily", typeof (string), typeof (Label), null);
		public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create ("FontAttributes", typeof (FontAttributes), typeof (Label), FontAttributes.None);
		public static readonly BindableProperty XAlignProperty = BindableProperty.Create ("XAlign", typeof (TextAlignment), typeof (Label), TextAlignment.Start);
		public static readonly BindableProperty YAlignProperty = BindableProperty.Create ("YAlign", typeof (TextAlignment), typeof (Label), TextAlignment.Start);
		public static readonly BindableProperty LineBreakModeProperty = BindableProperty.Create ("LineBreakMode", typeof (LineBreakMode), typeof (Label), LineBreakMode.WordWrap);

		public string Text {
			get { return (string)GetValue (TextProperty); }
			set { SetValue (TextProperty, value); }
		}

		public FormattedString FormattedText {
			get { return (FormattedString)GetValue (FormattedTextProperty); }
			set { SetValue (FormattedTextProperty, value); }
		}

		public Color TextColor {
			get { return (Color)GetValue (TextColorProperty); }
			set { SetValue (TextColorProperty, value); }
		}

		public double FontSize {
			get { return (double)GetValue (FontSizeProperty); }
			set { SetValue (FontSizeProperty, value); }
		}

		public string FontFamily {
			get { return (string)GetValue (FontFamilyProperty); }
			set { SetValue (FontFamilyProperty, value); }
		}

		public FontAttributes FontAttributes {
			get { return (FontAttributes)GetValue (FontAttributesProperty); }
			set { SetValue (FontAttributesProperty, value); }
		}

		// Horizontal and vertical alignment of the text.
		public TextAlignment XAlign {
			get { return (TextAlignment)GetValue (XAlignProperty); }
			set { SetValue (XAlignProperty, value); }
		}

		public TextAlignment YAlign {
			get { return (TextAlignment)GetValue (YAlignProperty); }
			set { SetValue (YAlignProperty, value); }
		}

		public LineBreakMode LineBreakMode {
			get { return (LineBreakMode)GetValue (LineBreakModeProperty); }
			set { SetValue (LineBreakModeProperty, value); }
		}
	}

	public class InputView : View
	{
		public static readonly BindableProperty KeyboardProperty = BindableProperty.Create ("Keyboard", typeof (Keyboard), typeof (InputView), Keyboard.Default);

		public Keyboard Keyboard {
			get { return (Keyboard)GetValue (KeyboardProperty); }
			set { SetValue (KeyboardProperty, value); }
		}
	}

	public class Entry : InputView
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create ("Text", typeof (string), typeof (Entry), null, BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) => ((Entry)bindable).TextChanged?.Invoke (bindable, new TextChangedEventArgs ((string)oldValue, (string)newValue)));
		public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create ("Placeholder", typeof (string), typeof (Entry), null);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create ("TextColor", typeof (Color), typeof (Entry), Color.Default);

		public string Text {
			get { return (string)GetValue (TextProperty); }
			set { SetValue (TextProperty, value); }
		}

		public string Placeholder {
			get { return (string)GetValue (PlaceholderProperty); }
			set { SetValue (PlaceholderProperty, value); }
		}

		public Color TextColor {
			get { return (Color)GetValue (TextColorProperty); }
			set { SetValue (TextColorProperty, value); }
		}

		public event EventHandler<TextChangedEventArgs> TextChanged;
	}

	public class Editor : InputView
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create ("Text", typeof (string), typeof (Editor), null, BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) => ((Editor)bindable).TextChanged?.Invoke (bindable, new TextChangedEventArgs ((string)oldValue, (string)newValue)));

		public string Text {
			get { return (string)GetValue (TextProperty); }
			set { SetValue (TextProperty, value); }
		}

		public event EventHandler<TextChangedEventArgs> TextChanged;
	}

	public class SearchBar : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create ("Text", typeof (string), typeof (SearchBar), null, BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) => ((SearchBar)bindable).TextChanged?.Invoke (bindable, new TextChangedEventArgs ((string)oldValue, (string)newValue)));
		public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create ("Placeholder", typeof (string), typeof (SearchBar), null);

		public string Text {
			get { return (string)GetValue (TextProperty); }
			set { SetValue (TextProperty, value); }
		}

		public string Placeholder {
			get { return (string)GetValue (PlaceholderProperty); }
			set { SetValue (PlaceholderProperty, value); }
		}

		public event EventHandler<TextChangedEventArgs> TextChanged;
	}

	public class Button : View
	{
		public static readonly BindableProperty TextProperty = BindableProperty.Create ("Text", typeof (string), typeof (Button), null);
		public static readonly BindableProperty TextColorProperty = BindableProperty.Create ("TextColor", typeof (Color), typeof (Button), Color.Default);
		public static readonly BindableProperty FontSizeProperty = BindableProperty.Create ("FontSize", typeof (double), typeof (Button), -1d);
		public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create ("FontAttributes", typeof (FontAttributes), typeof (Button), FontAttributes.None);
		public static readonly BindableProperty ImageProperty = BindableProperty.Create ("Image", typeof (FileImageSource), typeof (Button), null);
		public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create ("CommandParameter", typeof (object), typeof (Button), null);

		public string Text {
			get { return (string)GetValue (TextProperty); }
			set { SetValue (TextProperty, value); }
		}

		public Color TextColor {
			get { return (Color)GetValue (TextColorProperty); }
			set { SetValue (TextColorProperty, value); }
		}

		public double FontSize {
			get { return (double)GetValue (FontSizeProperty); }
			set { SetValue (FontSizeProperty, value); }
		}

		public FontAttributes FontAttributes {
			get { return (FontAttributes)GetValue (FontAttributesProperty); }
			set { SetValue (FontAttributesProperty, value); }
		}

		public FileImageSource Image {
			get { return (FileImageSource)GetValue (ImageProperty); }
			set { SetValue (ImageProperty, value); }
		}

		public object CommandParameter {
			get { return GetValue (CommandParameterProperty); }
			set { SetValue (CommandParameterProperty, value); }
		}

		public event EventHandler Clicked;

		// The platform calls this when the user taps the button.
		public void SendClicked ()
		{
			// Unlike the real Button, which also runs its Command with CommandParameter when
			// clicked, this stub only raises Clicked; it has no Command, so CommandParameter is
			// stored but never used.
			if (!IsEnabled)
				return;
			Clicked?.Invoke (this, EventArgs.Empty);
		}
	}

	public abstract class ImageSource : Element
	{
		/// <summary>
		/// Every non-null string becomes a FileImageSource here, while the real conversion turns an
		/// absolute URI that is not a file URI into a UriImageSource.
		/// </summary>
		public static implicit operator ImageSource (string source) => source == null ? null : new FileImageSource { File = source };
	}

	public sealed class FileImageSource : ImageSource
	{
		public static readonly BindableProperty FileProperty = BindableProperty.Create ("File", typeof (string), typeof (FileImageSource), null);

		public string File {
			get { return (string)GetValue (FileProperty); }
			set { SetValue (FileProperty, value); }
		}

		public static implicit operator FileImageSource (string file) => file == null ? null : new FileImageSource { File = file };
		public static implicit operator string (FileImageSource file) => file?.File;

		public override string ToString () => "File: " + File;
	}

	public class Image : View
	{
		public static readonly BindableProperty SourceProperty = BindableProperty.Create ("Source", typeof (ImageSource), typeof (Image), null);
		public static readonly BindableProperty AspectProperty = BindableProperty.Create ("Aspect", typeof (Aspect), typeof (Image), Aspect.AspectFit);

		public ImageSource Source {
			get { return (ImageSource)GetValue (SourceProperty); }
			set { SetValue (SourceProperty, value); }
		}

		public Aspect Aspect {
			get { return (Aspect)GetValue (AspectProperty); }
			set { SetValue (AspectProperty, value); }
		}
	}

	public class Switch : View
	{
		public static readonly BindableProperty IsToggledProperty = BindableProperty.Create ("IsToggled", typeof (bool), typeof (Switch), false, BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) => ((Switch)bindable).Toggled?.Invoke (bindable, new ToggledEventArgs ((bool)newValue)));

		public bool IsToggled {
			get { return (bool)GetValue (IsToggledProperty); }
			set { SetValue (IsToggledProperty, value); }
		}

		public event EventHandler<ToggledEventArgs> Toggled;
	}

	public class Picker : View
	{
		public static readonly BindableProperty TitleProperty = BindableProperty.Create ("Title", typeof (string), typeof (Picker), null);
		public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create ("SelectedIndex", typeof (int), typeof (Picker), -1, BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) => ((Picker)bindable).SelectedIndexChanged?.Invoke (bindable, EventArgs.Empty),
			coerceValue: (bindable, value) => ((Picker)bindable).Clamp ((int)value));

		readonly ObservableCollection<string> items = new ObservableCollection<string> ();

		public Picker ()
		{
			items.CollectionChanged += (sender, e) => {
				int clamped = Clamp (SelectedIndex);
				if (clamped != SelectedIndex)
					SetValueFromControl (SelectedIndexProperty, clamped);
			};
		}

		public string Title {
			get { return (string)GetValue (TitleProperty); }
			set { SetValue (TitleProperty, value); }
		}

		public IList<string> Items => items;

		public int SelectedIndex {
			get { return (int)GetValue (SelectedIndexProperty); }
			set { SetValue (SelectedIndexProperty, value); }
		}

		public event EventHandler SelectedIndexChanged;

		int Clamp (int index)
		{
			return index < -1 ? -1 : index >= items.Count ? items.Count - 1 : index;
		}
	}

	public class DatePicker : View
	{
		public static readonly BindableProperty FormatProperty = BindableProperty.Create ("Format", typeof (string), typeof (DatePicker), "d");
		/// <summary>
		/// The real DatePicker also keeps Date between MinimumDate and MaximumDate; this stub has
		/// neither, so coercion only drops the time of day, and DateSelected's arguments lose the
		/// old date.
		/// </summary>
		public static readonly BindableProperty DateProperty = BindableProperty.Create ("Date", typeof (DateTime), typeof (DatePicker), default (DateTime), BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) => ((DatePicker)bindable).DateSelected?.Invoke (bindable, new DateChangedEventArgs ((DateTime)oldValue, (DateTime)newValue)),
			coerceValue: (bindable, value) => ((DateTime)value).Date,
			defaultValueCreator: bindable => DateTime.Today);

		public string Format {
			get { return (string)GetValue (FormatProperty); }
			set { SetValue (FormatProperty, value); }
		}

		public DateTime Date {
			get { return (DateTime)GetValue (DateProperty); }
			set { SetValue (DateProperty, value); }
		}

		public event EventHandler<DateChangedEventArgs> DateSelected;
	}

	public class ActivityIndicator : View
	{
		public static readonly BindableProperty IsRunningProperty = BindableProperty.Create ("IsRunning", typeof (bool), typeof (ActivityIndicator), false);
		public static readonly BindableProperty ColorProperty = BindableProperty.Create ("Color", typeof (Color), typeof (ActivityIndicator), Color.Default);

		public bool IsRunning {
			get { return (bool)GetValue (IsRunningProperty); }
			set { SetValue (IsRunningProperty, value); }
		}

		public Color Color {
			get { return (Color)GetValue (ColorProperty); }
			set { SetValue (ColorProperty, value); }
		}
	}

	public class BoxView : View
	{
		public static readonly BindableProperty ColorProperty = BindableProperty.Create ("Color", typeof (Color), typeof (BoxView), Color.Default);

		public Color Color {
			get { return (Color)GetValue (ColorProperty); }
			set { SetValue (ColorProperty, value); }
		}
	}
}
