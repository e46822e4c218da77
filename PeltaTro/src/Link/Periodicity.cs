using System;

namespace PeltaTro.Link
{
    /// <summary>
    /// Describe the time when a program might execute
    /// </summary>
    public class Periodicity
    {
        /// <summary>
        /// The day of the week when the program might execute. Null if no day is specified.
        /// </summary>
        public Nullable<DayOfWeek> Frequency { get; set; }

        /// <summary>
        /// Moment when the autoUpload will start.
        /// </summary>
        public TimeSpan Begin_hour { get; set; }

        /// <summary>
        /// Moment when he autoUpload will stop.
        /// </summary>
        public TimeSpan End_hour { get; set; }
    }
}
