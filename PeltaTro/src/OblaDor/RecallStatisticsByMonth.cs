/*
 * Holds one month of recall counts for a practitioner position: patients with no appointment,
 * split by whether they have no recall, a past recall or a future recall, and patients with an
 * appointment created from a recall, together with those who attended it.
 */
namespace PeltaTro.OblaDor
{
    public class RecallStatisticsByMonth
    {
        /// <summary>
        /// In Local time
        /// </summary>
        public System.DateTime Months { get; set; }
        public int PractitionerPosition { get; set; }
        public int PatientsWithoutFutureAppointementAndWithoutRecall { get; set; }
        public int PatientsWithoutAppointementAndWithRecallInThePast { get; set; }
        public int PatientsWithoutAppointementAndWithRecallInTheFuture { get; set; }
        public int PatientsWithAppointementCreatedFromARecall { get; set; }
        public int PatientsWhoAttentedTheirAppointementsCreatedFromARecall { get; set; }
    }
}
