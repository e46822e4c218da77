/*
 * Input for a free-slot search: start instant, number of days, minimum gap in minutes, a local
 * daily hour window, chair ids and days.
 */
using System;

namespace PeltaTro.Agenda.Web.Procedures
{
    public class AvailableSlotParam
    {
        public System.DateTimeOffset StartAt { get; set; }

        public Int32 NbOfDays { get; set; }

        public Int32 GapMinLengthInMinutes { get; set; }

        public TimeSpan HourFrom_localeTime { get; set; }
        public TimeSpan HourTo_localeTime { get; set; }

        public Int32[] FauteuilIds { get; set; }
        public Int32[] Days { get; set; }
    }
}
