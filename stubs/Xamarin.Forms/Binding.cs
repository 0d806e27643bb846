// Stand-in for Xamarin.Forms: Binding (dotted and indexed paths, INotifyPropertyChanged along the path, modes,
// converters, StringFormat), IValueConverter and Command.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace Xamarin.Forms
{
	public interface IValueConverter
	{
		object Convert (object value, Type targetType, object parameter, CultureInfo culture);
		object ConvertBack (object value, Type targetType, object parameter, CultureInfo culture);
	}

	public abstract class BindingBase
	{
		internal BindingBase ()
		{
		}

		public BindingMode Mode { get; set; }
		public string StringFormat { get; set; }
	}

	public sealed class Binding : BindingBase
	{
		public Binding (string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null,
			string stringFormat = null, object source = null)
		{
			// Only null is rejected here. Xamarin.Forms also throws ArgumentException for an empty
			// or whitespace path. This stub accepts such a path, and SplitPath turns it into no
			// parts, so it binds to the source itself like the "." path.
			if (path == null)
				throw new ArgumentNullException (nameof (path));
			Path = path;
			Mode = mode;
			Converter = converter;
			ConverterParameter = converterParameter;
			StringFormat = stringFormat;
			Source = source;
		}

		/// <summary>
		/// These setters, like Mode and StringFormat on BindingBase, take a new value at any time.
		/// Xamarin.Forms throws InvalidOperationException when a binding is changed after it has
		/// been applied.
		/// </summary>
		public string Path { get; set; }
		public IValueConverter Converter { get; set; }
		public object ConverterParameter { get; set; }
		public object Source { get; set; }
	}

	// One binding applied to one target property: walks the path from the source, listens to INotifyPropertyChanged
	// on every object along it, and moves values source -> target (OneWay, TwoWay, OneTime) and target -> source
	// (TwoWay, OneWayToSource).
	internal sealed class BindingExpression
	{
		static readonly Type [] DecimalTypes = { typeof (float), typeof (double), typeof (decimal) };

		readonly BindableObject target;
		readonly BindableProperty property;
		readonly List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>> listeners =
			new List<KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler>> ();
		object context;
		bool applied;
		bool applying;

		public BindingExpression (Binding binding, BindableObject target, BindableProperty property)
		{
			Binding = binding;
			this.target = target;
			this.property = property;
		}

		public Binding Binding { get; private set; }

		public BindingMode EffectiveMode {
			get { return Binding.Mode == BindingMode.Default ? property.DefaultBindingMode : Binding.Mode; }
		}

		object Source {
			get { return Binding.Source ?? context; }
		}

		public void Apply (object newContext)
		{
			Unlisten ();
			context = newContext;
			applied = true;
			BindingMode mode = EffectiveMode;
			if (mode == BindingMode.OneWayToSource)
				ApplyToSource ();
			else
				ApplyToTarget ();
			if (mode == BindingMode.OneWay || mode == BindingMode.TwoWay)
				Listen ();
		}

		public void Unapply ()
		{
			Unlisten ();
			context = null;
			applied = false;
		}

		void ApplyToTarget ()
		{
			if (applying)
				return;
			object value;
			if (TryGetSourceValue (out value)) {
				if (Binding.Converter != null)
					value = Binding.Converter.Convert (value, property.ReturnType, Binding.ConverterParameter, CultureInfo.CurrentUICulture);
				if (Binding.StringFormat != null)
					value = string.Format (Binding.StringFormat, value);
			} else {
				value = property.DefaultValue;
			}
			if (!TryConvert (ref value, property.ReturnType, true)) {
				System.Diagnostics.Debug.WriteLine ("Xamarin.Forms binding: '{0}' cannot be converted to type '{1}'", value, property.ReturnType);
				return;
			}
			if (value == null && property.ReturnType.IsValueType && Nullable.GetUnderlyingType (property.ReturnType) == null)
				value = property.DefaultValue;
			applying = true;
			try {
				target.SetValueFromBinding (property, value);
			} finally {
				applying = false;
			}
		}

		// Writes the target's value back to the last property of the path (two-way and one-way-to-source bindings).
		public void ApplyToSource ()
		{
			if (applying || !applied)
				return;
			BindingMode mode = EffectiveMode;
			if (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource)
				return;
			string [] parts = SplitPath (Binding.Path);
			if (parts.Length == 0)
				return;
			object current = Source;
			for (int i = 0; i < parts.Length - 1 && current != null; i++) {
				if (!TryGetPart (current, parts [i], out current))
					return;
			}
			if (current == null)
				return;
			string last = parts [parts.Length - 1];
			object value = target.GetValue (property);
			applying = true;
			try {
				Setter setter = FindSetter (current, last);
				if (setter == null)
					return;
				if (Binding.Converter != null)
					value = Binding.Converter.ConvertBack (value, setter.Type, Binding.ConverterParameter, CultureInfo.CurrentUICulture);
				if (!TryConvert (ref value, setter.Type, false))
					return;
				setter.Set (value);
			} finally {
				applying = false;
			}
		}

		bool TryGetSourceValue (out object value)
		{
			value = Source;
			foreach (string part in SplitPath (Binding.Path)) {
				if (value == null)
					return false;
				if (!TryGetPart (value, part, out value))
					return false;
			}
			return true;
		}

		void Listen ()
		{
			object current = Source;
			string [] parts = SplitPath (Binding.Path);
			for (int i = 0; i < parts.Length && current != null; i++) {
				var notifier = current as INotifyPropertyChanged;
				if (notifier != null) {
					string name = PropertyNameOf (parts [i]);
					PropertyChangedEventHandler handler = (sender, e) => {
						if (string.IsNullOrEmpty (e.PropertyName) || e.PropertyName == name
							|| (name == "Item" && e.PropertyName.StartsWith ("Item[", StringComparison.Ordinal)))
							OnSourceChanged ();
					};
					notifier.PropertyChanged += handler;
					listeners.Add (new KeyValuePair<INotifyPropertyChanged, PropertyChangedEventHandler> (notifier, handler));
				}
				if (i < parts.Length - 1 && !TryGetPart (current, parts [i], out current))
					break;
			}
		}

		void Unlisten ()
		{
			foreach (var pair in listeners)
				pair.Key.PropertyChanged -= pair.Value;
			listeners.Clear ();
		}

		void OnSourceChanged ()
		{
			if (!applied)
				return;
			if (Device.IsInvokeRequired)
				Device.BeginInvokeOnMainThread (() => { if (applied) Apply (context); });
			else
				Apply (context);
		}

		static string [] SplitPath (string path)
		{
			if (string.IsNullOrWhiteSpace (path) || path.Trim () == SelfPathMarker)
				return new string [0];
			var parts = new List<string> ();
			foreach (string raw in path.Trim ().Split ('.')) {
				string part = raw.Trim ();
				if (part.Length == 0)
					continue;
				// "Name[key]" is the property Name followed by its indexer.
				int bracket = part.IndexOf ('[');
				if (bracket > 0) {
					parts.Add (part.Substring (0, bracket));
					part = part.Substring (bracket);
				}
				parts.Add (part);
			}
			return parts.ToArray ();
		}

		const string SelfPathMarker = ".";

		static string PropertyNameOf (string part)
		{
			return part.StartsWith ("[", StringComparison.Ordinal) ? "Item" : part;
		}

		static bool TryGetPart (object obj, string part, out object value)
		{
			value = null;
			if (part.StartsWith ("[", StringComparison.Ordinal)) {
				string key = part.Trim ('[', ']').Trim ();
				var list = obj as IList;
				int index;
				if (list != null && int.TryParse (key, NumberStyles.Integer, CultureInfo.InvariantCulture, out index)) {
					if (index < 0 || index >= list.Count)
						return false;
					value = list [index];
					return true;
				}
				PropertyInfo indexer = FindIndexer (obj.GetType ());
				if (indexer == null)
					return false;
				object arg;
				if (!TryConvertKey (key, indexer.GetIndexParameters () [0].ParameterType, out arg))
					return false;
				try {
					value = indexer.GetValue (obj, new [] { arg });
				} catch (TargetInvocationException e) when (e.InnerException is KeyNotFoundException || e.InnerException is ArgumentOutOfRangeException) {
					return false;
				}
				return true;
			}
			PropertyInfo prop = FindProperty (obj.GetType (), part);
			// When no readable property matches, a public instance field is read here, and
			// FindSetter writes one the same way. Xamarin.Forms bindings resolve only properties,
			// so there a field path yields no value.
			if (prop == null || prop.GetMethod == null) {
				FieldInfo field = obj.GetType ().GetField (part, BindingFlags.Public | BindingFlags.Instance);
				if (field == null)
					return false;
				value = field.GetValue (obj);
				return true;
			}
			value = prop.GetValue (obj);
			return true;
		}

		sealed class Setter
		{
			public Type Type;
			public Action<object> Set;
		}

		static Setter FindSetter (object obj, string part)
		{
			if (part.StartsWith ("[", StringComparison.Ordinal)) {
				string key = part.Trim ('[', ']').Trim ();
				var list = obj as IList;
				int index;
				if (list != null && !list.IsReadOnly && int.TryParse (key, NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
					return new Setter { Type = typeof (object), Set = v => list [index] = v };
				PropertyInfo indexer = FindIndexer (obj.GetType ());
				object arg;
				if (indexer == null || indexer.SetMethod == null || !TryConvertKey (key, indexer.GetIndexParameters () [0].ParameterType, out arg))
					return null;
				return new Setter { Type = indexer.PropertyType, Set = v => indexer.SetValue (obj, v, new [] { arg }) };
			}
			PropertyInfo prop = FindProperty (obj.GetType (), part);
			if (prop != null) {
				if (prop.SetMethod == null || !prop.SetMethod.IsPublic)
					return null;
				return new Setter { Type = prop.PropertyType, Set = v => prop.SetValue (obj, v) };
			}
			FieldInfo field = obj.GetType ().GetField (part, BindingFlags.Public | BindingFlags.Instance);
			if (field == null || field.IsInitOnly)
				return null;
			return new Setter { Type = field.FieldType, Set = v => field.SetValue (obj, v) };
		}

		static PropertyInfo FindProperty (Type type, string name)
		{
			// The most derived declaration wins (a 'new' property hides its base's).
			for (Type t = type; t != null; t = t.BaseType) {
				PropertyInfo p = t.GetProperty (name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (p != null && p.GetIndexParameters ().Length == 0)
					return p;
			}
			foreach (Type i in type.GetInterfaces ()) {
				PropertyInfo p = i.GetProperty (name);
				if (p != null)
					return p;
			}
			return null;
		}

		static PropertyInfo FindIndexer (Type type)
		{
			return type.GetProperties (BindingFlags.Public | BindingFlags.Instance).FirstOrDefault (p => p.GetIndexParameters ().Length == 1);
		}

		static bool TryConvertKey (string key, Type type, out object arg)
		{
			arg = key;
			if (type == typeof (string) || type == typeof (object))
				return true;
			try {
				arg = System.Convert.ChangeType (key, type, CultureInfo.InvariantCulture);
				return true;
			} catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) {
				return false;
			}
		}

		bool TryConvert (ref object value, Type convertTo, bool toTarget)
		{
			if (value == null)
				return true;
			if ((toTarget && property.TryConvert (ref value)) || (!toTarget && convertTo.IsInstanceOfType (value)))
				return true;
			object original = value;
			try {
				var stringValue = value as string ?? string.Empty;
				Type underlying = Nullable.GetUnderlyingType (convertTo) ?? convertTo;
				// "1." and "-0" are half-typed numbers: they don't update a numeric source yet.
				if (DecimalTypes.Contains (underlying) && (stringValue.EndsWith (".", StringComparison.Ordinal) || stringValue == "-0")) {
					value = original;
					return false;
				}
				if (value is string && underlying != typeof (string) && stringValue.Length == 0 && Nullable.GetUnderlyingType (convertTo) != null) {
					value = null;
					return true;
				}
				if (underlying.IsEnum) {
					value = value is string ? Enum.Parse (underlying, stringValue) : Enum.ToObject (underlying, value);
					return true;
				}
				value = System.Convert.ChangeType (value, underlying, CultureInfo.InvariantCulture);
				return true;
			} catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentException) {
				value = original;
				return false;
			}
		}
	}

	public class Command : ICommand
	{
		readonly Action<object> execute;
		readonly Func<object, bool> canExecute;

		public Command (Action<object> execute)
		{
			if (execute == null)
				throw new ArgumentNullException (nameof (execute));
			this.execute = execute;
		}

		public Command (Action execute) : this (o => execute ())
		{
			if (execute == null)
				throw new ArgumentNullException (nameof (execute));
		}

		public Command (Action<object> execute, Func<object, bool> canExecute) : this (execute)
		{
			if (canExecute == null)
				throw new ArgumentNullException (nameof (canExecute));
			this.canExecute = canExecute;
		}

		/// <summary>
		/// Handlers added here are dropped, and this stub has no ChangeCanExecute. Xamarin.Forms'
		/// Command keeps the handlers and raises the event from ChangeCanExecute.
		/// </summary>
		public event EventHandler CanExecuteChanged { add { } remove { } }   // ICommand's; nothing raises it

		public bool CanExecute (object parameter)
		{
			return canExecute == null || canExecute (parameter);
		}

		public void Execute (object parameter)
		{
			execute (parameter);
		}
	}
}
