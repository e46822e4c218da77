namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un lot d'une liasse 801
    /// /!\ il n'y a pas d'entete de fichier à 801 (c'est le fichier RSP qui remplace )
    /// le fichier RSP contient plusieurs lot 801
    /// </summary>
    [SizeLineRSPAttribut(8+14)]
    public class L081_TypeRetour_LieuExec : LineRSPBase
    {
        #region propriétés
        string _typeRSP; 
        /// <summary>
        /// Appel au type de réalisation
        /// Obligatoire lorsque l'AMO choisi le rbs
        /// sinon les rglt de facturation sans rsa reçoivent un rsa
        /// </summary>
        public string TypeRSP
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _typeRSP;
            }
        }

        string _identifiantLieuExec; 
        /// <summary>
        /// Code identifiant du lieu d'execution des actes
        /// Essentielement à destination des AMC 
        /// (peut s'substituer au code finess pour identifier un lieu de réalisation ex : JK
        /// </summary>
        public string IdentifiantLieuExec
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _identifiantLieuExec;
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
            // The 2-character return type comes before the 14-character place identifier, which
            // starts at offset 7.
            _typeRSP = GetString(_currentIndicateur,2);
            _currentIndicateur += 2;
            // The identifier is kept as raw text, up to 14 characters.
            _identifiantLieuExec = GetString(_currentIndicateur,14);
        }
        #endregion

    }
}
