namespace AssistantBiblioCCAMLib.ViewModel
{
    /// <summary>
    /// Indefini is -1, so a default value of 0 is not a defined member.
    /// </summary>
    public enum SchemaType
    {
        Indefini = -1,

        Initial = 1,

        Actuel = 2,

        Plan2Traitement = 3,

        Devis = 4,

        /// <summary>Simulation d'un devis: mêmes schémas de départ qu'un devis.</summary>
        Simulation = 5
    }
}
