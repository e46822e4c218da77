/*
 * Groups three indicator lists: patients without appointments by category, new patients per month,
 * and appointment totals per month.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Indicators
{
    public class AppointementStatistics
    {
        public List<PatientsWithNoAppointement> PatientsWithNoAppointement { get; set; }
        public List<NewPatientsByMonth> NewPatientsByMonths { get; set; }
        public List<AppointementsByMonth> AppointementsByMonths { get; set; }
    }
}
