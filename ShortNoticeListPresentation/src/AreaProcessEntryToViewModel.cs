/*
 * Converts area process entries between the model entity and the presentation resource, and copies
 * resources. ToResource and ToEntity copy the same fields and convert any nested Entry through its
 * own ToResource and ToEntity extensions. Timestamps change zone on the way: they become local
 * time for the view and UTC again for the entity. Clone only copies values already in a resource,
 * so it does no time conversion.
 */
using System;
using PeltaTro.OblaDor;
using ShortNoticeList.Model;

namespace ShortNoticeList
{
    public static class AreaProcessEntryToViewModel
    {
        /// <summary>
        /// The entity must not be null, because its Entry is read straight away. A null Entry stays
        /// null instead of being converted.
        /// </summary>
        public static AreaProcessEntryResource ToResource(this AreaProcessEntry entity)
        {
            EntryResource entry = null;
            if (entity.Entry != null)
            {
                entry = entity.Entry.ToResource();
            }

            // CreatedAt becomes local time. A null UpdatedAt stays null, and a set one is
            // converted the same way. The results have Kind Local, so ToEntity can turn them back
            // into the same UTC instants.
            var resource = new AreaProcessEntryResource()
            {
                AreaProcessId = entity.AreaProcessId,
                AskForMessageAnswer = entity.AskForMessageAnswer,
                AskForMessageId = entity.AskForMessageId,
                EntryId = entity.EntryId,
                Entry = entry,
                ProcessMessageId = entity.ProcessMessageId,
                OrderCountByArea = entity.OrderCountByArea,
                Status = entity.Status,
                CabinetId = entity.CabinetId,
                CreatedAt = entity.CreatedAt.ToLocalTime(),
                UpdatedAt = entity.UpdatedAt == null ? (DateTime?)null : entity.UpdatedAt.GetValueOrDefault().ToLocalTime()
            };

            return resource;
        }

        /// <summary>
        /// A shallow copy: Entry is the same EntryResource object, so changing it through the clone
        /// also changes it in the source. Timestamps are copied as they are, without any zone
        /// conversion.
        /// </summary>
        public static AreaProcessEntryResource Clone(this AreaProcessEntryResource resource)
        {
            return new AreaProcessEntryResource()
            {
                AreaProcessId = resource.AreaProcessId,
                AskForMessageAnswer = resource.AskForMessageAnswer,
                AskForMessageId = resource.AskForMessageId,
                EntryId = resource.EntryId,
                Entry = resource.Entry,
                ProcessMessageId = resource.ProcessMessageId,
                OrderCountByArea = resource.OrderCountByArea,
                Status = resource.Status,
                CabinetId = resource.CabinetId,
                CreatedAt = resource.CreatedAt,
                UpdatedAt = resource.UpdatedAt
            };
        }

        /// <summary>
        /// Mirrors ToResource. Local timestamps go back to UTC, a null UpdatedAt stays null, and a
        /// null Entry stays null.
        /// </summary>
        public static AreaProcessEntry ToEntity(this AreaProcessEntryResource resource)
        {
            Entry entry = null;
            if (resource.Entry != null)
            {
                entry = resource.Entry.ToEntity();
            }
            var processEntry = new AreaProcessEntry
            {
                AreaProcessId = resource.AreaProcessId,
                AskForMessageAnswer = resource.AskForMessageAnswer,
                AskForMessageId = resource.AskForMessageId,
                EntryId = resource.EntryId,
                Entry = entry,
                ProcessMessageId = resource.ProcessMessageId,
                OrderCountByArea = resource.OrderCountByArea,
                Status = resource.Status,
                CabinetId = resource.CabinetId,
                CreatedAt = resource.CreatedAt.ToUniversalTime(),
                UpdatedAt = resource.UpdatedAt == null ? (DateTime?)null : resource.UpdatedAt.GetValueOrDefault().ToUniversalTime()

            };
            return processEntry;
        }
    }
}
