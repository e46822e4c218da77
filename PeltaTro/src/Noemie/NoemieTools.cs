using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;

namespace PeltaTro.Noemie
{
    /// <summary>
    /// Common sender, receiver and exchange header of an RSP file. Fields are parsed lazily on
    /// first read, and every getter triggers FillStructure until _isFill is set.
    /// </summary>
    public class FichierRSPBase : LineRSPBase
    {
        #region Fields RSP version 2.5
        private string _typeEmetteur;
        private string _numeroEmetteur;
        private string _codeRegimeEmetteur;
        private string _codeGestionEmetteur;
        private string _codeCentreEmetteur;
        private string _codeRoutage;
        private string _identifiantHote;
        private string _numeroAMC;
        private string _programEmetteur;
        private string _typeDestinataire;
        private string _numeroDestinataire;
        private string _codeRegimeDestinataire;
        private string _codeGestionDestinataire;
        private string _codeCentreDestinataire;
        private string _numeroPSouFINESS;
        private string _programDestinataire;
        private string _typeEchange;
        #endregion

        #region Properties RSP version 2.5
        /// <summary>
        /// Type d'émetteur
        /// Caractères autorisés : CS|OS
        /// </summary>
        public string TypeEmetteur
        {
            get
            {
                // The first access to any property parses the whole line, so later reads return
                // cached values.
                if (!_isFill)
                {
                    FillStructure();
                }
                return _typeEmetteur;
            }
        }

        /// <summary>
        /// N° AMC ou mandataire ou PS ou Finess
        /// Rappel :
        /// ,Code guichet et numéro de l’organisme remplacent le numéro de l’AMC ou le numéro du mandataire
        /// ,Code guichet et numéro du professionnel de santé remplacent le numéro du PS ou FINESS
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

        /// <summary>
        /// Code Régime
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

        /// <summary>
        /// Code Gestion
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

        /// <summary>
        /// Code Centre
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

        /// <summary>
        /// Code routage de la remontée éventuelle de l’acquittement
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

        /// <summary>
        /// Identifiant de l’hôte tech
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

        /// <summary>
        /// N° AMC : le code routage DT sera soit à blanc si géré comme aujourd’hui, soit à 30 pour tout le monde.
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

        /// <summary>
        /// Programme émetteur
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

        /// <summary>
        /// Type de destinataire
        /// Caractères autorisés : CS|OS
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

        /// <summary>
        /// N° Destinataire de règlement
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

        /// <summary>
        /// Code Régime Destinataire de règlement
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

        /// <summary>
        /// Code Gestion Destinataire de règlement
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

        /// <summary>
        /// Code Centre Destinataire de règlement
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

        /// <summary>
        /// N° PS ou FINESS
        /// Rappel :
        /// ,Code guichet et numéro de l’organisme remplacent le numéro de l’AMC ou le numéro du mandataire
        /// ,Code guichet et numéro du professionnel de santé remplacent le numéro du PS ou FINESS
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

        /// <summary>
        /// Programme Destinataire de règlement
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

