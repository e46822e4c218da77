/*
 * Tells whether a process entry status or a campaign status still counts as ongoing. Any value not
 * listed in a switch returns false.
 */
using PeltaTro.OblaDor;

namespace PeltaTro.Extensions
{
    public static class StatusExtensions
    {
        public static bool IsEntryProcessAlive(this EAreaProcessEntryStatus value)
        {
            switch (value)
            {
                // Processus toujours en évolution
                case EAreaProcessEntryStatus.NEW_ENTRY:
                case EAreaProcessEntryStatus.STARTED:
                case EAreaProcessEntryStatus.WAIT_FOR_RESPONSE:
                case EAreaProcessEntryStatus.WAIT_FOR_RESPONSE_ACCEPTED:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Unlike IsEntryProcessAlive, this method also treats ERROR as alive, alongside
        /// NEW_CAMPAGNE, STARTED and the two waiting states.
        /// </summary>
        public static bool IsProcessAlive(this EAreaProcessStatus value)
        {
            switch (value)
            {
                // Processus toujours en évolution
                case EAreaProcessStatus.NEW_CAMPAGNE:
                case EAreaProcessStatus.WAIT_FOR_RESPONSE:
                case EAreaProcessStatus.WAIT_FOR_RESPONSE_ACCEPTED:
                case EAreaProcessStatus.STARTED:
                    // Error
                case EAreaProcessStatus.ERROR:
                    return true;

                default:
                    return false;
            }
        }
    }
}
