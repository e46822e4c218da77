namespace BridgeToolLib.Resources
{
    /// <summary>
    /// Both arrays run from the patient's right third molar across the midline to the left one, so
    /// index order follows the arch.
    /// </summary>
    public static class ArcadesNumeros
    {
        /// <summary>
        /// Ordre supérieur droite de dent 8 -> gauche
        /// </summary>
        public static int[] NumDentsArcadeSup = new int[] { 18, 17, 16, 15, 14, 13, 12, 11, 21, 22, 23, 24, 25, 26, 27, 28 };

        /// <summary>
        /// Ordre inférieur droite de dent 8 -> gauche
        /// </summary>
        public static int[] NumDentsArcadeInf = new int[] { 48, 47, 46, 45, 44, 43, 42, 41, 31, 32, 33, 34, 35, 36, 37, 38 };
    }
}
