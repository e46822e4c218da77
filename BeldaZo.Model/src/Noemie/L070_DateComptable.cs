using System;

namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un lot d'une liasse 801
    /// /!\ il n'y a pas d'entete de fichier à 801 (c'est le fichier RSP qui remplace )
    /// le fichier RSP contient plusieurs lot 801
    /// </summary>
    [SizeLineRSPAttribut(12)]
    public class L070_DateComptable : LineRSPBase
    {
        #region propriétés
        DateTime? _dateJourneeComptable;
        /// <summary>
        /// Date comptable correspondant au "entête de colonne 703" de la liasse
        /// elle correspond au (600 ? ) 
        /// </summary>
        public DateTime? DateJourneeComptable
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _dateJourneeComptable;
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
            // Kept nullable: unlike the file-header date, an unreadable accounting date gives null
            // instead of throwing.
            _dateJourneeComptable = GetDate(_currentIndicateur,6);
            _currentIndicateur += 6;
        }
        #endregion

    }
}
