namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un lot d'une liasse 801
    /// /!\ il n'y a pas d'entete de fichier à 801 (c'est le fichier RSP qui remplace )
    /// le fichier RSP contient plusieurs lot 801
    /// </summary>
    [SizeLineRSPAttribut(49)]
    public class L199_PartAMC : LineRSPBase
    {
        #region propriétés
        decimal _montantDemandeAMC;
        /// <summary>
        /// Montant de la part de la part AMC
        /// </summary>
        public decimal MontantDemandeAMC
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _montantDemandeAMC;
            }
        }

        string _etatPaiementAMC;
        /// <summary>
        /// Etat du paiement
        /// </summary>
        public string EtatPaiementAMC
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _etatPaiementAMC;
            }
        }

        decimal? _montantPayeAMC;
        /// <summary>
        /// montant payé pour la part AMC
        /// </summary>
        public decimal? MontantPayeAMC
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _montantPayeAMC;
            }
        }

        public decimal? MontantPayeAMCSigne
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                // Same rule as the public-insurer amount: only "P" keeps the value positive, any
                // other sign negates it, and null stays null.
                return (_signeMontantAMC == "P" ? (decimal?)_montantPayeAMC : _montantPayeAMC.HasValue ? -_montantPayeAMC : null);
            }
        }

        string _signeMontantAMC;
        /// <summary>
        /// Signe
        /// </summary>
        public string SigneMontantAMC
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _signeMontantAMC;
            }
        }

        string _numeroAMC;
        /// <summary>
        /// Numéro de l'AMC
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

        string _numeroAdherent;
        /// <summary>
        /// Numéro de l'adherent
        /// </summary>
        public string NumeroAdherent
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _numeroAdherent;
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
            int _currentIndicateur = 5;
            // Same amount layout as the public-insurer line; Value throws when the requested
            // amount is missing.
            _montantDemandeAMC = GetDecimal(_currentIndicateur, 8, 2).Value;
            _currentIndicateur += 8;
            _etatPaiementAMC = GetString(_currentIndicateur, 1);
            _currentIndicateur++;
            // The paid amount is nullable, so when it is missing MontantPayeAMCSigne is null too.
            _montantPayeAMC = GetDecimal(_currentIndicateur, 8, 2);
            _currentIndicateur += 8;
            _signeMontantAMC = GetString(_currentIndicateur, 1);
            _currentIndicateur++;
            // Insurer number, 10 characters, and member number, 15 characters, follow the sign and
            // end at offset 48.
            _numeroAMC = GetString(_currentIndicateur, 10);
            _currentIndicateur += 10;
            _numeroAdherent = GetString(_currentIndicateur, 15);
            _currentIndicateur += 15;
        }
        #endregion

    }
}
