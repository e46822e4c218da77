namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un lot d'une liasse 801
    /// /!\ il n'y a pas d'entete de fichier à 801 (c'est le fichier RSP qui remplace )
    /// le fichier RSP contient plusieurs lot 801
    /// </summary>
    [SizeLineRSPAttribut(3 + 1 + 4)]
    public class L150_Assurance : LineRSPBase
    {
        #region propriétés
        string _natureAssurance;
        /// <summary>
        /// Nature d'assurance
        /// Uniquement pour les Pharmacies qui ont des particularité sur facture SNCF
        /// </summary>
        public string NatureAssurance
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _natureAssurance;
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
            // Only 2 characters are read even though the size in the attribute is 8.
            _natureAssurance = GetString(_currentIndicateur,2);
        }
        #endregion

    }
}
