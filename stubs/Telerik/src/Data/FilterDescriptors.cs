// Stand-in for Telerik UI for WPF: filter descriptors of a grid view. Each one tells whether an
// item passes, reading the member named (a dotted path) from the item.
using System;
using System.Collections.ObjectModel;

namespace Telerik.Windows.Data
{
    public enum FilterOperator
    {
        IsEqualTo,
        IsNotEqualTo,
        IsLessThan,
        IsLessThanOrEqualTo,
        IsGreaterThan,
        IsGreaterThanOrEqualTo,
        Contains,
        StartsWith
    }

    public enum FilterCompositionLogicalOperator
    {
        And,
        Or
    }

    /// <summary>
    /// Telerik's IFilterDescriptor builds a LINQ filter expression, while this stub's tests one
    /// item directly through PassesFilter.
    /// </summary>
    public interface IFilterDescriptor
    {
        bool PassesFilter(object item);
    }

    /// <summary>
    /// Unlike Telerik's observable collection, this one raises no change notifications.
    /// </summary>
    public class FilterDescriptorCollection : Collection<IFilterDescriptor>
    {
    }

    public class FilterDescriptor : IFilterDescriptor
    {
        public string Member { get; set; }
        public FilterOperator Operator { get; set; }
        public object Value { get; set; }
        /// <summary>
        /// This stub never reads MemberType and converts Value to the runtime type of the item's
        /// value, whereas Telerik uses MemberType as the member's type when that type cannot be
        /// resolved.
        /// </summary>
        public Type MemberType { get; set; }

        public bool PassesFilter(object item)
        {
            object value = item;
            foreach (var name in (Member ?? string.Empty).Split('.'))
            {
                if (value == null)
                    break;
                var property = value.GetType().GetProperty(name);
                value = property == null ? null : property.GetValue(value, null);
            }

            if (Operator == FilterOperator.Contains || Operator == FilterOperator.StartsWith)
            {
                string text = value == null ? null : value.ToString();
                string part = Value == null ? string.Empty : Value.ToString();
                if (text == null)
                    return false;
                return Operator == FilterOperator.Contains
                    ? text.IndexOf(part, StringComparison.CurrentCultureIgnoreCase) >= 0
                    : text.StartsWith(part, StringComparison.CurrentCultureIgnoreCase);
            }

            int? order = Compare(value, Value);
            switch (Operator)
            {
                case FilterOperator.IsEqualTo: return order == 0;
                case FilterOperator.IsNotEqualTo: return order != 0;
                case FilterOperator.IsLessThan: return order < 0;
                case FilterOperator.IsLessThanOrEqualTo: return order <= 0;
                case FilterOperator.IsGreaterThan: return order > 0;
                default: return order >= 0;
            }
        }

        /// <summary>
        /// Compares the item's value with the filter's, the latter turned into the former's type
        /// (an enum from its number or name); null when either is missing or they don't compare.
        /// </summary>
        private static int? Compare(object value, object filter)
        {
            if (value == null || filter == null)
                return value == null && filter == null ? 0 : (int?)null;
            try
            {
                Type type = value.GetType();
                object converted = type.IsEnum
                    ? (filter is string ? Enum.Parse(type, (string)filter) : Enum.ToObject(type, filter))
                    : Convert.ChangeType(filter, type);
                var comparable = value as IComparable;
                return comparable == null ? (value.Equals(converted) ? 0 : (int?)null) : comparable.CompareTo(converted);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class CompositeFilterDescriptor : IFilterDescriptor
    {
        public FilterCompositionLogicalOperator LogicalOperator { get; set; }
        public FilterDescriptorCollection FilterDescriptors { get; set; } = new FilterDescriptorCollection();

        public bool PassesFilter(object item)
        {
            foreach (var descriptor in FilterDescriptors)
            {
                bool passes = descriptor.PassesFilter(item);
                if (LogicalOperator == FilterCompositionLogicalOperator.Or && passes)
                    return true;
                if (LogicalOperator == FilterCompositionLogicalOperator.And && !passes)
                    return false;
            }
            return LogicalOperator == FilterCompositionLogicalOperator.And || FilterDescriptors.Count == 0;
        }
    }
}
