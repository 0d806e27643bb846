// Stand-in for Xamarin.Forms: bindable properties and objects (values, change notification, bindings, inherited BindingContext).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
	public enum BindingMode
	{
		Default,
		TwoWay,
		OneWay,
		OneWayToSource,
		OneTime,
	}

	public sealed class BindableProperty
	{
		public delegate void BindingPropertyChangedDelegate (BindableObject bindable, object oldValue, object newValue);
		public delegate void BindingPropertyChangedDelegate<in TPropertyType> (BindableObject bindable, TPropertyType oldValue, TPropertyType newValue);
		public delegate void BindingPropertyChangingDelegate (BindableObject bindable, object oldValue, object newValue);
		public delegate void BindingPropertyChangingDelegate<in TPropertyType> (BindableObject bindable, TPropertyType oldValue, TPropertyType newValue);
		public delegate bool ValidateValueDelegate (BindableObject bindable, object value);
		public delegate bool ValidateValueDelegate<in TPropertyType> (BindableObject bindable, TPropertyType value);
		public delegate object CoerceValueDelegate (BindableObject bindable, object value);
		public delegate TPropertyType CoerceValueDelegate<TPropertyType> (BindableObject bindable, TPropertyType value);
		public delegate object CreateDefaultValueDelegate (BindableObject bindable);
		public delegate TPropertyType CreateDefaultValueDelegate<in TDeclarer, out TPropertyType> (TDeclarer bindable);

		BindableProperty (string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode,
			ValidateValueDelegate validateValue, BindingPropertyChangedDelegate propertyChanged, BindingPropertyChangingDelegate propertyChanging,
			CoerceValueDelegate coerceValue, CreateDefaultValueDelegate defaultValueCreator)
		{
			if (propertyName == null)
				throw new ArgumentNullException (nameof (propertyName));
			if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType (returnType) == null)
				defaultValue = Activator.CreateInstance (returnType);
			PropertyName = propertyName;
			ReturnType = returnType;
			DeclaringType = declaringType;
			DefaultValue = defaultValue;
			DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode;
			ValidateValue = validateValue;
			PropertyChanged = propertyChanged;
			PropertyChanging = propertyChanging;
			CoerceValue = coerceValue;
			DefaultValueCreator = defaultValueCreator;
		}

		public string PropertyName { get; private set; }
		public Type ReturnType { get; private set; }
		public Type DeclaringType { get; private set; }
		public object DefaultValue { get; private set; }
		public BindingMode DefaultBindingMode { get; private set; }

		internal ValidateValueDelegate ValidateValue { get; private set; }
		internal BindingPropertyChangedDelegate PropertyChanged { get; private set; }
		internal BindingPropertyChangingDelegate PropertyChanging { get; private set; }
		internal CoerceValueDelegate CoerceValue { get; private set; }
		internal CreateDefaultValueDelegate DefaultValueCreator { get; private set; }

		public static BindableProperty Create (string propertyName, Type returnType, Type declaringType, object defaultValue = null,
			BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
			BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
			CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
		{
			return new BindableProperty (propertyName, returnType, declaringType, defaultValue, defaultBindingMode,
				validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
		}

		public static BindableProperty Create<TDeclarer, TPropertyType> (Expression<Func<TDeclarer, TPropertyType>> getter, TPropertyType defaultValue,
			BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate<TPropertyType> validateValue = null,
			BindingPropertyChangedDelegate<TPropertyType> propertyChanged = null, BindingPropertyChangingDelegate<TPropertyType> propertyChanging = null,
			CoerceValueDelegate<TPropertyType> coerceValue = null, CreateDefaultValueDelegate<TDeclarer, TPropertyType> defaultValueCreator = null)
			where TDeclarer : BindableObject
		{
			if (getter == null)
				throw new ArgumentNullException (nameof (getter));
			Expression body = getter.Body;
			if (body is UnaryExpression unary)
				body = unary.Operand;
			var member = body as MemberExpression;
			if (member == null)
				throw new ArgumentException ("getter must be a MemberExpression", nameof (getter));
			return new BindableProperty (member.Member.Name, typeof (TPropertyType), typeof (TDeclarer), defaultValue, defaultBindingMode,
				validateValue == null ? null : (ValidateValueDelegate)((b, v) => validateValue (b, (TPropertyType)v)),
				propertyChanged == null ? null : (BindingPropertyChangedDelegate)((b, o, n) => propertyChanged (b, (TPropertyType)o, (TPropertyType)n)),
				propertyChanging == null ? null : (BindingPropertyChangingDelegate)((b, o, n) => propertyChanging (b, (TPropertyType)o, (TPropertyType)n)),
				coerceValue == null ? null : (CoerceValueDelegate)((b, v) => coerceValue (b, (TPropertyType)v)),
				defaultValueCreator == null ? null : (CreateDefaultValueDelegate)(b => defaultValueCreator ((TDeclarer)b)));
		}

		// Conversions a value may take on its way into the property: reference/boxing assignment, numeric widening, implicit operators.
		internal bool TryConvert (ref object value)
		{
			if (value == null)
				return !ReturnType.IsValueType || Nullable.GetUnderlyingType (ReturnType) != null;
			Type type = Nullable.GetUnderlyingType (ReturnType) ?? ReturnType;
			Type valueType = value.GetType ();
			if (type.IsAssignableFrom (valueType))
				return true;
			// Unlike Xamarin.Forms, which converts a number only to a wider numeric type or to a
			// string, this stub converts between any two numeric types, narrowing included: a
			// double 2.5 set on an int property is stored as 2 (Convert.ChangeType rounds half to
			// even), and a value outside the target range makes the set fail. A number set on a
			// string property is not turned into text here.
			if (IsNumeric (valueType) && IsNumeric (type)) {
				try {
					value = Convert.ChangeType (value, type, System.Globalization.CultureInfo.InvariantCulture);
					return true;
				} catch (OverflowException) {
					return false;
				}
			}
			MethodInfo cast = FindImplicit (type, valueType, type) ?? FindImplicit (valueType, valueType, type);
			if (cast == null)
				return false;
			value = cast.Invoke (null, new [] { value });
			return true;
		}

		static bool IsNumeric (Type t)
		{
			switch (Type.GetTypeCode (t)) {
			case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16: case TypeCode.Int32: case TypeCode.UInt32:
			case TypeCode.Int64: case TypeCode.UInt64: case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
				return true;
			default:
				return false;
			}
		}

		static MethodInfo FindImplicit (Type onType, Type from, Type to)
		{
			return onType.GetMethods (BindingFlags.Public | BindingFlags.Static)
				.FirstOrDefault (m => m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters ().Length == 1
					&& m.GetParameters () [0].ParameterType.IsAssignableFrom (from));
		}

		public override string ToString ()
		{
			return (DeclaringType == null ? "" : DeclaringType.Name + ".") + PropertyName + "Property";
		}
	}

	public abstract class BindableObject : INotifyPropertyChanged
	{
		public static readonly BindableProperty BindingContextProperty = BindableProperty.Create ("BindingContext", typeof (object), typeof (BindableObject), null,
			BindingMode.OneWay, null, (bindable, oldValue, newValue) => bindable.OnBindingContextPropertyChanged ());

		readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object> ();
		readonly HashSet<BindableProperty> manuallySet = new HashSet<BindableProperty> ();
		readonly Dictionary<BindableProperty, BindingExpression> bindings = new Dictionary<BindableProperty, BindingExpression> ();
		object inheritedContext;

		public event PropertyChangedEventHandler PropertyChanged;

		public object BindingContext {
			get { return inheritedContext ?? GetValue (BindingContextProperty); }
			set { SetValue (BindingContextProperty, value); }
		}

		public object GetValue (BindableProperty property)
		{
			if (property == null)
				throw new ArgumentNullException (nameof (property));
			object value;
			if (values.TryGetValue (property, out value))
				return value;
			if (property.DefaultValueCreator != null) {
				value = property.DefaultValueCreator (this);
				values [property] = value;
				return value;
			}
			return property.DefaultValue;
		}

		public void SetValue (BindableProperty property, object value)
		{
			SetValueCore (property, value, false);
		}

		public void ClearValue (BindableProperty property)
		{
			if (property == null)
				throw new ArgumentNullException (nameof (property));
			object original = GetValue (property);
			object newValue = property.DefaultValueCreator != null ? property.DefaultValueCreator (this) : property.DefaultValue;
			bool same = Equals (original, newValue);
			if (!same)
				property.PropertyChanging?.Invoke (this, original, newValue);
			values.Remove (property);
			manuallySet.Remove (property);
			if (!same) {
				OnPropertyChanged (property.PropertyName);
				property.PropertyChanged?.Invoke (this, original, newValue);
			}
		}

		public void SetBinding (BindableProperty targetProperty, BindingBase binding)
		{
			if (targetProperty == null)
				throw new ArgumentNullException (nameof (targetProperty));
			if (binding == null)
				throw new ArgumentNullException (nameof (binding));
			RemoveBinding (targetProperty);
			// This stub handles only Binding: any other BindingBase, such as a TemplateBinding or
			// a MultiBinding, fails this cast with InvalidCastException. Xamarin.Forms accepts
			// those binding kinds.
			var expression = new BindingExpression ((Binding)binding, this, targetProperty);
			bindings [targetProperty] = expression;
			// A binding on BindingContext takes its source from the context this object inherits from its parent.
			expression.Apply (ReferenceEquals (targetProperty, BindingContextProperty) ? inheritedContext : BindingContext);
		}

		internal void RemoveBinding (BindableProperty property)
		{
			BindingExpression expression;
			if (bindings.TryGetValue (property, out expression)) {
				expression.Unapply ();
				bindings.Remove (property);
			}
		}

		// The parent hands its context on to a child whose own BindingContext was not set explicitly.
		public static void SetInheritedBindingContext (BindableObject bindable, object value)
		{
			if (bindable.manuallySet.Contains (BindingContextProperty))
				return;
			BindingExpression contextBinding;
			if (bindable.bindings.TryGetValue (BindingContextProperty, out contextBinding)) {
				bindable.inheritedContext = null;
				contextBinding.Apply (value);
				return;
			}
			if (ReferenceEquals (bindable.inheritedContext, value))
				return;
			bindable.inheritedContext = value;
			bindable.ApplyBindings ();
			bindable.OnPropertyChanged (BindingContextProperty.PropertyName);
			bindable.OnBindingContextChanged ();
		}

		protected void ApplyBindings ()
		{
			object context = BindingContext;
			foreach (var pair in bindings.ToList ()) {
				if (!ReferenceEquals (pair.Key, BindingContextProperty))
					pair.Value.Apply (context);
			}
		}

		protected virtual void OnBindingContextChanged ()
		{
		}

		protected virtual void OnPropertyChanged ([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
		}

		void OnBindingContextPropertyChanged ()
		{
			inheritedContext = null;
			ApplyBindings ();
			OnBindingContextChanged ();
		}

		// Called by a binding to put the source's value into the property; keeps the binding in place.
		internal void SetValueFromBinding (BindableProperty property, object value)
		{
			SetValueCore (property, value, true);
		}

		// Sets a value the way the control itself does (e.g. the user typing into an Entry): bindings stay in place and
		// two-way bindings write it back to their source.
		internal void SetValueFromControl (BindableProperty property, object value)
		{
			SetValueCore (property, value, true, true);
		}

		void SetValueCore (BindableProperty property, object value, bool fromBinding, bool fromControl = false)
		{
			if (property == null)
				throw new ArgumentNullException (nameof (property));
			if (!property.TryConvert (ref value)) {
				System.Diagnostics.Debug.WriteLine ("Xamarin.Forms: cannot convert {0} to type '{1}' for {2}", value, property.ReturnType, property);
				return;
			}
			if (property.ValidateValue != null && !property.ValidateValue (this, value))
				throw new ArgumentException ("Value was an invalid value for " + property.PropertyName, nameof (value));
			if (property.CoerceValue != null)
				value = property.CoerceValue (this, value);

			BindingExpression binding;
			bindings.TryGetValue (property, out binding);
			if (!fromBinding) {
				manuallySet.Add (property);
				// Setting a value by hand replaces a one-way binding; a two-way binding stays and carries the value back.
				if (binding != null) {
					BindingMode mode = binding.EffectiveMode;
					if (mode == BindingMode.OneWay || mode == BindingMode.OneTime) {
						RemoveBinding (property);
						binding = null;
					}
				}
			} else if (!fromControl) {
				manuallySet.Remove (property);
			} else {
				manuallySet.Add (property);
			}

			object original = GetValue (property);
			bool same = ReferenceEquals (property, BindingContextProperty) ? ReferenceEquals (original, value) : Equals (original, value);
			if (!same)
				property.PropertyChanging?.Invoke (this, original, value);
			values [property] = value;
			if (!same) {
				if (binding != null && (fromControl || !fromBinding))
					binding.ApplyToSource ();
				OnPropertyChanged (property.PropertyName);
				property.PropertyChanged?.Invoke (this, original, value);
			}
		}
	}

	public static class BindableObjectExtensions
	{
		public static void SetBinding (this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
			IValueConverter converter = null, string stringFormat = null)
		{
			self.SetBinding (targetProperty, new Binding (path, mode, converter, null, stringFormat));
		}
	}
}
