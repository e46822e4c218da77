/*
 * Tooth zones as single-bit ushort flags, so zones combine with bitwise OR; for example, M | D
 * gives 5.
 */
namespace SchemaDentaireVectoriel.UserControls
{
    public enum CodeZoneDentGraphique : ushort
    {
        M = 1,
        LP = 2,
        D = 4,
        V = 8,
        O = 0x10,
        C = 0x20,
        EXR = 0x40,
        MV = 0x80,
        DV = 0x100,
        DL = 0x200,
        ML = 0x400
    }
}
