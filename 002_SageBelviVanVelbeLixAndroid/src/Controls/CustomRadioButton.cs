/*
 * A Xamarin.Forms view that carries radio-button state: a bindable checked flag, a caption and its
 * colour, and a plain integer Id. Only assignments made through the Checked property setter raise
 * CheckedChanged. Writes that go straight to CheckedProperty through SetValue skip that setter and
 * raise no event.
 */
using System;
using Xamarin.Forms;
using Sage.BelviVan.VelbeLix.Controls;

namespace Sage.BelviVan.VelbeLix.Controls
{
    public class CustomRadioButton : Xamarin.Forms.View
    {
        public CustomRadioButton()
        {
        }

        /// <summary>
        /// Starts unchecked (false) and binds two-way by default, so a bound source is updated when
        /// the control changes the value.
        /// </summary>
        public static readonly BindableProperty CheckedProperty = BindableProperty.Create<CustomRadioButton, bool>(p => p.Checked, false, BindingMode.TwoWay);
        /// <summary>
        /// Checked/Unchecked state of RadioButton. 
        /// </summary>
        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set
            {
                // Comparing first means setting true on an already checked button does nothing, so
                // CheckedChanged fires only on a real change.
                if ((bool)GetValue(CheckedProperty) != value)
                {
                    SetValue(CheckedProperty, value);
                    if (CheckedChanged != null)
                    {
                        // The new state travels in the event args' Value, so handlers need not
                        // read Checked back.
                        CheckedChanged(this, new Helpers.EventArgs<bool>(value));
                    }
                }
            }
        }

        public static readonly BindableProperty TextProperty = BindableProperty.Create<CustomRadioButton, string>(p => p.Text, string.Empty, BindingMode.TwoWay);
        /// <summary>
        /// RadioButton caption. 
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Captions default to black until TextColor is set or bound.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create<CustomRadioButton, Color>(p => p.TextColor, Color.Black, BindingMode.TwoWay);
        /// <summary>
        /// RadioButton caption color. 
        /// </summary>
        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }
        /// <summary>
        /// Radio button ID.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Event handler that will be called when RadioButton change its state. 
        /// </summary>
        public EventHandler<Helpers.EventArgs<bool>> CheckedChanged = null;
    }
}
