/*
 * Monthly appointment indicators for a practitioner position. They count honoured, moved (lost),
 * cancelled and emergency appointments, with F1 variants and the number coming from CyvelixRDV.
 * Most counts are paired with a total in minutes. The copy constructor copies position and month
 * through BaseModel's copy constructor, then copies each property in turn.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Indicators
{
    public class AppointementsByMonth : BaseModel
    {
        /// <summary>
        /// Rdv honorés
        /// </summary>
        public int NbOfProcessedAppointements
        {
            get; set;
        }

        /// <summary>
        /// Rdv honorés
        /// </summary>
        public int TimeOfProcessedAppointements_minutes
        {
            get; set;
        }

        /// <summary>
        /// Paired with TotalWorkTimeF1InOpenPeriod_minutes; nothing in this class keeps the two
        /// values consistent.
        /// </summary>
        public int TotalWorkTimeF1InOpenPeriod
        {
            get; set;
        }

        public int TotalWorkTimeF1InOpenPeriod_minutes
        {
            get; set;
        }

        /// <summary>
        /// Perdus : nombre de rdv déplacés
        /// </summary>
        public int Lost
        {
            get; set;
        }

        public int TotalLostTime_minutes
        {
            get; set;
        }

        /// <summary>
        /// LostF1 and CancelledF1 follow the same count-plus-minutes pattern as Lost and Cancelled.
        /// </summary>
        public int LostF1
        {
            get; set;
        }

        public int TotalLostF1Time_minutes
        {
            get; set;
        }

        /// <summary>
        /// Cancelled and Lost are separate counts, each with its own minutes total.
        /// </summary>
        public int Cancelled
        {
            get; set;
        }
        public int TotalCancelledTime_minutes
        {
            get; set;
        }

        public int CancelledF1
        {
            get; set;
        }
        public int TotalCancelledF1Time_minutes
        {
            get; set;
        }

        /// <summary>
        /// Emergencies has no minutes counterpart.
        /// </summary>
        public int Emergencies
        {
            get; set;
        }

        /// <summary>
        /// Appointments counted from CyvelixRDV, with their total duration in
        /// TotalFromCyvelixRDV_minutes.
        /// </summary>
        public int TotalFromCyvelixRDV
        {
            get; set;
        }

        public int TotalFromCyvelixRDV_minutes
        {
            get; set;
        }

        public AppointementsByMonth() { }

        /// <summary>
        /// A null copy throws in the base constructor. Each property is copied by hand. A property
        /// added to this class must also be added here, or copies will hold 0 for it.
        /// </summary>
        public AppointementsByMonth(AppointementsByMonth copy):base(copy)
        {
            Months = copy.Months;
            NbOfProcessedAppointements = copy.NbOfProcessedAppointements;
            TimeOfProcessedAppointements_minutes = copy.TimeOfProcessedAppointements_minutes;
            TotalWorkTimeF1InOpenPeriod_minutes = copy.TotalWorkTimeF1InOpenPeriod_minutes;
            TotalWorkTimeF1InOpenPeriod = copy.TotalWorkTimeF1InOpenPeriod;
            Lost = copy.Lost;
            TotalLostTime_minutes = copy.TotalLostTime_minutes;
            LostF1 = copy.LostF1;
            TotalLostF1Time_minutes = copy.TotalLostF1Time_minutes;
            Cancelled = copy.Cancelled;
            TotalCancelledTime_minutes = copy.TotalCancelledTime_minutes;
            CancelledF1 = copy.CancelledF1;
            TotalCancelledF1Time_minutes = copy.TotalCancelledF1Time_minutes;
            Emergencies = copy.Emergencies;
            TotalFromCyvelixRDV = copy.TotalFromCyvelixRDV;
            TotalFromCyvelixRDV_minutes = copy.TotalFromCyvelixRDV_minutes;
        }
    }
}
