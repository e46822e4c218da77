/*
 * Materials list; default(Materiau) is 0, meaning AlliageNonPrecieux, so the unset value Indefini
 * (-1) must be assigned explicitly.
 */
namespace LordaLin.ViewModel
{
    /// <summary>
    /// Matériaux dans les ordonnances
    /// </summary>
    public enum Materiau
    {
        Indefini = -1,
        AlliageNonPrecieux = 0,
        Metal,
        MonoZircone,
        Ceramometallique,
        MetalMetalCeram,
        MetalCeramCeram,
        MonoHorsZircone,
        Ceramoceramique,
        AlliagePrecieux
    }
}
