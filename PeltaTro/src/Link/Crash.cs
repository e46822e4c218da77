using System;

namespace PeltaTro.Link
{
    /// <summary>
    /// Represent a crash. Can be Cyvelix's crash (either PRG or ORA) either a Microsoft crash.
    /// </summary>
    public class Crash
    {
        /// <summary>
        /// The date (in local time zone) of the crash.
        /// </summary>
        public DateTime Date_locale { get; set; }

        /// <summary>
        /// The name of the program having crashed.
        /// </summary>
        public string ProgramName { get; set; }

        /// <summary>
        /// The content of the crash.
        /// </summary>
        public string Message { get; set; }
    }
}
