/*
 * Number of new patients in a month; the debugger display shows the month and that count.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Indicators
{
    [System.Diagnostics.DebuggerDisplay("Date = {Months} ; Count = {NbOfNewPatients}")]
    public class NewPatientsByMonth : BaseModel
    {
        public int NbOfNewPatients
        {
            get; set;
        }
    }
}
