using System;
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Vernacular;
using Xamarin.Forms;

namespace Sage.BelviVan.VelbeLix.Controls
{
    /// <summary>
    /// A modal page listing tax rates to pick one from. OnClosed is raised with the tapped button:
    /// its CommandParameter is the name picked, or "Clear" when the choice is cleared.
    /// </summary>
    public class PickerView : ContentPage
    {
        /// <summary>
        /// Raised after the page is popped; sender is the tapped Button.
        /// </summary>
        public event EventHandler OnClosed;

        public PickerView(IEnumerable<TaxRate> items, string value, bool canClear)
        {
            Value = value;
            var layout = new StackLayout { Spacing = 0 };
            foreach (var item in items)
            {
                layout.Children.Add(CreateButton(item.Name, item.Name));
            }

            if (canClear)
            {
                layout.Children.Add(CreateButton(Catalog.GetString("Clear"), "Clear"));
            }

            Content = new ScrollView { Content = layout };
        }

        /// <summary>
        /// The name picked
        /// </summary>
        public object Value { get; private set; }

        private Button CreateButton(string text, string parameter)
        {
            var button = new Button { Text = text, CommandParameter = parameter };
            button.Clicked += async (sender, e) =>
            {
                // Clear keeps the previous Value, so handlers must read the button's
                // CommandParameter to tell clearing from picking.
                if (parameter != "Clear")
                {
                    Value = parameter;
                }

                // Popping first means handlers run with this page already closed.
                await Navigation.PopModalAsync();
                OnClosed?.Invoke(sender, EventArgs.Empty);
            };
            return button;
        }
    }
}
