/*
 * Holds the operator choices for the patient name filter, StartsWith or Contains, and the chosen
 * operator, which starts at StartsWith.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Telerik.Windows.Data;

namespace OblaDor.Sms.Presentation.UC
{
    public class NameOrFirstNameFilterViewModel:ViewModelBase
    {
        public NameOrFirstNameFilterViewModel()
        {

        }

        private List<FilterOperator> _availableFilters;
        public List<FilterOperator> AvailableFilters
        {
            get
            {
                // Built once on first read and reused afterwards.
                return _availableFilters ?? (_availableFilters = new List<FilterOperator>()
                {
                   FilterOperator.StartsWith,
                   FilterOperator.Contains
                });
            }
        }

        private FilterOperator _selectedFilter = FilterOperator.StartsWith;
        public FilterOperator SelectedFilter
        {
            get { return _selectedFilter; }
            // Set raises PropertyChanged only on an actual change, which the filter control
            // handles by rebuilding its descriptors.
            set { Set(ref _selectedFilter, value); }
        }
    }
}
