/*
 * Identity statuses declared as bit flags, where some members combine others.
 */
using System;

namespace PeltaTro.INSi
{
    [Flags]
    public enum IdentityStatus
    {
        NotDefined = 0,
        Provisional = 4,
        Recovered = 1,
        Validated = 2,
        /// <summary>
        /// 3 is Recovered | Validated, so HasFlag(Validated) is also true here.
        /// </summary>
        Qualified = 3,
        /// <summary>
        /// Both 12 and 20 contain the Provisional bit 4.
        /// </summary>
        Fictive = 12,
        Doubtful = 20
    }
}
