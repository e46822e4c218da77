/*
 * Criterion kinds numbered 0 to 7, with GenericMultiSelection as the zero default.
 */
namespace AssistantBiblioCCAMLib.Models
{
    public enum CritereType
    {
        GenericMultiSelection = 0,
        GenericSpin = 1,
        GenericRadio = 2,
        Dents_Numeros = 3,
        Dents_Nombre = 4,
        Secteurs = 5,
        Dents_Selection = 6,
        NonIdendifie = 7,
    }
}
