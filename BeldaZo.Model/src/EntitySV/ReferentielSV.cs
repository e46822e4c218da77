namespace PeltaTro.EntitySV
{
    #region Interfaces

    /// <summary>
    /// Interface pour représenter les codes-libelle
    /// </summary>
    public interface ICodeLibelle
    {
        /// <summary>
        /// Code
        /// </summary>
        string Code { get; set; }

        /// <summary>
        /// Libellé
        /// </summary>
        string Libelle { get; set; }
    }

    #endregion

    // *********************************************************************************
    // Classes pour les codes-libellé la
    // *********************************************************************************
    #region Classes

    /// <summary>
    /// Classe pour représenter les codes-libelle
    /// </summary>
    public class CodeLibelleBase : ICodeLibelle
    {
        #region Properties

        /// <summary>
        /// Code
        /// </summary>
        public string Code
        {
            get;
            set;
        }

        /// <summary>
        /// Libellé
        /// </summary>
        public string Libelle
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Surcharge de ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A null or empty code gives an empty string whatever the label, so an unset entry
            // shows blank.
            if (string.IsNullOrEmpty(Code))
            {
                return string.Empty;
            }

            // Example: code "01" and label "Dent" give "01 - Dent".
            return $"{Code} - {Libelle}";
        }
    }
    #endregion


}
