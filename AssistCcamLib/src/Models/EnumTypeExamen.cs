namespace AssistCcamLib.Models
{
    /// <summary>
    /// Type d'examen radio choisi dans l'assistant. Aucun est la valeur par défaut (rien de choisi) ;
    /// les noms sont ceux que les boutons passent à ExamenSelectedCommand.
    /// </summary>
    public enum EnumTypeExamen
    {
        Aucun,
        Diagnostic,
        Complementaire,
        Endodontique,
        Panoramique,
        ConeBeam,
        Status
    }
}
