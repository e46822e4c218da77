using System;

namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un lot d'une liasse 801
    /// /!\ il n'y a pas d'entete de fichier à 801 (c'est le fichier RSP qui remplace )
    /// le fichier RSP contient plusieurs lot 801
    /// </summary>
    [SizeLineRSPAttribut(152)]
    public class L103_Assure_Beneficiaire : LineRSPBase
    {
        #region propriétés
        string _assureNIR;
        /// <summary>
        /// Numéro de sécurité sociale de l'assuré
        /// </summary>
        public string AssureNIR
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _assureNIR;
            }
        }

        string _assureCleNIR;
        /// <summary>
        /// Clé de contrôle de l'assuré
        /// </summary>
        public string AssureCleNIR
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _assureCleNIR;
            }
        }

        string _assureNom;
        /// <summary>
        /// Nom patronymique de l'assuré
        /// </summary>
        public string AssureNom
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _assureNom;
            }
        }

        string _assureNomUsage;
        /// <summary>
        /// Nom d'usage de l'assuré
        /// </summary>
        public string AssureNomUsage
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _assureNomUsage;
            }
        }

        string _assurePrenom;
        /// <summary>
        /// Prénom de l'assuré
        /// </summary>
        public string AssurePrenom
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _assurePrenom;
            }
        }

        string _beneficiaireNIR;
        /// <summary>
        /// Numéro de sécurité sociale du bénéficiaire
        /// </summary>
        public string BeneficiaireNIR
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _beneficiaireNIR;
            }
        }

        string _beneficiaireCleNir;
        /// <summary>
        /// Clé de contrôle du bénéficiaire
        /// </summary>
        public string BeneficiaireCleNir
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _beneficiaireCleNir;
            }
        }

        string _dateNaissanceString;
        /// <summary>
        /// Date de naissance du bénéficiaire sous forme ddMMyy
        /// Cette propriete est gardé uniquement pour une question de facilité
        /// la propriété DateNaissance est la bonne
        /// </summary>
        public string DateNaissanceString
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _dateNaissanceString;
            }
        }

        DateTime _dateNaissance;
        /// <summary>
        /// Date de naissance du bénéficiaire
        /// </summary>
        public DateTime DateNaissance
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

        int _rangNaissance;
        /// <summary>
        /// Rang de naissance du bénéficiaire
        /// </summary>
        public int RangNaissance
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _rangNaissance;
            }
        }

        string _beneficiaireNom;
        /// <summary>
        /// Nom de naissance du bénéficiaire
        /// </summary>
        public string BeneficiaireNom
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _beneficiaireNom;
            }
        }

        string _beneficiairePrenom;
        /// <summary>
        /// Prénom du bénéficiaire
        /// </summary>
        public string BeneficiairePrenom
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _beneficiairePrenom;
            }
        }

        string _codeCentrerGestion;
        /// <summary>
        /// Code centre de gestion
        /// </summary>
        public string CodeCentrerGestion
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _codeCentrerGestion;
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
            // Layout from offset 5 ends at offset 152, matching the line size; each field moves
            // the index by its own width.
            int _currentIndicateur = 5;
            _assureNIR = GetString(_currentIndicateur,13);
            _currentIndicateur += 13;

            _assureCleNIR = GetString(_currentIndicateur,2);
            _currentIndicateur += 2;

            _assureNom = GetString(_currentIndicateur,25);
            _currentIndicateur += 25;

            _assureNomUsage = GetString(_currentIndicateur,25);
            _currentIndicateur += 25;

            _assurePrenom = GetString(_currentIndicateur,15);
            _currentIndicateur += 15;

            _beneficiaireNIR = GetString(_currentIndicateur,13);
            _currentIndicateur += 13;

            _beneficiaireCleNir = GetString(_currentIndicateur,2);
            _currentIndicateur += 2;

            // The same 6 characters are kept both as raw text and as a date, so a birth date that
            // is not a real calendar date can still be seen as text.
            _dateNaissanceString = GetString(_currentIndicateur,6);
            // Value throws when the date cannot be read, so a bad birth date makes the whole
            // record fail to decode.
            _dateNaissance = GetDate(_currentIndicateur,6).Value;
            _currentIndicateur += 6;

            // Birth rank is a single digit parsed as an integer.
            _rangNaissance = GetInteger(_currentIndicateur,1);
            _currentIndicateur++;

            _beneficiaireNom = GetString(_currentIndicateur,25);
            _currentIndicateur += 25;

            _beneficiairePrenom = GetString(_currentIndicateur,15);
            _currentIndicateur += 15;

            _codeCentrerGestion = GetString(_currentIndicateur,4);
            _currentIndicateur += 4;
        }
        #endregion

    }
}
