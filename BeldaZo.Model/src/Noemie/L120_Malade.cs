using System;

namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un lot d'une liasse 801
    /// /!\ il n'y a pas d'entete de fichier à 801 (c'est le fichier RSP qui remplace )
    /// le fichier RSP contient plusieurs lot 801
    /// </summary>
    [SizeLineRSPAttribut(18+39)]
    public class L120_Malade : LineRSPBase
    {
        #region propriétés
        DateTime? _dateNaissance;
        /// <summary>
        /// Date de naissance du malade sous forme (ddMMyy)
        /// </summary>
        public DateTime? DateNaissance
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _dateNaissance;
            }
        }

        string _rangGemelaire;
        /// <summary>
        /// Rang de naissance du malade
        /// </summary>
        public string RangGemelaire
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _rangGemelaire;
            }
        }

        string _nom;
        /// <summary>
        /// Nom patronymique du malade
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
        /// Prénom du malade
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

        string _centreGestion;
        /// <summary>
        /// Centre de gestion du malade
        /// </summary>
        public string CentreGestion
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _centreGestion;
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
            // Nullable here, unlike the birth date in L103, so an unreadable date gives null.
            _dateNaissance = GetDate(_currentIndicateur,6);
            _currentIndicateur += 6;

            // Twin rank is kept as text, not parsed as a number.
            _rangGemelaire = GetString(_currentIndicateur,1);
            _currentIndicateur++;

            _nom = GetString(_currentIndicateur,25);
            _currentIndicateur += 25;

            _prenom = GetString(_currentIndicateur,15);
            _currentIndicateur += 15;

            // The management centre is the last field, 4 characters at offset 52.
            _centreGestion = GetString(_currentIndicateur,4);
        }
        #endregion

    }
}
