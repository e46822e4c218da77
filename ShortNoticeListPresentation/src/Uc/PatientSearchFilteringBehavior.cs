/*
 * Filters patient suggestions for a search box. Search text that parses as an integer selects the
 * patients whose ExternalId equals that number. Any other text selects the patients whose Name or
 * FirstName starts with it, ignoring case. Items that are not PatientResource are dropped in every
 * case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cyvelix.WebApi.Client.Resources;
using Telerik.Windows.Controls;

namespace ShortNoticeList.Uc
{
    public class PatientSearchFilteringBehavior : FilteringBehavior
    {
        public override IEnumerable<object> FindMatchingItems(string searchText, IList items, IEnumerable<object> escapedItems, string textSearchPath, TextSearchMode textSearchMode)
        {
            int x;
            if (Int32.TryParse(searchText, out x))
            {
                int patientId;
                if (Int32.TryParse(searchText, out patientId))
                {
                    // "042" parses as 42, so leading zeros do not prevent a match.
                    return items.OfType<PatientResource>().Where(it => it.ExternalId == patientId);
                }
                else
                {
                    return items.OfType<PatientResource>().Where(it => it.Name.StartsWith(searchText, StringComparison.OrdinalIgnoreCase) || it.FirstName.StartsWith(searchText, StringComparison.OrdinalIgnoreCase));
                }
            }
            else
            {
                return items.OfType<PatientResource>().Where(it => it.Name.StartsWith(searchText, StringComparison.OrdinalIgnoreCase) || it.FirstName.StartsWith(searchText, StringComparison.OrdinalIgnoreCase));
            }
        }
    }
}