        /// <summary>
        /// Type d’échange
        /// </summary>
        public string TypeEchange
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _typeEchange;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Fixed-width layout that starts at offset 3 after the base prefix. It covers the sender
        /// part (2+14+6), the receiver part (2+14+6) and the exchange type (2), ending at offset
        /// 49.
        /// </summary>
        protected override void FillStructure()
        {
            // The base part is filled first, because the base reader supplies GetString for the
            // offsets below.
            base.FillStructure();
            int debut = 3;

            #region partie structure Emetteur
            _typeEmetteur = base.GetString(debut, 2);
            debut += 2;
            _numeroEmetteur = base.GetString(debut, 14);
            // These three codes are sub-fields inside the 14-character sender number: regime at +6
            // (2 characters), gestion at +8 (3) and centre at +11 (3).
            _codeRegimeEmetteur = base.GetString(debut + 6, 2);
            _codeGestionEmetteur = base.GetString(debut + 6 + 2, 3);
            _codeCentreEmetteur = base.GetString(debut + 6 + 5, 3);
            // The sender type picks how the same 14 characters are split. CS reads a routing code
            // and host id, OS reads an AMC number and host id.
            if (_typeEmetteur == "CS")
            {
                _codeRoutage = base.GetString(debut, 2);
                _identifiantHote = base.GetString(debut + 2, 3);
            }
            // Any type other than CS or OS leaves these fields null.
            if (_typeEmetteur == "OS")
            {
                _numeroAMC = base.GetString(debut, 10);
                _identifiantHote = base.GetString(debut + 10, 3);
            }
            // Moves past the whole 14-character number, whichever way it was split.
            debut += 14;
            _programEmetteur = base.GetString(debut, 6);
            debut += 6;
            #endregion

            #region partie structure Destinataire
            _typeDestinataire = base.GetString(debut, 2);
            debut += 2;
            _numeroDestinataire = base.GetString(debut, 14);
            // The receiver number is split the same way as the sender number. The PS or FINESS
            // number also overlaps it, at +5 for 9 characters.
            _codeRegimeDestinataire = base.GetString(debut + 6, 2);
            _codeGestionDestinataire = base.GetString(debut + 6 + 2, 3);
            _codeCentreDestinataire = base.GetString(debut + 6 + 5, 3);
            // This overlaps the regime and gestion sub-fields read just above. The same characters
            // are exposed in both ways.
            _numeroPSouFINESS = base.GetString(debut + 5, 9);
            debut += 14;
            _programDestinataire = base.GetString(debut, 6);
            debut += 6;
            #endregion

            #region partie structure Gestion de l’échange
            _typeEchange = base.GetString(debut, 2);
            debut += 2;
            #endregion
        }
        #endregion
    }

    #region L000_EnteteFichier
    /// <summary>
    /// Entete fichier structure
    /// </summary>
    [SizeLineRSPAttribut(128)]
    public class L000_EnteteFichier : FichierRSPBase
    {
        private string _identificationFichier;
        private DateTime _dateCreationFichier;
        private string _normeFichier;
        private string _version;
        private string _compactage;
        private string _cryptage;
        private string _uniteMonetaire;
        private string _typeFlux;
        private int _longueurEnregistrement;
        private string _motDePasse;
        private string _zoneMessage;

        #region Properties
        /// <summary>
        /// Identification Fichier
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

        /// <summary>
        /// Date de Création du fichier
        /// Format AAMMJJ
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

        /// <summary>
        /// Norme du fichier norme sécurisée
        /// "NOEL"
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

        /// <summary>
        /// Version de la norme (ex : 12)
        /// Caractères autorisés : 0|1|2|3|4|5|6|7|8|9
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

        /// <summary>
        /// Algorithme de compactage
        /// 0|1
        /// 0= compactage non
        /// 1=compactage oui
        /// Caractères autorisés : 0|1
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

        /// <summary>
        /// Algorithme de cryptage
        /// 0|1|2
        /// 0= cryptage non
        /// 1=cryptage en monopartite symétrique
        /// 2= cryptage hybride
        /// Caractères autorisés : 0|1|2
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

        /// <summary>
        /// Unité monétaire des montants
        /// EURO=0
        /// Caractères autorisés : 0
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

        /// <summary>
        /// Type de flux
        /// FSE=D ou TP=P
        /// Caractères autorisés : D|P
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

        /// <summary>
        /// Longeur maximale des lignes
        /// par défaut =128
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

        /// <summary>
        /// Mot de passe de cryptage
        /// 1ère hypothèse:=nnnnnn pour le compactage simple
        /// 2ème hypothèse :=nnnnnn pour le cryptage monopartite symétrique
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

        /// <summary>
        /// Zone Message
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

