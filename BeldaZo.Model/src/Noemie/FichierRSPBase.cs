using System;


namespace PeltaTro.Noemie
{
    /// <summary>
    /// Classe représentant l'entête d'un fichier RSP
    /// /!\ il n'y a qu'un seul fichier RSP par import
    /// le fichier RSP contient plusieurs L801...
    /// </summary>
    public class FichierRSPBase : LineRSPBase
    {
       
        #region propriété

        string _typeEmetteur;
        /// <summary>
        /// Type de l'émetteur du fichier
        /// </summary>
        public string TypeEmetteur
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _typeEmetteur;
            }
        }

        string _numeroEmetteur;
        /// <summary>
        /// Numéro de l'émetteur du fichier rsp
        /// </summary>
        public string NumeroEmetteur
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _numeroEmetteur;
            }
        }

        string _codeRegimeEmetteur;
        /// <summary>
        /// Code regime de l'émetteur du fichier rsp
        /// </summary>
        public string CodeRegimeEmetteur
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _codeRegimeEmetteur;
            }
        }

        string _codeGestionEmetteur;
        /// <summary>
        /// Code gestion de l'émetteur du fichier rsp
        /// </summary>
        public string CodeGestionEmetteur
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _codeGestionEmetteur;
            }
        }

        string _codeCentreEmetteur;
        /// <summary>
        /// Code centre de l'émetteur du fichier rsp
        /// </summary>
        public string CodeCentreEmetteur
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _codeCentreEmetteur;
            }
        }

        string _codeRoutage;
        /// <summary>
        /// Code routage de l'émetteur du fichier rsp
        /// </summary>
        public string CodeRoutage
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _codeRoutage;
            }
        }

        string _identifiantHote;
        /// <summary>
        /// Identifiant hote de l'émetteur du fichier rsp
        /// </summary>
        public string IdentifiantHote
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _identifiantHote;
            }
        }

        string _numeroAMC;
        /// <summary>
        /// Numéro AMC de l'émetteur du fichier rsp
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

        string _programEmetteur;
        /// <summary>
        /// Identifiant du poste executeur qui produit le fichier
        /// </summary>
        public string ProgramEmetteur
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _programEmetteur;
            }
        }

        string _typeDestinataire;
        /// <summary>
        /// Type du destinataire du fichier rsp
        /// </summary>
        public string TypeDestinataire
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _typeDestinataire;
            }
        }

        string _numeroDestinataire;
        /// <summary>
        /// Numéro son du destinataire du fichier rsp
        /// </summary>
        public string NumeroDestinataire
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _numeroDestinataire;
            }
        }

        string _codeRegimeDestinataire;
        /// <summary>
        /// Code regime du destinataire du fichier rsp
        /// </summary>
        public string CodeRegimeDestinataire
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _codeRegimeDestinataire;
            }
        }

        string _codeGestionDestinataire;
        /// <summary>
        /// Code gestion du destinataire du fichier rsp
        /// </summary>
        public string CodeGestionDestinataire
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _codeGestionDestinataire;
            }
        }

        string _codeCentreDestinataire;
        /// <summary>
        /// Code centre du destinataire du fichier rsp
        /// </summary>
        public string CodeCentreDestinataire
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _codeCentreDestinataire;
            }
        }

        string _numeroPSouFINESS;
        /// <summary>
        /// Numéro PS du destinataire du fichier rsp
        /// </summary>
        public string NumeroPSouFINESS
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _numeroPSouFINESS;
            }
        }

        string _programDestinataire;
        /// <summary>
        /// Numéro déterminant le poste exécutant qui a pris en compte le fichier rsp
        /// </summary>
        public string ProgramDestinataire
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _programDestinataire;
            }
        }
        
        string _typeEchange;
        /// <summary>
        /// Determine le type d'échange entre les logiciels Noémie de télétransmission
        /// </summary>
        public string TypeEchange
        {
            get
            {
                if(!_isFill)
                {
                    FillStructure();
                }
                return _typeEchange;
            }
        }
        #endregion

        #region Methodes

        /// <summary>
        /// Remplit les variables en mémoire
        /// </summary>
        protected override void FillStructure()
        {
            // The base class decodes its own fields first; offsets here are absolute positions in
            // the line, so the base must not move them.
            base.FillStructure();
            // Emitter block starts at offset 3: type (2), number (14), program (6), then recipient
            // type (2), number (14), program (6), exchange type (2), ending at offset 53.
            int _currentIndicateur = 3;
            _typeEmetteur = GetString(_currentIndicateur,2);
            _currentIndicateur += 2;
            // The 14-character number is read whole, then cut again into regime, management and
            // centre codes taken from inside it.
            _numeroEmetteur = GetString(_currentIndicateur,14);
            // Regime code sits 6 characters into the number: offset 11 for the emitter.
            _codeRegimeEmetteur = GetString(_currentIndicateur + 6,2);
            _codeGestionEmetteur = GetString(_currentIndicateur + 6 + 2, 3);
            _codeCentreEmetteur = GetString(_currentIndicateur + 6 + 5, 3);
            // Routing code and host id are filled only for type "CS", and the AMC number only for
            // type "OS"; for any other type they stay null.
            if(_typeEmetteur == "CS")
            {
                // These sub-fields overlap the start of the same 14-character number, so the
                // number and its parts describe the same characters.
                _codeRoutage = GetString(_currentIndicateur,2);
                _identifiantHote = GetString(_currentIndicateur + 2, 3);
            }
            if(_typeEmetteur == "OS")
            {
                _numeroAMC = GetString(_currentIndicateur,10);
                // For "OS" the host id follows the 10-character AMC number, whereas for "CS" it
                // follows the 2-character routing code.
                _identifiantHote = GetString(_currentIndicateur + 10, 3);
            }
            // Advances past the whole number field whatever the type, so the sub-field reads above
            // never shift later offsets.
            _currentIndicateur += 14;
            _programEmetteur = GetString(_currentIndicateur,6);
            _currentIndicateur += 6;
            _typeDestinataire = GetString(_currentIndicateur,2);
            _currentIndicateur += 2;
            _numeroDestinataire = GetString(_currentIndicateur,14);
            // Same split as for the emitter: regime at offset 30, management at 32, centre at 35.
            _codeRegimeDestinataire = GetString(_currentIndicateur + 6 ,2);
            _codeGestionDestinataire = GetString(_currentIndicateur + 6 + 2, 3);
            _codeCentreDestinataire = GetString(_currentIndicateur + 6 + 5, 3);
            // This 9-character read starts 5 into the recipient number, offset 30, and overlaps
            // the regime, management and centre codes.
            _numeroPSouFINESS = GetString(_currentIndicateur + 5,9);
            _currentIndicateur += 14;
            _programDestinataire = GetString(_currentIndicateur,6);
            _currentIndicateur += 6;
            // Exchange type ends the shared block at offset 53; the derived header reads from
            // offset 49.
            _typeEchange = GetString(_currentIndicateur,2);
            _currentIndicateur += 2;
            
          
            
        }

        #endregion

    }
}
