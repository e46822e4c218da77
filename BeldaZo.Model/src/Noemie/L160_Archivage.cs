namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un lot d'une liasse 801
    /// /!\ il n'y a pas d'entete de fichier à 801 (c'est le fichier RSP qui remplace )
    /// le fichier RSP contient plusieurs lot 801
    /// </summary>
    [SizeLineRSPAttribut(18+5)]
    public class L160_Archivage : LineRSPBase
    {
        #region propriétés
        string _lienArchivage;
        /// <summary>
        /// lien archivage de la facture
        /// </summary>
        public string LienArchivage
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _lienArchivage;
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
            // The 17-character link fills the line up to its size, 5 + 17 = 22.
            _lienArchivage = GetString(_currentIndicateur,17);
        }
        #endregion

    }
}
