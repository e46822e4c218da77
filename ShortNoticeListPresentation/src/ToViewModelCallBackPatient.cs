/*
 * Converts a call-back patient between the entity, which keeps times in UTC, and the resource,
 * which keeps them in local time. The nested Area goes through its own mapper in each direction.
 * CreatedAt and UpdatedAt are copied without any conversion.
 */
using System;
using PeltaTro.OblaDor;
using ShortNoticeList.Model;

namespace ShortNoticeList
{
    public static class ToViewModelCallBackPatient
    {
        /// <summary>
        /// CallBackAt_utc and EventOriginated_utc are marked as UTC with SpecifyKind before the
        /// conversion, so a stored Kind of Unspecified is still read as UTC. In a UTC+1 zone, 09:00
        /// UTC becomes 10:00 local, and null stays null.
        /// </summary>
        public static CallBackPatientResource ToResource(this CallBackPatient entity)
        {
            var resource = new CallBackPatientResource
            {
                CabinetId = entity.CabinetId,
                CreatedAt = entity.CreatedAt,
                UpdatedAt = entity.UpdatedAt,
                ExternalId = entity.ExternalId,
                Civility = entity.Civility,
                Name = entity.Name,
                FirstName = entity.FirstName,
                PhoneNumber = entity.PhoneNumber,
                Email = entity.Email,
                CallBackAt_local = entity.CallBackAt_utc == null ? (DateTime?)null : DateTime.SpecifyKind(entity.CallBackAt_utc.Value, DateTimeKind.Utc).ToLocalTime(),
                CallBackPatientId = entity.CallBackPatientId,
                PractitionerId = entity.PractitionerId,
                EventOriginated_local = entity.EventOriginated_utc == null ? (DateTime?)null : DateTime.SpecifyKind(entity.EventOriginated_utc.Value, DateTimeKind.Utc).ToLocalTime(),
                Note = entity.Note,
                AreaId = entity.AreaId,
                Area = entity.Area?.ToResource()
            };
            return resource;
        }

        /// <summary>
        /// The reverse of ToResource. The _local values are marked as Local before ToUniversalTime,
        /// so 10:00 local in UTC+1 goes back to 09:00 UTC. A null time or a null Area stays null.
        /// </summary>
        public static CallBackPatient ToEntity(this CallBackPatientResource resource)
        {
            var entity = new CallBackPatient
            {
                CabinetId = resource.CabinetId,
                CreatedAt = resource.CreatedAt,
                UpdatedAt = resource.UpdatedAt,
                ExternalId = resource.ExternalId,
                Civility = resource.Civility,
                Name = resource.Name,
                FirstName = resource.FirstName,
                PhoneNumber = resource.PhoneNumber,
                Email = resource.Email,
                CallBackAt_utc = resource.CallBackAt_local == null ? (DateTime?)null : DateTime.SpecifyKind(resource.CallBackAt_local.Value, DateTimeKind.Local).ToUniversalTime(),
                CallBackPatientId = resource.CallBackPatientId,
                PractitionerId = resource.PractitionerId,
                EventOriginated_utc = resource.EventOriginated_local == null ? (DateTime?)null : DateTime.SpecifyKind(resource.EventOriginated_local.Value, DateTimeKind.Local).ToUniversalTime(),
                Note = resource.Note,
                AreaId = resource.AreaId,
                Area = resource.Area?.ToEntity()
            };
            return entity;
        }
    }
}
