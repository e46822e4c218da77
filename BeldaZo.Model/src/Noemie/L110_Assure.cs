namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un lot d'une liasse 801
    /// /!\ il n'y a pas d'entete de fichier à 801 (c'est le fichier RSP qui remplace )
    /// le fichier RSP contient plusieurs lot 801
    /// </summary>
    [SizeLineRSPAttribut(18+70)]
    public class L110_Assure : LineRSPBase
    {
        #region propriétés
        string _numeroSecu;
        /// <summary>
        /// Numéro de sécurité sociale de l'assuré
        /// </summary>
        public string NumeroSecu
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _numeroSecu;
            }
        }

        string _cleNumeroSecu;
        /// <summary>
        /// Clé du numero de sécu
        /// </summary>
        public string CleNumeroSecu
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _cleNumeroSecu;
            }
        }

        string _natureNom;
        /// <summary>
        /// Nature du nom
        /// </summary>
        public string NatureNom
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _natureNom;
            }
        }

        string _nom;
        /// <summary>
        /// Nom patronymique de l'assuré
        /// </summary>
        public string Nom
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _nom;
            }
        }

        string _prenom;
        /// <summary>
        /// Prénom de l'assuré
        /// </summary>
        public string Prenom
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _prenom;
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
            _numeroSecu = GetString(_currentIndicateur,13);
            _currentIndicateur += 13;

            _cleNumeroSecu = GetString(_currentIndicateur,2);
            _currentIndicateur += 2;

            _natureNom = GetString(_currentIndicateur,1);
            _currentIndicateur++;

            _nom = GetString(_currentIndicateur,25);
            _currentIndicateur += 25;
            // One character and then 25 more, at offsets 46 to 71, are skipped without being read;
            // the first name starts at offset 72.
            _currentIndicateur++;
            _currentIndicateur += 25;

            // The first name is 15 characters and ends at offset 87.
            _prenom = GetString(_currentIndicateur,15);
            _currentIndicateur += 15;
        }
        #endregion

    }
}
