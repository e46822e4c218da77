namespace SchemaDentaireVectoriel.UserControls
{
    /// <summary>
    /// Helpers of the graphic codes, imported by Dent with "using static".
    /// </summary>
    public static class CodeGraphiqueHelper
    {
    }

    /// <summary>
    /// Crown faces of an act's FlagsFaceIndicateurs, on the bits of CodeZoneDentGraphique that
    /// Dent toggles.
    /// </summary>
    public enum IndicateurCouronne : ushort
    {
        Mesial = CodeZoneDentGraphique.M,
        Lingual = CodeZoneDentGraphique.LP,
        Distal = CodeZoneDentGraphique.D,
        Vestibulaire = CodeZoneDentGraphique.V,
        Occlusal = CodeZoneDentGraphique.O,
        Collet = CodeZoneDentGraphique.C
    }

    /// <summary>
    /// Root faces of an act's FlagsFaceIndicateurs, in the same bit field as the crown faces.
    /// </summary>
    public enum IndicateurRacine : ushort
    {
        MV = CodeZoneDentGraphique.MV,
        DV = CodeZoneDentGraphique.DV,
        DLDP = CodeZoneDentGraphique.DL,
        MLMP = CodeZoneDentGraphique.ML
    }
}
