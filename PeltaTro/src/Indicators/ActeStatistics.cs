/*
 * Wraps the ColorCounter list that makes up the act statistics.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Indicators
{
    public class ActeStatistics
    {
        public List<ColorCounter> Colors { get; set; }
    }
}
