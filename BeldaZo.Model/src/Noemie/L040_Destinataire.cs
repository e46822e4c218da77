namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un lot d'une liasse 801
    /// /!\ il n'y a pas d'entete de fichier à 801 (c'est le fichier RSP qui remplace )
    /// le fichier RSP contient plusieurs lot 801
    /// </summary>
    [SizeLineRSPAttribut(21)]
    public class L040_Destinataire : LineRSPBase
	{
        #region propriétés
        string _numeroDestinataireReglement;
        /// <summary>
        /// Numéro du Destinataire des règlements 
        /// </summary>
        public string NumeroDestinataireReglement
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _numeroDestinataireReglement;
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
            // Same layout as the agent line: a 15-character number read from offset 5.
            int _currentIndicateur = 5;
            // The value stays text and is not parsed as a number.
            _numeroDestinataireReglement = GetString(_currentIndicateur,15);
            _currentIndicateur += 15;
        }
        #endregion

    }
}
