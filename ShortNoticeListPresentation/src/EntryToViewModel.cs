using PeltaTro.OblaDor;
using Cyvelix.WebApi.Client.Resources;
using ShortNoticeList.Model;
using System;

namespace ShortNoticeList
{
    public static class EntryToViewModel
    {
        /// <summary>
        /// Builds the resource from a stored entry; an ExternalId of zero means no linked patient,
        /// and then CyvelixPatient stays null.
        /// </summary>
        public static EntryResource ToResource(this Entry entity)
        {
            return new EntryResource
            {
                // Identifiant primaire de l'entrée récupéré dans la base de données locale
                EntryId = entity.EntryId,
                // Identifiant de l'hopitalier de l'entrée
                PractitionerId = entity.PractitionerPosition,
                // Identifiant  Cyvelix du patient (Si présent l'objet CyvelixPatient aura également été rempli)
                ExternalId = entity.ExternalId,
                // Civilité envoyée par le Kiosk (Vide si ExternalId non null)
                Civility = entity.Civility,
                // Nom envoyée par le Kiosk (Vide si ExternalId non null)
                Name = entity.Name,
                // Prénom envoyée par le Kiosk (Vide si ExternalId non null)
                FirstName = entity.FirstName,
                // Numéro de téléphone envoyée par le Kiosk (Vide si ExternalId non null)
                PhoneNumber = entity.PhoneNumber,
                // Email envoyé par le Kiosk (Vide si ExternalId non null)
                Email = entity.Email,
                // Date du RDV
                TargetDate_locale = entity.TargetDate_locale,
                // Durée estimée du RDV
                Duration_minute = entity.Duration_minute,
                // Criticité du RDV
                Criticity = entity.Criticity,
                // Disponibilités du patient
                EntryAvailability = entity.Availability?.ToResource(),

                Note = entity.Note,

                CreatedAt = DateTime.SpecifyKind(entity.CreatedAt, DateTimeKind.Utc).ToLocalTime(),

                UpdatedAt = entity.UpdatedAt != null ? DateTime.SpecifyKind(entity.UpdatedAt.Value, DateTimeKind.Utc).ToLocalTime() : (DateTime?)null,

                CabinetId = entity.CabinetId,


                CyvelixPatient = entity.ExternalId == 0 ? null : 
                    new PatientResource
                    {
                        ExternalId = entity.ExternalId,

                        Civility = entity.Civility,

                        Name = entity.Name,

                        FirstName = entity.FirstName,

                        PhoneNumber = entity.PhoneNumber,

                        Email = entity.Email
                    }
                    
            };
        }



        /// <summary>
        /// Permet de transformé une entry info en entry 
        /// </summary>
        /// <param name="resource"></param>
        /// <returns></returns>
        public static Entry ToEntity(this EntryResource resource)
        {
            // When CyvelixPatient is present its identity fields win over the loose ones on the
            // resource; without it ExternalId is stored as zero, which ToResource reads back as no
            // linked patient.
            return new Entry
            {
                EntryId = resource.EntryId,

                PractitionerPosition = resource.PractitionerId,
                ExternalId = resource.CyvelixPatient?.ExternalId ?? 0,
                Civility = resource.CyvelixPatient != null ? resource.CyvelixPatient.Civility : resource.Civility,
                Name = resource.CyvelixPatient != null ? resource.CyvelixPatient.Name : resource.Name,
                FirstName = resource.CyvelixPatient != null ? resource.CyvelixPatient.FirstName : resource.FirstName,
                PhoneNumber = resource.CyvelixPatient != null ? resource.CyvelixPatient.PhoneNumber : resource.PhoneNumber,
                Email = resource.CyvelixPatient != null ? resource.CyvelixPatient.Email : resource.Email,
                TargetDate_locale = resource.TargetDate_locale,
                Duration_minute = resource.Duration_minute,
                Criticity = resource.Criticity,
                //Entry Availability
                Availability = resource.EntryAvailability == null ? null : resource.EntryAvailability.ToEntity(),
                Note = resource.Note,

                CreatedAt = resource.CreatedAt.ToUniversalTime(),

                UpdatedAt = resource.UpdatedAt?.ToUniversalTime()
            };
        }

    }
}
