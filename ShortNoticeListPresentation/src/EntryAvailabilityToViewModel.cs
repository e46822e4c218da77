/*
 * Converts a patient's weekly availability between its stored form and its resource form, in both
 * directions. Each method copies every field one to one with the same name: the identifiers, the
 * all-day switch and its start and end, and an unavailable flag plus a start and end time for each
 * day from Monday to Sunday. The timestamps are copied as they stand, with no conversion between
 * local time and UTC. EntryToViewModel calls both methods on an entry's Availability and only when
 * it is not null.
 */
using PeltaTro.OblaDor;
using ShortNoticeList.Model;

namespace ShortNoticeList
{
    /// <summary>
    /// Extension methods on the two availability types; they have no state, so calls can come in
    /// any order or from any thread.
    /// </summary>
    public static class EntryAvailabilityToViewModel
    {
        /// <summary>
        /// Builds the resource with an object initializer that reads the entity's fields; a null
        /// entity throws NullReferenceException on the first field read, so callers check for null
        /// first, as EntryToViewModel does with ?.
        /// </summary>
        public static EntryAvailabilityResource ToResource(this EntryAvailability entity)
        {
            // Any field added to either type must be added here and in ToEntity, or a round trip
            // through both methods drops it.
            return new EntryAvailabilityResource()
            {
                CabinetId = entity.CabinetId,
                CreatedAt = entity.CreatedAt,
                UpdatedAt = entity.UpdatedAt,
                EntryAvailabilityId = entity.EntryAvailabilityId,
                EntryId = entity.EntryId,
                IsAllDay = entity.IsAllDay,
                AllDayStartAt = entity.AllDayStartAt,
                AllDayEndsAt = entity.AllDayEndsAt,
                MondayUnavailable = entity.MondayUnavailable,
                MondayStartAt = entity.MondayStartAt,
                MondayEndsAt = entity.MondayEndsAt,
                TuesdayUnavailable = entity.TuesdayUnavailable,
                TuesdayStartAt = entity.TuesdayStartAt,
                TuesdayEndsAt = entity.TuesdayEndsAt,
                WednesdayUnavailable = entity.WednesdayUnavailable,
                WednesdayStartAt = entity.WednesdayStartAt,
                WednesdayEndsAt = entity.WednesdayEndsAt,
                ThursdayUnavailable = entity.ThursdayUnavailable,
                ThursdayStartAt = entity.ThursdayStartAt,
                ThursdayEndsAt = entity.ThursdayEndsAt,
                FridayUnavailable = entity.FridayUnavailable,
                FridayStartAt = entity.FridayStartAt,
                FridayEndsAt = entity.FridayEndsAt,
                SaturdayUnavailable = entity.SaturdayUnavailable,
                SaturdayStartAt = entity.SaturdayStartAt,
                SaturdayEndsAt = entity.SaturdayEndsAt,
                SundayUnavailable = entity.SundayUnavailable,
                SundayStartAt = entity.SundayStartAt,
                SundayEndsAt = entity.SundayEndsAt
            };
        }
        /// <summary>
        /// Mirror of ToResource: takes each field from the resource, so ToEntity(ToResource(x))
        /// gives back the same values as x.
        /// </summary>
        public static EntryAvailability ToEntity(this EntryAvailabilityResource resource)
        {
            // CreatedAt and UpdatedAt keep their DateTimeKind unchanged, since nothing here calls
            // ToUniversalTime.
            return new EntryAvailability()
            {
                CabinetId = resource.CabinetId,
                CreatedAt = resource.CreatedAt,
                UpdatedAt = resource.UpdatedAt,
                EntryAvailabilityId = resource.EntryAvailabilityId,
                EntryId = resource.EntryId,
                IsAllDay = resource.IsAllDay,
                AllDayStartAt = resource.AllDayStartAt,
                AllDayEndsAt = resource.AllDayEndsAt,
                MondayUnavailable = resource.MondayUnavailable,
                MondayStartAt = resource.MondayStartAt,
                MondayEndsAt = resource.MondayEndsAt,
                TuesdayUnavailable = resource.TuesdayUnavailable,
                TuesdayStartAt = resource.TuesdayStartAt,
                TuesdayEndsAt = resource.TuesdayEndsAt,
                WednesdayUnavailable = resource.WednesdayUnavailable,
                WednesdayStartAt = resource.WednesdayStartAt,
                WednesdayEndsAt = resource.WednesdayEndsAt,
                ThursdayUnavailable = resource.ThursdayUnavailable,
                ThursdayStartAt = resource.ThursdayStartAt,
                ThursdayEndsAt = resource.ThursdayEndsAt,
                FridayUnavailable = resource.FridayUnavailable,
                FridayStartAt = resource.FridayStartAt,
                FridayEndsAt = resource.FridayEndsAt,
                SaturdayUnavailable = resource.SaturdayUnavailable,
                SaturdayStartAt = resource.SaturdayStartAt,
                SaturdayEndsAt = resource.SaturdayEndsAt,
                SundayUnavailable = resource.SundayUnavailable,
                SundayStartAt = resource.SundayStartAt,
                SundayEndsAt = resource.SundayEndsAt
            };
        }
    }
}
