/*
 * Holds a practitioner's wave settings: timing and count values, the time-of-day window for waves,
 * and the WaveSets list.
 */
using Cyvelix.WebApi.Client.Resources;
using System;
using System.Collections.Generic;

namespace ShortNoticeList.Model
{
    public class SettingsResource : BaseResource
    {
        public SettingsResource()
        {
            // Starting with an empty list lets callers add wave sets without a null check.
            this.WaveSets = new List<WaveSetResource>();
        }
        public int SettingsId { get; set; }
        public int PractitionerPosition { get; set; }
        public int DelayBeforeExpiration_min { get; set; }
        public int NbOfEntriesByWave { get; set; }
        public int NbOfWaves { get; set; }
        public int MaxNbOfWaves { get; set; }
        public TimeSpan MorningTimeWhenWavesStart { get; set; }
        public TimeSpan EveningTimeWhenWavesStop { get; set; }

        public virtual ICollection<WaveSetResource> WaveSets { get; set; }
    }
}
