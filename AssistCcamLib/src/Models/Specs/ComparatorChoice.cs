namespace AssistCcamLib.Models.Specs
{
    /// <summary>
    /// Choix retenu à l'issue d'une comparaison (AMO, AMC, adresse) de JCompoV3COM.ComparatorResult.
    /// Aucune valeur n'y est nommée par le code : l'hôte COM le lit et l'écrit comme un entier.
    /// </summary>
    public enum ComparatorChoice
    {
    }
}
