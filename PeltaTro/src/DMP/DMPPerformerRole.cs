namespace PeltaTro.DMP
{
    /// <summary>
    /// Only PrincipalActor carries legal responsibility, through a digital signature. The others
    /// never do.
    /// </summary>
    public enum DMPPerformerRole
    {
        /// <summary>
        /// Acteur : ancien effecteur ou exécutant (performer)
        /// </summary>
        Actor = 1,
        
        /// <summary>
        /// Acteur principal : Professionnel ayant considéré que les informations contenues dans le document méritent 
        /// d’être référencées dans le DMP. Il en a la responsabilité juridique du fait qu’il signe numériquement le 
        /// document. Il est le professionnel de santé (PS, aussi appelé exécutant principal ou auteur principal, notion 
        /// juridique) et/ou professionnel médico-social (PM, aussi appelé effecteur principal).
        /// </summary>
        PrincipalActor = 2,

        /// <summary>
        /// Assistant : Professionnel ayant contribué intellectuellement à l’élaboration du contenu du document mais ne 
        /// pouvant en engager sa responsabilité juridique du fait qu’il ne le signe pas numériquement.
        /// </summary>
        Assistant = 3
    }    
}
