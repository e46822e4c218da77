using System;

namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un lot d'une liasse 801
    /// /!\ il n'y a pas d'entete de fichier à 801 (c'est le fichier RSP qui remplace )
    /// le fichier RSP contient plusieurs lot 801
    /// </summary>
    [SizeLineRSPAttribut(12+74)]
    public class L071_DateCompta_RefVirement : LineRSPBase
    {
        #region propriétés

        DateTime _dateComptaVirement;
        /// <summary>
        /// Date comptable de virement correspondant au "entête de colonne 704" de la liasse
        /// / référence de virement correspondant au "entête de colonne 902" de la liasse
        /// </summary>
        public DateTime DateComptaVirement
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _dateComptaVirement;
            }
        }

        string _libelleVirement;
        /// <summary>
        /// LibelléRéférence de virement correspondant au "entête de colonne 903" de la liasse
        /// / référence de virement correspondant au "entête de colonne 902" de la liasse
        /// </summary>
        public string LibelleVirement
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _libelleVirement;
            }
        }

        string _ligne1;
        public string Ligne1
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _ligne1;
            }
        }

        string _ligne2;
        public string Ligne2
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _ligne2;
            }
        }

        string _organismePayeur;
        public string OrganismePayeur
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _organismePayeur;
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
            // Value throws when the date cannot be read, so this record needs a valid date.
            _dateComptaVirement = GetDate(_currentIndicateur,6).Value;
            _currentIndicateur += 6;
            // The two 32-character lines and the 64-character label cover the same characters,
            // offsets 11 to 75; the label is simply both lines together.
            _ligne1 = GetString(_currentIndicateur, 32);
            _ligne2 = GetString(_currentIndicateur+32, 32);

            // The index advances once, over the whole 64 characters, after the overlapping reads;
            // reading the lines must not move it.
            _libelleVirement = GetString(_currentIndicateur,64);
            _currentIndicateur += 64;

            // Paying body follows the label at offset 75, for 10 characters.
            _organismePayeur = GetString(_currentIndicateur, 10);
            _currentIndicateur += 10;
        }
        #endregion

    }
}
