/*
 * Describes when an entry is available: an all-day flag with its own start and end, and for each
 * weekday an unavailable flag plus an optional start and end time of day. Copy, which the copy
 * constructor uses, transfers every one of these fields after the base copy.
 */
using Cyvelix.WebApi.Client.Resources;

namespace ShortNoticeList.Model
{
    public class EntryAvailabilityResource : BaseResource
    {
        public EntryAvailabilityResource()
        {
        }
        /// <summary>
        /// Builds a duplicate. All the values copied here are ints, bools or nullable TimeSpans, so
        /// none of them stays shared with the source.
        /// </summary>
        public EntryAvailabilityResource(EntryAvailabilityResource clone)
        {
            Copy(clone);
        }
        /// <summary>
        /// Overwrites this instance from clone, base fields first; clone must not be null. A
        /// property added to this class is lost in copies unless it is also assigned here.
        /// </summary>
        public void Copy(EntryAvailabilityResource clone)
        {
            base.Copy(clone);
            this.EntryAvailabilityId = clone.EntryAvailabilityId;
            this.EntryId = clone.EntryId;
            this.IsAllDay = clone.IsAllDay;
            this.AllDayStartAt = clone.AllDayStartAt;
            this.AllDayEndsAt = clone.AllDayEndsAt;
            this.MondayUnavailable = clone.MondayUnavailable;
            this.MondayStartAt = clone.MondayStartAt;
            this.MondayEndsAt = clone.MondayEndsAt;
            this.TuesdayUnavailable = clone.TuesdayUnavailable;
            this.TuesdayStartAt = clone.TuesdayStartAt;
            this.TuesdayEndsAt = clone.TuesdayEndsAt;
            this.WednesdayUnavailable = clone.WednesdayUnavailable;
            this.WednesdayStartAt = clone.WednesdayStartAt;
            this.WednesdayEndsAt = clone.WednesdayEndsAt;
            this.ThursdayUnavailable = clone.ThursdayUnavailable;
            this.ThursdayStartAt = clone.ThursdayStartAt;
            this.ThursdayEndsAt = clone.ThursdayEndsAt;
            this.FridayUnavailable = clone.FridayUnavailable;
            this.FridayStartAt = clone.FridayStartAt;
            this.FridayEndsAt = clone.FridayEndsAt;
            this.SaturdayUnavailable = clone.SaturdayUnavailable;
            this.SaturdayStartAt = clone.SaturdayStartAt;
            this.SaturdayEndsAt = clone.SaturdayEndsAt;
            this.SundayUnavailable = clone.SundayUnavailable;
            this.SundayStartAt = clone.SundayStartAt;
            this.SundayEndsAt = clone.SundayEndsAt;
        }
        public int EntryAvailabilityId { get; set; }

        public int EntryId { get; set; }

        public bool IsAllDay { get; set; }

        /// <summary>
        /// Null means no time is set; the same holds for each weekday's StartAt and EndsAt.
        /// </summary>
        public System.TimeSpan? AllDayStartAt { get; set; }

        public System.TimeSpan? AllDayEndsAt { get; set; }

        /// <summary>
        /// Each weekday keeps its flag and its two times separately, so a day can be marked
        /// unavailable while still holding times.
        /// </summary>
        public bool MondayUnavailable { get; set; }

        public System.TimeSpan? MondayStartAt { get; set; }

        public System.TimeSpan? MondayEndsAt { get; set; }

        public bool TuesdayUnavailable { get; set; }

        public System.TimeSpan? TuesdayStartAt { get; set; }

        public System.TimeSpan? TuesdayEndsAt { get; set; }

        public bool WednesdayUnavailable { get; set; }

        public System.TimeSpan? WednesdayStartAt { get; set; }

        public System.TimeSpan? WednesdayEndsAt { get; set; }

        public bool ThursdayUnavailable { get; set; }

        public System.TimeSpan? ThursdayStartAt { get; set; }

        public System.TimeSpan? ThursdayEndsAt { get; set; }

        public bool FridayUnavailable { get; set; }

        public System.TimeSpan? FridayStartAt { get; set; }

        public System.TimeSpan? FridayEndsAt { get; set; }

        public bool SaturdayUnavailable { get; set; }

        public System.TimeSpan? SaturdayStartAt { get; set; }

        public System.TimeSpan? SaturdayEndsAt { get; set; }

        public bool SundayUnavailable { get; set; }

        public System.TimeSpan? SundayStartAt { get; set; }

        public System.TimeSpan? SundayEndsAt { get; set; }
    }
}
