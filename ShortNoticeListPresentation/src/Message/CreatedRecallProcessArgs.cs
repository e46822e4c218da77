/*
 * Carries a RecallProcess together with a Failed flag.
 */
using PeltaTro.OblaDor;

namespace ShortNoticeList.Message
{
    public class CreatedRecallProcessArgs
    {
        public RecallProcess RecallProcess { get; set; }
        public bool Failed { get; set; }
    }
}