        /// <summary>
        /// Continues after the common header, which ends at offset 49: 6 id, 6 date, 4 norm, 2
        /// version, 4 single-character flags, then an 11-character skip, 3 length, 6 password and
        /// 37 message.
        /// </summary>
        protected override void FillStructure()
        {
            base.FillStructure();
            int debut = 49;

            _identificationFichier = base.GetString(debut, 6);
            debut += 6;
            // .Value throws when the date field cannot be parsed, so a malformed header fails on
            // first property access.
            _dateCreationFichier = base.GetDate(debut, 6).Value;
            debut += 6;
            _normeFichier = base.GetString(debut, 4);
            debut += 4;
            _version = base.GetString(debut, 2);
            debut += 2;
            _compactage = base.GetString(debut, 1);
            debut += 1;
            _cryptage = base.GetString(debut, 1);
            debut += 1;
            _uniteMonetaire = base.GetString(debut, 1);
            debut += 1;
            _typeFlux = base.GetString(debut, 1);
            debut += 1;

            // Skips 11 characters that this class does not expose, so the record length is read at
            // the position the layout gives it.
            debut = debut+11;
            // GetInteger reads the three digits of the declared line length, for example "128".
            _longueurEnregistrement = base.GetInteger(debut, 3);
            debut += 3;
            _motDePasse = base.GetString(debut, 6);
            debut += 6;
            _zoneMessage = base.GetString(debut, 37);
            debut += 37;
        }
    }

    #endregion

    #region L010_AMC
    /// <summary>
    /// For TP
    /// </summary>
    [SizeLineRSPAttribut(14)]
    public class L010_AMC : LineRSPBase
    {
        private string _numeroAMC;
        private string _cleNumeroAMC;

        #region Properties
        /// <summary>
        /// N° d’AMC
        ///(0 si organisme unique) complété par des 0 en tête
        ///Caractères autorisés : 0|1|2|3|4|5|6|7|8|9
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

        /// <summary>
        /// Clé du N° d’AMC
        /// Caractères autorisés : 0|1|2|3|4|5|6|7|8|9
        /// </summary>
        public string CleNumeroAMC
        {
            get
            {
                if (!_isFill)
                {
                    FillStructure();
                }
                return _cleNumeroAMC;
            }
        }
        #endregion

        protected override void FillStructure()
        {
            base.FillStructure();
            // The line data starts at offset 5. It holds a 7-character AMC number, then a
            // 1-character check key.
            int debut = 5;
            _numeroAMC = base.GetString(debut, 7);
            debut += 7;
            _cleNumeroAMC = base.GetString(debut, 1);
        }
    }
    #endregion

    #region L020_Mandataire
    [SizeLineRSPAttribut(21)]
    public class L020_Mandataire : LineRSPBase
    {
        private string _numeroMandataire;

        #region Properties
        /// <summary>
        /// N° de mandataire
        /// Caractères autorisés : 0|1|2|3|4|5|6|7|8|9|0|9|0|0 ...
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

        protected override void FillStructure()
        {
            base.FillStructure();
            int debut = 5;
            // A 15-character field read from offset 5. Together they make up the 21-character line
            // declared in the attribute.
            _numeroMandataire = base.GetString(debut, 15);
            debut += 15;
        }
    }
    #endregion

    #region L040_Destinataire
    [SizeLineRSPAttribut(21)]
    public class L040_Destinataire : LineRSPBase
    {
        private string _numeroDestinataireReglement;

        #region Properties

        /// <summary>
        /// N° de Destinataire de règlement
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

        protected override void FillStructure()
        {
            base.FillStructure();
            int debut = 5;
            // Same 5 + 15 layout as L020, inside a 21-character line.
            _numeroDestinataireReglement = base.GetString(debut, 15);
            debut += 15;
        }
    }
    #endregion

    #region L070_DateComptable
    [SizeLineRSPAttribut(12)]
    public class L070_DateComptable : LineRSPBase
    {
        private DateTime? _dateJourneeComptable;

        #region Properties
        /// <summary>
        /// Date de la journée comptable
        /// Caractères autorisés : résultat de 201001+ReftabJour| 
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

        protected override void FillStructure()
        {
            base.FillStructure();
            int debut = 5;
            // Nullable, unlike the file creation date: an unreadable accounting date is kept as
            // null instead of throwing.
            _dateJourneeComptable = base.GetDate(debut, 6);
            debut += 6;
        }
    }
    #endregion
}
