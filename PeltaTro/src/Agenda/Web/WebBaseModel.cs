using System;

namespace PeltaTro.Agenda.Web
{
    /// <summary>
    /// Common audit fields for the web entities: who created and updated a row and when, a
    /// soft-delete flag, and the tracking state.
    /// </summary>
    public abstract class WebBaseModel : IModelEntity
    {
        /// <summary>
        /// Si implémenté, nous allons nous en servir pour restaurer le contexte de l'utilisateur, sans avoir à se fier aux DONNEES VFP9
        /// cato-mws-569
        /// </summary>
        public int CabinetId { get; set; }
        /// <summary>
        /// Soft delete: rows stay in storage and are flagged instead of being removed.
        /// </summary>
        public bool IsDeleted { get; set; }
        public DateTime? DateCreated { get; set; }
        public System.Guid? UserIdCreated { get; set; }
        public DateTime? DateUpdated { get; set; }
        public System.Guid? UserIdUpdated { get; set; }
        public ModelEntityState EntityState { get; set; }
    }
}
