/*
 * Supplies two fixed status sets: five EAreaProcessStatus values and four EAreaProcessEntryStatus
 * values. Each call builds a new array, so a caller that changes its copy does not affect later
 * calls.
 */
using PeltaTro.OblaDor;

namespace PeltaTro.Helpers
{
    public static class StatusHelper
    {
        /// <summary>
        /// ERROR and WAVES_FINISHED sit in this set next to CREATED, READY_TO_START and STARTED, so
        /// a check against it treats all five alike.
        /// </summary>
        public static EAreaProcessStatus[] GetInProcessStatus()
        {
            var inProcessStatusList = new[] 
                                                      {
                                                          EAreaProcessStatus.WAVES_FINISHED,
                                                          EAreaProcessStatus.CREATED,
                                                          EAreaProcessStatus.READY_TO_START,
                                                          EAreaProcessStatus.STARTED,
                                                          EAreaProcessStatus.ERROR
                                                      };
            return inProcessStatusList;
        }

        /// <summary>
        /// Includes both waiting states alongside IN_STACK and IN_POOL; any other entry status
        /// falls outside the set.
        /// </summary>
        public static EAreaProcessEntryStatus[] GetInProcessEntryStatus()
        {
            var inProcessEntryStatusList = new[] 
                                                      {
                                                          EAreaProcessEntryStatus.IN_STACK,
                                                          EAreaProcessEntryStatus.IN_POOL,
                                                          EAreaProcessEntryStatus.WAIT_FOR_RESPONSE,
                                                          EAreaProcessEntryStatus.WAIT_FOR_RESPONSE_ACCEPTED
                                                      };
            return inProcessEntryStatusList;
        }
    }
}
