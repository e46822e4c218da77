namespace CalbeVo.Extensions
{
    /// <summary>
    /// Conversion to and from a string for types that are not value types; the two methods are
    /// intended to be inverses.
    /// </summary>
    public interface IParseInvertForNoneValueTypeConvertHelper
    {
        /// <summary>
        /// Mettre a jour les proprietes de l'instance en fonction d'une presentation (string)
        /// </summary>
        bool SetFromstring(string sRepresentation);

        /// <summary>
        /// A partir de l'etat de l'instance en cours, retourner une representation string
        /// </summary>
        string ConvertToString();
    }
}
