namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un lot d'une liasse 801
    /// /!\ il n'y a pas d'entete de fichier à 801 (c'est le fichier RSP qui remplace )
    /// le fichier RSP contient plusieurs lot 801
    /// </summary>
    [SizeLineRSPAttribut(14)]
    public class L010_AMC : LineRSPBase
    {
        #region propriétés
        string _numeroAMC;
        /// <summary>
        /// Numério AMC
        /// </summary>
        public string NumeroAMC
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _numeroAMC;
            }
        }

        string _cleNumeroAMC;
        /// <summary>
        /// clé du numéro AMC
        /// </summary>
        public string CleNumeroAMC
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _cleNumeroAMC;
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
            // Data fields start at offset 5 in each detail line; earlier characters are left to
            // the base class.
            int _currentIndicateur = 5;
            // The 7-character AMC number is followed directly by its 1-character key, at offset
            // 12.
            _numeroAMC = GetString(_currentIndicateur,7);
            _currentIndicateur += 7;
            _cleNumeroAMC = GetString(_currentIndicateur,1);
        }
        #endregion

    }
}
