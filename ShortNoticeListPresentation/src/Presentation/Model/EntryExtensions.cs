/*
 * Converts an entry's availability between the flat EntryAvailabilityResource and an
 * AvailabilityByDay whose Items list has one element per slot. The resource holds an all-day flag
 * and per-weekday start, end and unavailable fields. ExtractAvailabilitiesByDay reads the resource
 * through FromResource, which yields an all-day item with a null Day and then Monday to Sunday;
 * SetAvailability goes the other way, looking each slot up by its Day value. The weekday flags
 * flip polarity on the way (Unavailable versus IsAvailable) while the all-day flag is copied as
 * is, so a round trip restores the original values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ShortNoticeList.Model;

namespace ShortNoticeList.Presentation.Model
{
    public static class EntryExtensions
    {

        /// <summary>
        /// With no EntryAvailability, the result gets id 0, CreatedAt set to the local time of the
        /// call, a null UpdatedAt and the items of a default resource. IsAllDay false makes the
        /// all-day item unavailable, while the false weekday Unavailable flags make all seven
        /// weekday items available.
        /// </summary>
        public static AvailabilityByDay ExtractAvailabilitiesByDay(this EntryResource resource)
        {
            return new AvailabilityByDay
            {
                EntryAvailabilityId = resource.EntryAvailability == null ? 0 : resource.EntryAvailability.EntryAvailabilityId,
                EntryId = resource.EntryId,
                CabinetId = resource.CabinetId,
                CreatedAt = resource.EntryAvailability == null ? DateTime.Now : resource.EntryAvailability.CreatedAt,
                UpdatedAt = resource.EntryAvailability == null ? new DateTime?() : resource.EntryAvailability.UpdatedAt,
                Items = FromResource(resource.EntryAvailability ?? new EntryAvailabilityResource { }).ToList()
            };
        }

        /// <summary>
        /// Mutates and returns the same EntryResource. If availabilities is null or does not hold
        /// exactly eight items, the resource, including any existing EntryAvailability, is left
        /// untouched.
        /// </summary>
        public static EntryResource SetAvailability(this EntryResource resource, AvailabilityByDay availabilities)
        {
            // Eight is the one all-day item plus seven weekdays, the shape FromResource produces.
            // The count alone does not prove each slot is present: First throws
            // InvalidOperationException when one is missing, for example with eight items holding
            // two Mondays and no Sunday.
            if (availabilities != null && availabilities.Items.Count() == 8)
            {
                var items = availabilities.Items;

                // A new resource replaces the old one, and EntryId comes from the entry itself
                // rather than from availabilities. Each weekday flag is negated, so a Monday item
                // with IsAvailable true stores MondayUnavailable false.
                resource.EntryAvailability = new EntryAvailabilityResource()
                {
                    EntryId = resource.EntryId,
                    EntryAvailabilityId = availabilities.EntryAvailabilityId,
                    CreatedAt = availabilities.CreatedAt,
                    UpdatedAt = availabilities.UpdatedAt,
                    IsAllDay = items.First(x => !x.Day.HasValue).IsAvailable,
                    AllDayStartAt = items.First(x => !x.Day.HasValue).From,
                    AllDayEndsAt = items.First(x => !x.Day.HasValue).To,
                    MondayUnavailable = !items.First(x => x.Day == DayOfWeek.Monday).IsAvailable,
                    MondayStartAt = items.First(x => x.Day == DayOfWeek.Monday).From,
                    MondayEndsAt = items.First(x => x.Day == DayOfWeek.Monday).To,
                    TuesdayUnavailable = !items.First(x => x.Day == DayOfWeek.Tuesday).IsAvailable,
                    TuesdayStartAt = items.First(x => x.Day == DayOfWeek.Tuesday).From,
                    TuesdayEndsAt = items.First(x => x.Day == DayOfWeek.Tuesday).To,
                    WednesdayStartAt = items.First(x => x.Day == DayOfWeek.Wednesday).From,
                    WednesdayEndsAt = items.First(x => x.Day == DayOfWeek.Wednesday).To,
                    WednesdayUnavailable = !items.First(x => x.Day == DayOfWeek.Wednesday).IsAvailable,
                    ThursdayUnavailable = !items.First(x => x.Day == DayOfWeek.Thursday).IsAvailable,
                    ThursdayStartAt = items.First(x => x.Day == DayOfWeek.Thursday).From,
                    ThursdayEndsAt = items.First(x => x.Day == DayOfWeek.Thursday).To,
                    FridayUnavailable = !items.First(x => x.Day == DayOfWeek.Friday).IsAvailable,
                    FridayStartAt = items.First(x => x.Day == DayOfWeek.Friday).From,
                    FridayEndsAt = items.First(x => x.Day == DayOfWeek.Friday).To,
                    SaturdayUnavailable = !items.First(x => x.Day == DayOfWeek.Saturday).IsAvailable,
                    SaturdayStartAt = items.First(x => x.Day == DayOfWeek.Saturday).From,
                    SaturdayEndsAt = items.First(x => x.Day == DayOfWeek.Saturday).To,
                    SundayUnavailable = !items.First(x => x.Day == DayOfWeek.Sunday).IsAvailable,
                    SundayStartAt = items.First(x => x.Day == DayOfWeek.Sunday).From,
                    SundayEndsAt = items.First(x => x.Day == DayOfWeek.Sunday).To,
                };
            }
            return resource;
        }



        /// <summary>
        /// Iterator with deferred execution: nothing is built until the caller enumerates, and a
        /// null resource yields no items. The order is all-day first, then Monday through Sunday,
        /// which differs from DayOfWeek numbering where Sunday is 0.
        /// </summary>
        private static IEnumerable<AvailabilityByDayItem> FromResource(EntryAvailabilityResource resource)
        {
            if (resource != null)
            {
                // A null Day marks the all-day slot, which SetAvailability finds with
                // !x.Day.HasValue.
                yield return new AvailabilityByDayItem
                {
                    IsAvailable = resource.IsAllDay,
                    Day = null,
                    From = resource.AllDayStartAt,
                    To = resource.AllDayEndsAt
                };
                yield return new AvailabilityByDayItem
                {
                    IsAvailable = !resource.MondayUnavailable,
                    Day = DayOfWeek.Monday,
                    From = resource.MondayStartAt,
                    To = resource.MondayEndsAt
                };
                yield return new AvailabilityByDayItem
                {
                    IsAvailable = !resource.TuesdayUnavailable,
                    Day = DayOfWeek.Tuesday,
                    From = resource.TuesdayStartAt,
                    To = resource.TuesdayEndsAt
                };
                yield return new AvailabilityByDayItem
                {
                    IsAvailable = !resource.WednesdayUnavailable,
                    Day = DayOfWeek.Wednesday,
                    From = resource.WednesdayStartAt,
                    To = resource.WednesdayEndsAt
                };
                yield return new AvailabilityByDayItem
                {
                    IsAvailable = !resource.ThursdayUnavailable,
                    Day = DayOfWeek.Thursday,
                    From = resource.ThursdayStartAt,
                    To = resource.ThursdayEndsAt
                };
                yield return new AvailabilityByDayItem
                {
                    IsAvailable = !resource.FridayUnavailable,
                    Day = DayOfWeek.Friday,
                    From = resource.FridayStartAt,
                    To = resource.FridayEndsAt
                };
                yield return new AvailabilityByDayItem
                {
                    IsAvailable = !resource.SaturdayUnavailable,
                    Day = DayOfWeek.Saturday,
                    From = resource.SaturdayStartAt,
                    To = resource.SaturdayEndsAt
                };
                yield return new AvailabilityByDayItem
                {
                    IsAvailable = !resource.SundayUnavailable,
                    Day = DayOfWeek.Sunday,
                    From = resource.SundayStartAt,
                    To = resource.SundayEndsAt
                };
            }
        }
    }
}
