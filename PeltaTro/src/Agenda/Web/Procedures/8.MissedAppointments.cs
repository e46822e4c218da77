/*
 * One row per patient: a count and the date of the latest missed appointment.
 */
using System;

namespace PeltaTro.Agenda.Web.Procedures
{
    public class MissedAppointments
    {
        public int PatientId { get; set; }
        public int Count { get; set; }
        public DateTime LastMissedAppointment { get; set; }
    }
}
