using PeltaTro.OblaDor;
using ShortNoticeList.Model;

namespace ShortNoticeList
{
    public static class AreaToViewModel
    {
        /// <summary>
        /// Converts a stored slot to its service resource, shifting timestamps from UTC to local
        /// time; ToEntity reverses the shift.
        /// </summary>
        public static AreaResource ToResource(this Area entity)
        {
            AreaProcessResource process = null;
            // Process is optional on the record, so the resource keeps null rather than converting
            // a missing process.
            if (entity.Process != null)
                process = AreaProcessToViewModel.ToResource(entity.Process);
            return new AreaResource
            { //Identifiant : AreaId
                AreaId = entity.AreaId,
                //PractitionerId : Identifiant de l'hopital lors de l'envoi du resources    
                PractitionerId = entity.PractitionerPosition,
                //Heure et date du rdz : StartAt 
                StartAt = entity.StartAt.ToLocalTime(),
                //Temps du rendez vous : Duration_minutes
                Duration_minute = entity.Duration_minute,
                //Boolean reponsable de la création du rdv : AutoCreated
                AutoCreated = entity.AutoCreated,
                //Indentifiant du fauteil : FauteuilId
                FauteuilId = entity.FauteuilId,
                //Identifiant du patient dans les relations entreés : EntryId
                EntryId = entity.EntryId,

                // On rajoute me process pour récupérer les information d'un rdv.

                Process = process,

                CabinetId = entity.CabinetId,

                //date de la création de ce rdv
                CreatedAt = entity.CreatedAt.ToLocalTime(),

                // date de la dernière mise à jour
                UpdatedAt = entity.UpdatedAt?.ToLocalTime()

            };
        }
        /// <summary>
        /// Process is not copied back, so a resource round-tripped through ToResource and ToEntity
        /// loses it; CabinetId is not copied back either.
        /// </summary>
        public static Area ToEntity(this AreaResource resource)
        {
            // StartAt and CreatedAt are turned back to UTC here, so a resource built by ToResource
            // stores the same instant it was read with.
            return new Area
            {
                //Identifiant : AreaId
                AreaId = resource.AreaId,

                //PractitionerId : Identifiant de l'hopital lors de l'envoi du resources    
                PractitionerPosition = resource.PractitionerId,
                //Heure et date du rdz : StartAt 
                StartAt = resource.StartAt.ToUniversalTime(),

                //Temps du rendez vous : Duration_minutes
                Duration_minute = resource.Duration_minute,
                //Boolean reponsable de la création du rdv : AutoCreated
                AutoCreated = resource.AutoCreated,
                //Indentifiant du fauteil : FauteuilId
                FauteuilId = resource.FauteuilId,
                //Identifiant du patient dans les relations entreés : EntryId
                EntryId = resource.EntryId,

                //date de la création de ce rdv
                CreatedAt = resource.CreatedAt.ToUniversalTime(),

                // date de la dernière mise à jour
                UpdatedAt = resource.UpdatedAt?.ToUniversalTime()
            };
        }
    }
}
