using System;

namespace PeltaTro.Link
{
    /// <summary>
    /// Shared result fields. A null InstalledAt_locale or ErrorCode means the value was never
    /// recorded, which is different from zero.
    /// </summary>
    public class UpgradeBase : BaseModel
    {
        /// <summary>
        /// Version's local installation date
        /// </summary>
        public Nullable<DateTime> InstalledAt_locale { get; set; }

        /// <summary>
        /// Upgrade Error Code
        /// </summary>
        public Nullable<int> ErrorCode { get; set; }

        /// <summary>
        /// Upgrade Error Message
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Additional information
        /// </summary>
        public string Addition_json { get; set; }
    }
}
