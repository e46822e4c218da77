/*
 * Wraps one month's recall statistics for display by copying the base fields and adding a short
 * month label, a total and each category's whole-number share of that total.
 */
using System;
using PeltaTro.OblaDor;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class RecallStatisticsViewModel : RecallStatisticsByMonth
    {
        /// <summary>
        /// Formats Months with the MMM pattern, which gives the abbreviated month name in the
        /// current culture.
        /// </summary>
        public string Month => Months.ToString("MMM");

        public RecallStatisticsViewModel() { }
        public RecallStatisticsViewModel(RecallStatisticsByMonth stats)
        {
            Months = stats.Months;
            PatientsWithoutFutureAppointementAndWithoutRecall = stats.PatientsWithoutFutureAppointementAndWithoutRecall;
            PatientsWithoutAppointementAndWithRecallInThePast = stats.PatientsWithoutAppointementAndWithRecallInThePast;
            PatientsWithoutAppointementAndWithRecallInTheFuture = stats.PatientsWithoutAppointementAndWithRecallInTheFuture;
            PatientsWithAppointementCreatedFromARecall = stats.PatientsWithAppointementCreatedFromARecall;
            PatientsWhoAttentedTheirAppointementsCreatedFromARecall = stats.PatientsWhoAttentedTheirAppointementsCreatedFromARecall;
            PractitionerPosition = stats.PractitionerPosition;
        }

        /// <summary>
        /// The 100d makes the division floating-point. Math.Round's default rounds halves to even,
        /// so 1 of 8 gives 12 and 3 of 8 gives 38, and the five percents need not add up to 100. A
        /// zero Total returns 0 instead of dividing by it.
        /// </summary>
        public int PatientsWithoutFutureAppointementAndWithoutRecall_percent
        {
            get { return Total > 0 ? (int)Math.Round(100d * PatientsWithoutFutureAppointementAndWithoutRecall / Total) : 0; }
        }
        public int PatientsWithoutAppointementAndWithRecallInThePast_percent
        {
            get { return Total > 0 ? (int)Math.Round(100d * PatientsWithoutAppointementAndWithRecallInThePast / Total) : 0; }
        }
        public int PatientsWithoutAppointementAndWithRecallInTheFuture_percent
        {
            get { return Total > 0 ? (int)Math.Round(100d * PatientsWithoutAppointementAndWithRecallInTheFuture / Total) : 0; }
        }
        public int PatientsWithAppointementCreatedFromARecall_percent
        {
            get { return Total > 0 ? (int)Math.Round(100d * PatientsWithAppointementCreatedFromARecall / Total) : 0; }
        }
        public int PatientsWhoAttentedTheirAppointementsCreatedFromARecall_percent
        {
            get { return Total > 0 ? (int)Math.Round(100d * PatientsWhoAttentedTheirAppointementsCreatedFromARecall / Total) : 0; }
        }
        /// <summary>
        /// The sum of the five categories, recomputed on each read; PractitionerPosition and Months
        /// are not part of it.
        /// </summary>
        public int Total => PatientsWithoutFutureAppointementAndWithoutRecall
                      + PatientsWithoutAppointementAndWithRecallInThePast
                      + PatientsWithoutAppointementAndWithRecallInTheFuture
                      + PatientsWithAppointementCreatedFromARecall
                      + PatientsWhoAttentedTheirAppointementsCreatedFromARecall;
    }
}
