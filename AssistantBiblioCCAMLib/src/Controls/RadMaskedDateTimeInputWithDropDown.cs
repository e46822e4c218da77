/*
 * Extends Telerik's masked date-time input with a bindable IsDropDownOpen flag and closes the
 * drop-down whenever the calendar inside its template changes selection. The calendar handler is
 * attached lazily during the first render, once the template exists. After a selection, the
 * calendar's displayed month follows the new date, or today's date when the selection is cleared.
 */
using System;
using Telerik.Windows.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AssistantBiblioCCAMLib.Controls
{
    public class RadMaskedDateTimeInputWithDropDown : RadMaskedDateTimeInput
    {
        /// <summary>
        /// Stays true until the calendar handler is attached, so later renders do not subscribe it
        /// again.
        /// </summary>
        bool first = true;

        public RadMaskedDateTimeInputWithDropDown()
            : base()
        {
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (first)
            {
                // A missing PART_Calendar gives a null reference on the next line, and a part of
                // another type throws on the cast.
                RadCalendar calendar = (RadCalendar)this.Template.FindName("PART_Calendar", this);
                calendar.SelectionChanged += new SelectionChangedEventHandler(Calendar_SelectionChanged);
                first = false;
            }
        }

        private void Calendar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the flag closes the drop-down as soon as the user picks a date.
            this.IsDropDownOpen = false;
            (sender as RadCalendar).DisplayDate = (sender as RadCalendar).SelectedDate ?? DateTime.Now.Date;
        }

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(RadMaskedDateTimeInputWithDropDown),
            new FrameworkPropertyMetadata(false,
                FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                FrameworkPropertyMetadataOptions.AffectsRender  ));


    }
}
