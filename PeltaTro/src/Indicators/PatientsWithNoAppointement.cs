/*
 * Count of patients without an appointment in a named category, with month and position from
 * BaseModel.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Indicators
{
    [System.Diagnostics.DebuggerDisplay("Category = {Category} ; Count = {Count}")]
    public class PatientsWithNoAppointement : BaseModel
    {
        public string Category
        {
            get; set;
        }

        public int Count
        {
            get; set;
        }
    }
}
