// Stand-in for Telerik UI for WPF: the filter descriptors a grid's column filters add to the grid.
using System.Collections.ObjectModel;

namespace Telerik.Windows.Data
{
    public enum FilterOperator
    {
        IsEqualTo,
        IsNotEqualTo,
        StartsWith,
        EndsWith,
        Contains,
        DoesNotContain
    }

    public enum FilterCompositionLogicalOperator
    {
        And,
        Or
    }

    public interface IFilterDescriptor
    {
    }

    public class FilterDescriptor : IFilterDescriptor
    {
        public FilterDescriptor(string member, FilterOperator filterOperator, object value)
        {
            Member = member;
            Operator = filterOperator;
            Value = value;
        }

        public string Member { get; set; }
        public FilterOperator Operator { get; set; }
        public object Value { get; set; }
    }

    public class FilterDescriptorCollection : Collection<IFilterDescriptor>
    {
    }

    public class CompositeFilterDescriptor : IFilterDescriptor
    {
        public FilterDescriptorCollection FilterDescriptors { get; } = new FilterDescriptorCollection();
        public FilterCompositionLogicalOperator LogicalOperator { get; set; }
    }
}
