// Stand-in for Telerik UI for WPF: the date time picker (on the WPF DatePicker) with its culture
// and the event that lets its owner parse the typed text.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadDateTimePicker : DatePicker
    {
        public CultureInfo Culture { get; set; }

        public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register(
            "SelectedValue", typeof(DateTime?), typeof(RadDateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((RadDateTimePicker)d).SelectedDate = (DateTime?)e.NewValue));

        /// <summary>
        /// The date chosen, kept with the picker's SelectedDate.
        /// </summary>
        public DateTime? SelectedValue
        {
            get { return (DateTime?)GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        /// <summary>
        /// Raised with the typed text; a handler that sets Result gives the date, one that clears
        /// IsParsingSuccessful refuses the text.
        /// </summary>
        public event EventHandler<ParseDateTimeEventArgs> ParseDateTimeValue;

        public RadDateTimePicker()
        {
            SelectedDateChanged += (s, e) => SelectedValue = SelectedDate;
            DateValidationError += (s, e) =>
            {
                var args = new ParseDateTimeEventArgs(e.Text);
                ParseDateTimeValue?.Invoke(this, args);
                if (args.IsParsingSuccessful && args.Result.HasValue)
                    SelectedDate = args.Result;
            };
        }
    }

    public class ParseDateTimeEventArgs : EventArgs
    {
        public ParseDateTimeEventArgs(string textToParse)
        {
            TextToParse = textToParse;
        }

        public string TextToParse { get; private set; }

        public DateTime? Result { get; set; }

        public bool IsParsingSuccessful { get; set; } = true;
    }
}
