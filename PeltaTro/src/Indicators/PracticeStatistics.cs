/*
 * Practice-wide indicators: monthly open time, SMS reminders and OblaDor creations, plus overall
 * totals of reminded appointments and of appointments created by OblaDor.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Indicators
{
    public class PracticeStatistics
    {
        public List<OpenTimeByMonth> OpenTimeByMonths { get; set; }
        public List<SmsByMonth> SmsByMonths { get; set; }
        public List<OblaDorByMonth> OblaDorByMonths { get; set; }
        public int TotalRemindAppointements { get; set; }
        public int TotalAppointementsCreatedByOblaDor { get; set; }
    }
}
