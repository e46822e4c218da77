/*
 * Maps the settings entity and its wave sets to view resources. Each wave set goes through the
 * WaveSet mapper. Unlike the area process mappers, the timestamps here are copied as they are,
 * without any local-time conversion.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaTro.OblaDor;
using ShortNoticeList.Model;

namespace ShortNoticeList
{
    public static class SettingsToViewModel
    {
        public static SettingsResource ToResource(this Settings entity)
        {
            // WaveSets starts as an empty list and is filled below, so the resource never holds a
            // null list.
            var resource = new SettingsResource
            {
                CabinetId = entity.CabinetId,
                CreatedAt = entity.CreatedAt,
                UpdatedAt = entity.UpdatedAt,

                SettingsId = entity.SettingsId,
                DelayBeforeExpiration_min = entity.DelayBeforeExpiration_min,
                EveningTimeWhenWavesStop = entity.EveningTimeWhenWavesStop,
                MaxNbOfWaves = entity.MaxNbOfWaves,
                MorningTimeWhenWavesStart = entity.MorningTimeWhenWavesStart,
                NbOfEntriesByWave = entity.NbOfEntriesByWave,
                NbOfWaves = entity.NbOfWaves,
                PractitionerPosition = entity.PractitionerPosition,
                WaveSets = new List<WaveSetResource>(),
            };

            // A null WaveSets on the entity leaves the list empty. Otherwise each wave set is
            // converted and added in order.
            entity.WaveSets?.ToList().ForEach(x => {
                resource.WaveSets.Add(x.ToResource());
            });


            return resource;
        }

        /// <summary>
        /// Copies the wave set fields one to one; nothing is converted.
        /// </summary>
        public static WaveSetResource ToResource(this WaveSet entity)
        {
            return new WaveSetResource
            {
                SettingsId = entity.SettingsId,
                StartAfter_min = entity.StartAfter_min,
                TimeBeforeEvent_min= entity.TimeBeforeEvent_min,
                WaveLength_min = entity.WaveLength_min,
                WaveSetId = entity.WaveSetId,

            };
        }
    }
}
