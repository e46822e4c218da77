/*
 * Filters a Telerik grid column by matching typed text against the Name or FirstName member of
 * each row's bound object. Prepare stores the column and builds the descriptors once. OnFilter
 * copies the text into both descriptors and adds the composite to the grid, and OnClear removes it
 * and empties the text. An operator change swaps in a freshly built composite, which needs Prepare
 * to have set the column first.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace OblaDor.Sms.Presentation.UC
{
    public partial class PatientNameOrFirstNameFilter : UserControl, IFilteringControl
    {
        GridViewBoundColumnBase column;

        /// <summary>
        /// The grid's Contains and Remove calls rely on this exact instance, so it is only replaced
        /// after it has been removed from the grid.
        /// </summary>
        CompositeFilterDescriptor compositeFilter;
        FilterDescriptor nameFilter;
        FilterDescriptor firstNameFilter;

        NameOrFirstNameFilterViewModel viewModel;

        public static readonly DependencyProperty IsActiveProperty =
                DependencyProperty.Register(
                "IsActive",
                typeof(bool),
                typeof(PatientNameOrFirstNameFilter),
                new PropertyMetadata(false));

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        [System.ComponentModel.TypeConverter(typeof(string))]
        public string NameOrFirstNameFilter
        {
            get => NameOrFirstNameTextBox.Text;
            set => NameOrFirstNameTextBox.Text = value;
        }

        public TextBox FilterTextBox => NameOrFirstNameTextBox;

        public PatientNameOrFirstNameFilter()
        {
            InitializeComponent();
            DataContext = viewModel = new NameOrFirstNameFilterViewModel();

            viewModel.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "SelectedFilter")
                {
                    // The old composite must leave the grid before CreateFilters replaces the
                    // field; otherwise it would stay applied with no reference left to remove it.
                    if (column.DataControl.FilterDescriptors.Contains(compositeFilter))
                    {
                        column.DataControl.FilterDescriptors.Remove(compositeFilter);
                    }
                    CreateFilters();
                    // Reapplies the filter with the current text, which marks it active even when
                    // the text is empty.
                    OnFilter(this, null);
                }
            };
        }

        public void Prepare(GridViewColumn column)
        {
            this.column = column as GridViewBoundColumnBase;
           
            if (this.column == null)
            {
                return;
            }

            // Built only on the first call; later calls keep the descriptors and just refresh
            // their values from the text box.
            if (compositeFilter == null)
            {
                CreateFilters();
            }

            firstNameFilter.Value =
            nameFilter.Value = NameOrFirstNameFilter;
        }

        private void CreateFilters()
        {
            // With a column bound to Patient, the descriptors target Patient.Name and
            // Patient.FirstName.
            string bindingPath = column.DataMemberBinding.Path.Path;

            // Create the actual composite filter that belongs to this Column instance.
            compositeFilter = new CompositeFilterDescriptor();

            nameFilter = new FilterDescriptor(bindingPath + ".Name", viewModel.SelectedFilter, null);
            firstNameFilter = new FilterDescriptor(bindingPath + ".FirstName", viewModel.SelectedFilter, null);

            compositeFilter.FilterDescriptors.Add(nameFilter);
            // A row passes if either member matches: StartsWith with the text Dup keeps a row
            // whose Name is Dupont or whose FirstName is Dupuis.
            compositeFilter.LogicalOperator = FilterCompositionLogicalOperator.Or;
            compositeFilter.FilterDescriptors.Add(firstNameFilter);
        }

        void OnFilter(object sender, RoutedEventArgs e)
        {
            // Update the filter with the text that was entered by the user.
            nameFilter.Value = NameOrFirstNameFilter;
            firstNameFilter.Value = NameOrFirstNameFilter;

            // Make sure the filter is actually applied, if this has not already happened.
            if (!column.DataControl.FilterDescriptors.Contains(compositeFilter))
            {
                column.DataControl.FilterDescriptors.Add(compositeFilter);
            }
            IsActive = true;
        }

        void OnClear(object sender, RoutedEventArgs e)
        {
            // Remove this column's filter if it is enabled - the user doesn't want to filter on this any longer.
            if (column.DataControl.FilterDescriptors.Contains(compositeFilter))
            {
                column.DataControl.FilterDescriptors.Remove(compositeFilter);
            }

            NameOrFirstNameFilter = null;
            IsActive = false;
        }
    }
}
