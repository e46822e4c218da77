/*
 * Wraps the per-month quote indicators in one list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Indicators
{
    public class DevisSoinsStatistics
    {
        public List<DevisByMonth> DevisByMonths { get; set; }
    }
}
