/*
 * Keeps the from and to time pickers in one grid row consistent. Each picker's change handler
 * finds both pickers in its row and rejects a new value that would reach or cross the other
 * picker's value. Otherwise it narrows the other picker's selectable range to the new value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ShortNoticeList.Uc {
    public partial class UCEntryAvailability : UserControl {
        public UCEntryAvailability() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Rejects a from time at or after the row's to time, else sets the to picker's start time
        /// to it.
        /// </summary>
        private void OnFromTimePickerChanged(object sender, SelectionChangedEventArgs e) {
            try {
                if (e.AddedItems.Count > 0) {
                    TimeSpan newFromValue = ((DateTime)e.AddedItems[0]).TimeOfDay;

                    // The pickers are found by walking up to the containing grid row and
                    // collecting every time picker under it.
                    List<RadTimePicker> rows = (sender as RadTimePicker).ParentOfType<GridViewRow>().ChildrenOfType<RadTimePicker>().ToList();
                    // Only a row with exactly two pickers is handled, the first taken as from and
                    // the second as to.
                    if (rows.Count == 2) {
                        // First occurrence is from time
                        RadTimePicker picker = rows.ElementAt(1);
                        TimeSpan? toValue = picker.SelectedTime;
                        if (toValue != null) {
                            // For example, a new from of 10:00 against a to of 09:00 or 10:00 is
                            // refused.
                            if (newFromValue >= toValue) {
                                (sender as RadTimePicker).SelectedValue = (e.RemovedItems.Count > 0 ? (DateTime?)e.RemovedItems[0] : null);
                                e.Handled = true;
                                return;
                            }
                        }
                        // The to picker then offers only times from the new from time onward.
                        picker.StartTime = newFromValue;
                    }
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Mirror of the from handler: a to time at or before the from time is rejected, else it
        /// becomes the from picker's end time.
        /// </summary>
        private void OnToTimePickerChanged(object sender, SelectionChangedEventArgs e) {
            try {
                if (e.AddedItems.Count > 0) {
                    TimeSpan newToValue = ((DateTime)e.AddedItems[0]).TimeOfDay;

                    List<RadTimePicker> rows = (sender as RadTimePicker).ParentOfType<GridViewRow>().ChildrenOfType<RadTimePicker>().ToList();
                    if (rows.Count == 2) {
                        // First occurrence is from time
                        RadTimePicker picker = rows.ElementAt(0);
                        TimeSpan? fromValue = picker.SelectedTime;
                        if (fromValue != null) {
                            // For example, a new to of 08:00 against a from of 08:00 or later is
                            // refused.
                            if (newToValue <= fromValue) {
                                (sender as RadTimePicker).SelectedValue = (e.RemovedItems.Count > 0 ? (DateTime?)e.RemovedItems[0] : null);
                                e.Handled = true;
                                return;
                            }
                        }
                        picker.EndTime = newToValue;
                    }
                }
            }
            catch {
            }
        }

        private void OnGridLoaded(object sender, RoutedEventArgs e) {
            
        }

    }
}
