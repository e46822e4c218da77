/*
 * Holds the id, the SettingsId link field and three integer timing values of one wave set.
 */
using Cyvelix.WebApi.Client.Resources;

namespace ShortNoticeList.Model
{
    public class WaveSetResource : BaseResource
    {
        public int WaveSetId { get; set; }
        public int SettingsId { get; set; }
        public int StartAfter_min { get; set; }
        public int TimeBeforeEvent_min { get; set; }
        public int WaveLength_min { get; set; }
    }
}
