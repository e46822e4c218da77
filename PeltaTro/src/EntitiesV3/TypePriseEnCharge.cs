/*
 * Coverage types with explicit codes 0 to 7; Aucune is the default.
 */
namespace PeltaTro.EntitiesV3
{
    public enum TypePriseEnCharge
    {
        Aucune=0,
        CSS=1,
        SortantCSS=2,
        AMC=3,
        AME=4,
        ACS=5,
        AME_BASE=6,
        AME_COMPLE=7
    }
}
