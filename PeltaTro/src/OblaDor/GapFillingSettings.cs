using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.OblaDor
{
    /// <summary>
    /// Gap-filling settings for each practitioner.
    /// </summary>
    public class Settings : BaseModel
    {
        public int SettingsId { get; set; }
        public int PractitionerPosition { get; set; }

        /// <summary>
        /// Time in which the patient must respond (default value = 24)
        /// </summary>
        public int WaitForAnswerTimeout_hour { get; set; } = 24;

        /// <summary>
        /// time in minute (default value = 20)
        /// </summary>
        public int DelayBeforeExpiration_min { get; set; } = 20;

        /// <summary>
        /// How many Entries will we processed by wave?? (default value = 1)
        /// </summary>
        public int NbOfEntriesByWave { get; set; } = 1;
        /// <summary>
        /// nb of wave to be processed (default value = 4)
        /// </summary>
        public int NbOfWaves { get; set; } = 4;


        /// <summary>
        /// Max number of wave for a process of trou
        /// </summary>
        public int MaxNbOfWaves { get; set; } = 4;

        /// <summary>
        /// Time in the morning when wave start (default value = 7 hours)<br/>
        /// The time format is 07:00:00
        /// </summary>
        public TimeSpan MorningTimeWhenWavesStart { get; set; } = TimeSpan.FromHours(7);


        /// <summary>
        /// Time in the evening when places stop to be fill (default value 20 hours)<br/>
        /// The time format is 20:00:00
        /// </summary>
        public TimeSpan EveningTimeWhenWavesStop { get; set; } = TimeSpan.FromHours(20);

        public virtual ICollection<WaveSet> WaveSets { get; set; }

        /// <summary>
        /// WaveSets starts empty rather than null.
        /// </summary>
        public Settings() :base(){
            WaveSets = new List<WaveSet>();
        }

    }

    /// <summary>
    /// One timing rule for a wave, all in minutes.
    /// </summary>
    public class WaveSet 
    {
        public int WaveSetId { get; set; }
        public int SettingsId { get; set; }
        public int StartAfter_min { get; set; }
        public int TimeBeforeEvent_min { get; set; }
        public int WaveLength_min { get; set; }
        [ForeignKey("SettingsId")]
        public Settings Settings { get; set; }
    }

}
