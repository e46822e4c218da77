// Stand-in for Telerik UI for WPF: masked text and numeric inputs (on the WPF TextBox), the date
// picker (on the WPF DatePicker). The mask is kept, not applied.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public enum UpdateValueEvent
    {
        LostFocus,
        PropertyChanged
    }

    public class RadMaskedTextInput : TextBox
    {
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadMaskedTextInput));

        public string Mask { get; set; }

        public UpdateValueEvent UpdateValueEvent { get; set; }

        /// <summary>
        /// The text typed; null once cleared.
        /// </summary>
        public string Value
        {
            get { return string.IsNullOrEmpty(Text) ? null : Text; }
            set { Text = value ?? string.Empty; }
        }

        public event RadRoutedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            RaiseEvent(new RadRoutedEventArgs(ValueChangedEvent, this));
        }
    }

    public class RadMaskedNumericInput : TextBox
    {
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadMaskedNumericInput));

        /// <summary>
        /// The number typed, or null when the text is empty or no number.
        /// </summary>
        public double? Value
        {
            get
            {
                double value;
                return double.TryParse(Text, NumberStyles.Any, CultureInfo.CurrentCulture, out value) ? value : (double?)null;
            }
            set { Text = value.HasValue ? value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty; }
        }

        public event RadRoutedEventHandler ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            RaiseEvent(new RadRoutedEventArgs(ValueChangedEvent, this));
        }
    }

    public class RadDatePicker : DatePicker
    {
        /// <summary>
        /// Raised when the chosen date changes.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;

        public DateTime? SelectedValue
        {
            get { return SelectedDate; }
            set { SelectedDate = value; }
        }

        public RadDatePicker()
        {
            SelectedDateChanged += (s, e) => SelectionChanged?.Invoke(this, e);
        }
    }
}
