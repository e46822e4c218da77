using System;

namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un fichier RSP
    /// /!\ il n'y a qu'un seul fichier RSP par import
    /// le fichier RSP contient plusieurs L801...
    /// </summary>
    [SizeLineRSPAttribut(128)]
    public class L000_EnteteFichier : FichierRSPBase
    {
        #region propriétés
        string _identificationFichier; 
        /// <summary>
        /// Code correspondantà à l'identification du fichier
        /// (V 2.0 => "RSP200")
        /// </summary>
        public string IdentificationFichier
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _identificationFichier;
            }
        }

        DateTime _dateCreationFichier; 
        /// <summary>
        /// Date de création du fichier rsp
        /// </summary>
        public DateTime DateCreationFichier
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _dateCreationFichier;
            }
        }

        string _normeFichier; 
        /// <summary>
        /// Code correspondant à la norme utilisent pour le fichier
        /// (exemple Z=Zcode1...) 
        /// </summary>
        public string NormeFichier
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _normeFichier;
            }
        }

        string _version;
        /// <summary>
        /// Code de la version utilisé
        /// (ex de valeur 01 = version 01)
        /// </summary>
        public string Version
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _version;
            }
        }

        string _compactage;
        /// <summary>
        /// Code corrrspondant si le fichier est compacté
        /// blanc / N = non compacté
        /// Autre = géré en amont (ZIP / RAR ...)
        /// </summary>
        public string Compactage
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _compactage;
            }
        }

        string _cryptage;
        /// <summary>
        /// Code indiquant si le fichier est crypté
        /// blanc / N = non crypté
        /// Autre = pas cas de gestion du processus par les AMO / AMC
        /// en attente de prise en charge par Noémie
        /// </summary>
        public string Cryptage
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _cryptage;
            }
        }

        string _uniteMonetaire;
        /// <summary>
        /// Code correspondant à l'unité monétaire
        /// blanc / E = euro
        /// Toutes les valeurs monetaires doivent être donnée en euro
        /// </summary>
        public string UniteMonetaire
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _uniteMonetaire;
            }
        }

        string _typeFlux;
        /// <summary>
        /// Code correspondant au type de flux
        /// blanc = Taux maladie
        /// ou
        ///     T = triggered
        ///     R = reliquat
        ///     H = cycle horaire
        /// </summary>
        public string TypeFlux
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _typeFlux;
            }
        }

        int _longueurEnregistrement;
        /// <summary>
        /// Number — longueur de l'enregistrement d'un enregistrement quelconque (879)
        /// </summary>
        public int LongueurEnregistrement
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _longueurEnregistrement;
            }
        }

        string _motDePasse;
        /// <summary>
        /// Obligatoire si cryptage actif alors à zéro itou si compactage actif
        /// </summary>
        public string MotDePasse
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _motDePasse;
            }
        }

        string _zoneMessage;
        /// <summary>
        /// zone reserver au échange en aplha numérique libre 
        /// </summary>
        public string ZoneMessage
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _zoneMessage;
            }
        }
        #endregion

        #region Methodes

        /// <summary>
        /// Remplit les variables en mémoire
        /// </summary>
        protected override void FillStructure()
        {
            // Offsets below continue from the shared header block filled by the base call.
            base.FillStructure();
            // Starts at 49: for example, identification (6) ends at 55, the date (6) at 61, the
            // norm (4) at 65 and the version (2) at 67.
            int _currentIndicateur = 49;
            _identificationFichier = GetString(_currentIndicateur,6);
            _currentIndicateur += 6;
            // Calling Value on the parsed date throws when it comes back null, so a file header
            // without a readable creation date fails on the first property access.
            _dateCreationFichier = GetDate(_currentIndicateur,6).Value;
            _currentIndicateur += 6;
            _normeFichier = GetString(_currentIndicateur,4);
            _currentIndicateur += 4;
            _version = GetString(_currentIndicateur,2);
            _currentIndicateur += 2;
            _compactage = GetString(_currentIndicateur,1);
            _currentIndicateur++;
            _cryptage = GetString(_currentIndicateur, 1);
            _currentIndicateur++;
            _uniteMonetaire = GetString(_currentIndicateur,1);
            _currentIndicateur++;
            _typeFlux = GetString(_currentIndicateur, 1);
            _currentIndicateur++;
            // Eleven characters after the flow type are skipped without being read; keep this
            // skip, or the record length and every later field shift.
            _currentIndicateur += 11;
            // Record length is read as a 3-digit integer, at offset 82 under this layout.
            _longueurEnregistrement = GetInteger(_currentIndicateur, 3);
            _currentIndicateur += 3;
            _motDePasse = GetString(_currentIndicateur, 6);
            _currentIndicateur += 6;
            // The message zone runs from offset 91 to 128, matching the size given in the line
            // attribute.
            _zoneMessage = GetString(_currentIndicateur, 37);
            _currentIndicateur += 37;
        }
        #endregion

    }
}
