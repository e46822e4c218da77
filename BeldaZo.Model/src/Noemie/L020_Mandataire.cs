namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un lot d'une liasse 801
    /// /!\ il n'y a pas d'entete de fichier à 801 (c'est le fichier RSP qui remplace )
    /// le fichier RSP contient plusieurs lot 801
    /// </summary>
    [SizeLineRSPAttribut(21)]
    public class L020_Mandataire : LineRSPBase
	{
        #region propriétés
        string _numeroMandataire;
        /// <summary>
        /// Numéro du mandataire des règlements 
        /// </summary>
        public string NumeroMandataire
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _numeroMandataire;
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
            // The number is kept as text, so any leading zeros in the 15 characters are preserved.
            _numeroMandataire = GetString(_currentIndicateur,15);
            _currentIndicateur += 15;
        }
        #endregion

    }
}
