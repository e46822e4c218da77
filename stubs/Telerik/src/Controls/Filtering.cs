// Stand-in for Telerik UI for WPF: the filtering behavior of the auto-complete and combo boxes,
// which chooses the items matching the text typed (by default those whose text starts with it or
// contains it, as the search mode says).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Telerik.Windows.Controls
{
    public enum TextSearchMode
    {
        StartsWith,
        StartsWithCaseSensitive,
        Contains,
        ContainsCaseSensitive
    }

    public class FilteringBehavior
    {
        public virtual IEnumerable<object> FindMatchingItems(string searchText, IList items, IEnumerable<object> escapedItems, string textSearchPath, TextSearchMode textSearchMode)
        {
            var comparison = textSearchMode == TextSearchMode.StartsWithCaseSensitive || textSearchMode == TextSearchMode.ContainsCaseSensitive
                ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            bool contains = textSearchMode == TextSearchMode.Contains || textSearchMode == TextSearchMode.ContainsCaseSensitive;
            return items.Cast<object>().Where(item =>
            {
                if (escapedItems != null && escapedItems.Contains(item))
                    return false;
                var property = string.IsNullOrEmpty(textSearchPath) ? null : item?.GetType().GetProperty(textSearchPath);
                string text = Convert.ToString(property != null ? property.GetValue(item, null) : item);
                if (text == null)
                    return false;
                return contains ? text.IndexOf(searchText ?? "", comparison) >= 0 : text.StartsWith(searchText ?? "", comparison);
            }).ToList();
        }
    }
}
