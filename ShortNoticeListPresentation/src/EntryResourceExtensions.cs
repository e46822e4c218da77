/*
 * Finds which process entry in a given set, if any, belongs to an entry resource.
 */
using System.Collections.Generic;
using System.Linq;
using ShortNoticeList.Model;

namespace ShortNoticeList
{
    public static class EntryResourceExtensions
    {
        public static bool IsInProcess(this EntryResource resource, IEnumerable<AreaProcessEntryResource> processEntriesInProcess)
        {
           return resource.GetCurrentProcess(processEntriesInProcess) != null;
        }

        public static AreaProcessEntryResource GetCurrentProcess(this EntryResource resource, IEnumerable<AreaProcessEntryResource> processEntriesInProcess)
        {
            // The match by EntryId is tried first. The fallback compares ExternalId only for a
            // positive value, so an entry with ExternalId 0 can match only by EntryId. Returns
            // null when neither matches.
            return processEntriesInProcess.FirstOrDefault(x => x.EntryId == resource.EntryId) ??
                processEntriesInProcess.FirstOrDefault(x => x.Entry != null && x.Entry.ExternalId > 0 && x.Entry.ExternalId == resource.ExternalId);
        }
    }
}
