/*
 * Carries a Failed flag together with a RecallProcess.
 */
using PeltaTro.OblaDor;

namespace ShortNoticeList.Message
{
    public class ManageEndTreatementPlanArgs
    {
        public bool Failed { get; set; }
        public RecallProcess RecallProcess { get; set; }
    }
}
