/*
 * Defines Entry, a person-based record with a target local date, a duration in minutes, a note and
 * a criticity. An Entry can appear in several area processes through its AreaProcessEntry rows. It
 * also points to one EntryAvailability, which describes when the person can be reached on each day
 * of the week.
 */
using Cyvelix.Helpers;
using System;
using System.Collections.Generic;

namespace PeltaTro.OblaDor
{
    public class Entry : PersonBaseModel
    {
        /// <summary>
        /// read only very important, choose VERY carefully the key type
        /// </summary>
        public int EntryId { get; set; }
        public int PractitionerPosition { get; set; }
        /// <summary>
        /// Create at user locale time
        /// </summary>
        public DateTime TargetDate_locale { get; set; }
        /// <summary>
        /// In minute
        /// </summary>
        public int Duration_minute { get; set; }
        public string Note { get; set; }
        public Criticity Criticity { get; set; }
        /// <summary>
        /// Each AreaProcessEntry holds an EntryId back to this Entry, so this collection lists
        /// every process that includes it.
        /// </summary>
        public ICollection<AreaProcessEntry> ProcessEntries { get; set; }
        public EntryAvailability Availability { get; set; }
    }
    /// <summary>
    /// Tied to a single Entry through EntryId: an all-day flag with an optional start and end time,
    /// then, for each weekday, an unavailable flag and an optional start and end time.
    /// </summary>
    public class EntryAvailability : BaseModel
    {
        public int EntryAvailabilityId { get; set; }
        public int EntryId { get; set; }
        public virtual Entry Entry { get; set; }
        public bool IsAllDay { get; set; }
        /// <summary>
        /// These TimeSpan values are times of day; a null value leaves that bound unset.
        /// </summary>
        public TimeSpan? AllDayStartAt { get; set; }
        public TimeSpan? AllDayEndsAt { get; set; }
        /// <summary>
        /// Nothing here ties a day's flag to its times, so a day can be marked unavailable and
        /// still carry a start and end.
        /// </summary>
        public bool MondayUnavailable { get; set; }
        public TimeSpan? MondayStartAt { get; set; }
        public TimeSpan? MondayEndsAt { get; set; }
        public bool TuesdayUnavailable { get; set; }
        public TimeSpan? TuesdayStartAt { get; set; }
        public TimeSpan? TuesdayEndsAt { get; set; }
        public bool WednesdayUnavailable { get; set; }
        public TimeSpan? WednesdayStartAt { get; set; }
        public TimeSpan? WednesdayEndsAt { get; set; }
        public bool ThursdayUnavailable { get; set; }
        public TimeSpan? ThursdayStartAt { get; set; }
        public TimeSpan? ThursdayEndsAt { get; set; }
        public bool FridayUnavailable { get; set; }
        public TimeSpan? FridayStartAt { get; set; }
        public TimeSpan? FridayEndsAt { get; set; }
        public bool SaturdayUnavailable { get; set; }
        public TimeSpan? SaturdayStartAt { get; set; }
        public TimeSpan? SaturdayEndsAt { get; set; }
        public bool SundayUnavailable { get; set; }
        public TimeSpan? SundayStartAt { get; set; }
        public TimeSpan? SundayEndsAt { get; set; }
    }
}
