namespace Cyvelix.WebApi.Client.Resources
{
    using System;

    /// <summary>
    /// Définie le modèle des ressources de base
    /// </summary>
    public interface IBaseResource
    {
        /// <summary>
        /// Date de création ressource
        /// </summary>
        DateTime CreatedAt { get; set; }

        /// <summary>
        /// Date de mise à jour de la ressource
        /// </summary>
        DateTime? UpdatedAt { get; set; }

        /// <summary>
        /// Date de dernier changement. Càd la plus grande des date de MAJ entre Updated_at et created_at
        /// </summary>
        DateTime LastChangeAt { get; }
    }
}
