/*
 * Custom grid column filter that filters rows whose column value equals a whole-number rating from
 * a rating box. The grid calls Prepare with the column. On the first call Prepare builds a
 * composite descriptor holding one equality descriptor on the column's bound member. Each call
 * copies the current rating into it. The activate button adds the composite to the grid's filters,
 * and the deactivate button removes it and clears the box. IsActive reports which of these states
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using Telerik.Windows.Controls;
using CalbeVo;


namespace ShortNoticeList.Uc {
    public partial class UCRatingFilter : UserControl, IFilteringControl {
        GridViewBoundColumnBase column;
        /// <summary>
        /// Wrapper added to and removed from the grid as one unit.
        /// </summary>
        CompositeFilterDescriptor compositeFilter;
        FilterDescriptor _rating;

        /// <summary>
        /// Backing store for IsActive, false until a filter is applied.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(UCRatingFilter), new PropertyMetadata(false));

        public UCRatingFilter() {
            this.InitializeComponent();
        }

        #region IFilteringControl Members
        public bool IsActive {
            get { return (bool)this.GetValue(IsActiveProperty); }
            set { this.SetValue(IsActiveProperty, value); }
        }

        public void Prepare(GridViewColumn columnToPrepare) {
            column = columnToPrepare as GridViewBoundColumnBase;

            // A column without a data binding is left unprepared, so the buttons would then find
            // no column.
            if (column == null) {
                return;
            }

            if (compositeFilter == null) {
                this.CreateFilters();
            }

            // Resyncs the descriptor with the box each time the filter is shown.
            this._rating.Value = this.Rating;
        }

        private void CreateFilters() {
            string member = this.column.DataMemberBinding.Path.Path;
            this.compositeFilter = new CompositeFilterDescriptor();
            // Value starts null and is filled from Rating before use.
            this._rating = new FilterDescriptor(member, FilterOperator.IsEqualTo, null);

            this.compositeFilter.FilterDescriptors.Add(this._rating);
        }
        #endregion

        /// <summary>
        /// Reads the box value rounded to an int, or null when the box is empty; setting null
        /// clears the box.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(int?))]
        public int? Rating {
            get {
                if (!this.RatingBox.Value.HasValue) {
                    return null;
                }
                // Math.Round rounds halves to even: 2.5 gives 2, 3.5 gives 4.
                return (int?)Math.Round(this.RatingBox.Value.Value);
            }
            set {
                this.RatingBox.Value = value.HasValue ? (double?)value.Value : null;
            }
        }

        /// <summary>
        /// Needs Prepare to have run first, since the column and descriptors come from it.
        /// </summary>
        private void ActivFilter_Click(object sender, RoutedEventArgs e) {
            this._rating.Value = this.Rating;
            if (!this.column.DataControl.FilterDescriptors.Contains(this.compositeFilter)) {

                // The composite is added only if it holds its one descriptor, on the member
                // "Criticity", with a non-null rating.
                if (this.compositeFilter != null && this.compositeFilter.FilterDescriptors.Count == 1)
                    if ((this.compositeFilter.FilterDescriptors[0] as FilterDescriptor).Member == "Criticity")
                        if ((this.compositeFilter.FilterDescriptors[0] as FilterDescriptor).Value != null)
                        {
                            this.column.DataControl.FilterDescriptors.Add(this.compositeFilter);
                        }
            }
            // Marked active even when the composite was not added.
            this.IsActive = true;
        }

        /// <summary>
        /// Removes the composite if present, empties the rating box and marks the filter inactive.
        /// </summary>
        private void UnactFilter_Click(object sender, RoutedEventArgs e) {
            if (this.column.DataControl.FilterDescriptors.Contains(this.compositeFilter)) {
                this.column.DataControl.FilterDescriptors.Remove(this.compositeFilter);
            }
            this.Rating = null;
            this.IsActive = false;
        }

        private void CloseFilter(object sender, RoutedEventArgs e) {
        }

    }
}
