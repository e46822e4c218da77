/*
 * Carries only a RecallProcess, with no failure flag.
 */
using PeltaTro.OblaDor;

namespace ShortNoticeList.Message
{
    public class CreatedRecallProcessAutoArgs
    {
        public RecallProcess RecallProcess { get; set; }
    }
}
