/*
 * Base for the monthly indicators: an optional practitioner position and the month as a DateTime,
 * with a copy constructor and a short month label.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Indicators
{
    public class BaseModel
    {
        public BaseModel()
        {
        }

        public BaseModel(BaseModel b)
        {
            PractitionerPosition = b.PractitionerPosition;
            Months = b.Months;
        }

        public int? PractitionerPosition
        {
            get; set;
        }

        public DateTime Months
        {
            get; set;
        }

        /// <summary>
        /// Formatted with the current culture. For example, a March month in an English culture
        /// gives "Mar" followed by the two-digit year.
        /// </summary>
        public string Month
        {
            get { return Months.ToString("MMMyy"); }
        }
    }
}
