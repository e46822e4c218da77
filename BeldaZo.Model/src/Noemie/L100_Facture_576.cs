namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un lot d'une liasse 801
    /// /!\ il n'y a pas d'entete de fichier à 801 (c'est le fichier RSP qui remplace )
    /// le fichier RSP contient plusieurs lot 801
    /// </summary>
    [SizeLineRSPAttribut(15)]
    public class L100_Facture_576 : LineRSPBase
    {
        #region propriétés
        string _numeroFacture;
        /// <summary>
        /// Numéro de la facture
        /// donnée sur 9 digit du magasin 576
        /// </summary>
        public string NumeroFacture
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _numeroFacture;
            }
        }
        #endregion

        #region Methodes

        /// <summary>
        /// Remplit les variables en mémoire
        /// </summary>
        protected override void FillStructure()
        {
            base.FillStructure();
            // Starts at offset 5, after the part read by the base class.
            int _currentIndicateur = 5;
            // Only 9 characters are read, at offset 5; the invoice number is kept as text.
            _numeroFacture = GetString(_currentIndicateur,9);
            _currentIndicateur += 9;
        }
        #endregion

    }
}
