/*
 * One free gap on a chair: its start, its end and its length in minutes.
 */
using System;

namespace PeltaTro.Agenda.Web.Procedures
{
    public class AvailableSlot
    {
        public int FauteuilId { get; set; }
        public DateTime GapBeginsAt { get; set; }
        public DateTime GapEndsAt { get; set; }
        public int Gap_minutes { get; set; }
    }
}
