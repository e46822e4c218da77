/*
 * Maps an area process and its settings to view resources. Process entries go through the
 * AreaProcessEntry mapper, and the settings mapper reuses the process mapper for its nested
 * AreaProcess. Audit timestamps become local time.
 */
using System;
using System.Collections.Generic;
using PeltaTro.OblaDor;
using ShortNoticeList.Model;

namespace ShortNoticeList
{
    public static class AreaProcessToViewModel
    {
        public static AreaProcessResource ToResource(this AreaProcess entity)
        {
            // The list is always created, so the resource never holds a null ProcessEntries. It
            // stays empty when the entity has no entries.
            var processEntries = new List<AreaProcessEntryResource>();
            if (entity.ProcessEntries != null)
            {
                foreach (var processEntry in entity.ProcessEntries)
                {
                    // Entries flagged IsDeleted are left out. With three entries of which one is
                    // deleted, the resource holds two.
                    if (!processEntry.IsDeleted)
                    {
                        processEntries.Add(processEntry.ToResource());
                    }
                }
            }

            var resource = new AreaProcessResource()
            {
                AreaId = entity.AreaId,
                Status = entity.Status,
                ProcessEntries = processEntries,
                ErrorMessage = entity.ErrorMessage,
                CabinetId = entity.CabinetId,
                CreatedAt = entity.CreatedAt.ToLocalTime(),
                UpdatedAt = entity.UpdatedAt == null ? (DateTime?)null : entity.UpdatedAt.GetValueOrDefault().ToLocalTime()
            };

            return resource;
        }

        /// <summary>
        /// A null AreaProcess stays null. The _local schedule fields are copied without conversion,
        /// while CreatedAt and UpdatedAt are converted to local time.
        /// </summary>
        public static AreaProcessSettingsResource ToResource(this AreaProcessSettings entity)
        {
            var resource = new AreaProcessSettingsResource
            {
                AreaId = entity.AreaId,
                AreaProcess = entity.AreaProcess?.ToResource(),
                CanExecute = entity.CanExecute,
                NbOfEntriesByWave = entity.NbOfEntriesByWave,
                NbOfWaves = entity.NbOfWaves,
                SendFirstInvitationAfter_min = entity.SendFirstInvitationAfter_min,
                StartProcessAt_local = entity.StartProcessAt_local,
                WaveLength_min = entity.WaveLength_min,
                ValidTill_local = entity.ValidTill_local,
                CabinetId = entity.CabinetId,
                CreatedAt = entity.CreatedAt.ToLocalTime(),
                UpdatedAt = entity.UpdatedAt == null ? (DateTime?)null : entity.UpdatedAt.GetValueOrDefault().ToLocalTime()
            };

            return resource;
        }

    }
}
