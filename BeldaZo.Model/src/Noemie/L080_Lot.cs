using System;

namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un lot d'une liasse 801
    /// /!\ il n'y a pas d'entete de fichier à 801 (c'est le fichier RSP qui remplace )
    /// le fichier RSP contient plusieurs lot 801
    /// </summary>
    [SizeLineRSPAttribut(15)]
    public class L080_Lot : LineRSPBase
    {
        #region propriétés
        DateTime? _dateCreationLot;
        /// <summary>
        /// Date de création du lot
        /// Destiné à identifier individuellement les lots et garantir leur unicité
        /// correspond au "entête de colonne 701" de la liasse
        /// </summary>
        public DateTime? DateCreationLot
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _dateCreationLot;
            }
        }

        string _numeroLot;
        /// <summary>
        /// Numéro du lot destiné à identifier individuellement les lots
        /// correspond au "entête de colonne 702" de la liasse
        /// </summary>
        public string NumeroLot
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _numeroLot;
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
            // Nullable date, so an unreadable batch date gives null, not an exception.
            _dateCreationLot = GetDate(_currentIndicateur,6);
            _currentIndicateur += 6;
            // Batch number is 3 characters at offset 11, kept as text.
            _numeroLot = GetString(_currentIndicateur, 3);
            _currentIndicateur += 3;
        }
        #endregion

    }
}
