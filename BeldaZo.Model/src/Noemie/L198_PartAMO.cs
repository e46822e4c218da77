namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un lot d'une liasse 801
    /// /!\ il n'y a pas d'entete de fichier à 801 (c'est le fichier RSP qui remplace )
    /// le fichier RSP contient plusieurs lot 801
    /// </summary>
    [SizeLineRSPAttribut(3+16+5)]
    public class L198_PartAMO : LineRSPBase
    {
        #region propriétés
        decimal _montantDemandeAMO;
        /// <summary>
        /// Montant de la part Sécu
        /// </summary>
        public decimal MontantDemandeAMO
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _montantDemandeAMO;
            }
        }

        string _etatPaiementAMO;
        /// <summary>
        /// Etat du paiement pour la part Sécu
        /// B = NPAI => Bénéficiaire Inconnu à l'adresse indiquée
        /// F = NPAI + adresse Froide
        /// B - F si Défunt les deux
        /// </summary>
        public string EtatPaiementAMO
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _etatPaiementAMO;
            }
        }

        decimal? _montantPayeAMO;
        /// <summary>
        /// montant payé pour la part sécu
        /// </summary>
        public decimal? MontantPayeAMO
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _montantPayeAMO;
            }
        }

        public decimal? MontantPayeAMOSigne
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                // Only "P" keeps the amount positive; any other sign, blank included, negates it,
                // and a missing amount stays null. For example, 12.50 with sign "N" gives -12.50.
                return (_signeMontantAMO == "P" ? (decimal?)_montantPayeAMO : _montantPayeAMO.HasValue ? -_montantPayeAMO : null);
            }
        }

        string _signeMontantAMO;
        /// <summary>
        /// Signe 
        /// </summary>
        public string SigneMontantAMO
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _signeMontantAMO;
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
            // Value throws when the requested amount is missing, while the paid amount below may
            // be null.
            _montantDemandeAMO = GetDecimal(_currentIndicateur,8,2).Value;
            _currentIndicateur += 8;
            _etatPaiementAMO = GetString(_currentIndicateur,1);
            _currentIndicateur++;
            // Amounts are 8 characters with 2 implied decimals.
            _montantPayeAMO = GetDecimal(_currentIndicateur,8,2);
            _currentIndicateur += 8;
            _signeMontantAMO = GetString(_currentIndicateur,1);
            _currentIndicateur++;
        }
        #endregion

    }
}
