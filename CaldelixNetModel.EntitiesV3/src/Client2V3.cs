using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    /// <summary>
    /// Full patient record. The properties with CaldelixConversion are stored; those without one (AT1 to
    /// ParcoursDeSoin) are not mapped by that attribute.
    /// </summary>
    public class Client2V3
    {
        /// <summary>
        /// Etat civil du patient - nom, prenom etc
        /// </summary>
        [CaldelixConversion("etCiv")]
        public EtatCivil2V3 EtatCivilPatient                { get; set; }

        /// <summary>
        /// Etat civil du beneficiaire des soins (celui qui est ecrit dans la gemelaire)
        /// </summary>
        [CaldelixConversion("Benef")]
        public BeneficiaireV3 BeneficiaireSV                { get; set; }

        /// <summary>
        /// Infos sur la caisse qui couvre la personne (numero secu par ex)
        /// </summary>
        [CaldelixConversion("Assur")]
        public AssureV3 AssureSV                            { get; set; }

        /// <summary>
        /// Etat civil du payeur (celui qui paye la facture)
        /// </summary>
        [CaldelixConversion("etCivPay")]
        public EtatCivil2V3 EtatCivilPayeur                 { get; set; }

        /// <summary>
        /// Etat civil de l'assure (celui qui est enregistre a la caisse)
        /// </summary>
        [CaldelixConversion("etCivAss")]
        public EtatCivil2V3 EtatCivilAssure                 { get; set; }

        /// <summary>
        /// Numero du patient (auto num?rot?)
        /// </summary>
        [MaxLength(10)]
        [CaldelixConversion("famPat")]
        public List<uint> ListeFamillePatient               { get; set; }

        /// <summary>
        /// Numero des familles pour rechercher ses proches par numero secu
        /// </summary>
        [MaxLength(20)]
        [CaldelixConversion("famSecu")]
        public List<uint> ListeFamilleSecu                  { get; set; }

        /// <summary>
        /// Les infos du cadre de remboursement de la feuille de soins electronique
        /// </summary>
        [CaldelixConversion("CadreRemb")]
        public CadreRemboursementV3 CadreRemboursement      { get; set; }

        /// <summary>
        /// 0 = infos de la carte pas encore lues
        /// 1 = carte maladie lue
        /// </summary>
        [CaldelixConversion("CarteLue")]
        public bool IsCarteLue                              { get; set; }

        /// <summary>
        /// Type de carte lue
        /// R = gemelaire rose
        /// B = carte vitale2
        /// T = télétransmission
        /// S = carte vitale SESAM
        /// </summary>
        [MaxLength(1)]
        [CaldelixConversion("TypeCarte")]
        public string TypeCarte                             { get; set; }

        /// <summary>
        /// N° de série de la carte pour les cartes SESAM
        /// </summary>
        [MaxLength(21)]
        [CaldelixConversion("NumSerie")]
        public string NumeroSerie                           { get; set; }

        /// <summary>
        /// Date de dernière lecture de la carte vitale. Actuellement ce champ n'est pas utilisé
        /// </summary>
        [CaldelixConversion("DateLu")]
        public System.DateTime DateReferenceLecture         { get; set; }

        /// <summary>
        /// Ce champ sert pour désigner les infos qui viennent d'un chequier au lieu d'une carte
        /// ( -1 si on utilise le chequier automatique ou sinon, le numero de chequier utilisé )
        /// </summary>
        [CaldelixConversion("IndiceCheque")]
        public short IndiceCheque                           { get; set; }

        /// <summary>
        /// Ce champ sert pour dire que le patient a coché la case pour AME dans NEMO Q.
        /// </summary>
        [CaldelixConversion("IsAME")]
        public bool IsAME                                   { get; set; }

        /// <summary>
        /// Titre du medecin reference
        /// R = Medecin
        /// F = Autre prestataire
        /// N = Aucun
        /// </summary>
        [CaldelixConversion("TitreMedecin")]
        public char TitreMedecin                            { get; set; }

        /// <summary>
        /// Les flags pour le multiposte par lequel on sait s'il faut recharger le patient
        /// </summary>
        [CaldelixConversion("jwCheck")]
        public ushort jwCheck                               { get; set; }

        /// <summary>
        /// Le patient a déclaré un médecin référent.
        /// </summary>
        [CaldelixConversion("MedecinReferent")]
        public bool MedecinReferent                         { get; set; }

        /// <summary>
        /// "0" : Déclaration  illisible "1" : Pas d'AMC Déclaré "2" : AMC Déclaré
        /// </summary>
        [CaldelixConversion("TypeAMC")]
        public char TypeAMC                                 { get; set; }

        /// <summary>
        /// Il s'agit du code de l'organisme gestionnaire du dossier des accidents du travail/maladies professionnelles.
        /// La valeur pourra être modifiée dans l'interface utilisateur soit parce que le code est inconnu, soit parce que le patient pourrait avoir le choix entre AMO et AT/MP.
        /// la 1ere case est utilise pour le numero Sesam sans carte Vitale quand on utilise une facture que l'on modifie avec le numero Sesam EDI, on met le numero Sesam EDI dans cette case
        /// </summary>
        [MaxLength(10)]
        [CaldelixConversion("GestionnaireAT")]
        public string GestionnaireAT                        { get; set; }

        /// <summary>
        /// Si le patient a déclaré être en accident du travail/ maladie professionnelle , ce champ vaut "Y" sinon "N".
        /// </summary>
        [CaldelixConversion("DeclareAT")]
        public char DeclareAT                               { get; set; }

        /// <summary>
        /// Flags ajoutes pour les forcages int/ext
        /// </summary>
        [CaldelixConversion("FlagsForcage")]
        public byte FlagsForcages                           { get; set; }

        /// <summary>
        /// Flags sur les forcages AMO int/ext
        /// </summary>
        [CaldelixConversion("bFAMO")]
        public byte BitsForcageAMO                          { get; set; }

        /// <summary>
        /// Flags sur les forcages AMC int/ext
        /// </summary>
        [CaldelixConversion("bFAMC")]
        public byte BitsForcageAMC                          { get; set; }

        /// <summary>
        /// Flags sur les forcages Couv int/ext
        /// </summary>
        [CaldelixConversion("bFCouv")]
        public byte BitsForcageCouv                         { get; set; }

        /// <summary>
        /// Flags sur les forcages Maternite int/ext
        /// </summary>
        [CaldelixConversion("bFMaternite")]
        public byte BitsForcageMaternite                    { get; set; }

        /// <summary>
        /// A inclure dans la FSE cible. Il s'agit d'un "Indicateur d'un accident du travail (AT)  sous certification de l'assuré (Patient) par rapport aux données de l'organisme. N'indique pas une cohérence et doit s'additionner à la nature d'assurance 06.
        /// </summary>
        [CaldelixConversion("AT_Certifie")]
        public char CertifieAT                              { get; set; }

        /// <summary>
        /// Confirmation lors de la recherche d'un patient via son numéro identifiant secu,l'existence d'une carte mutuelle.
        /// </summary>
        [CaldelixConversion("ExistenceMT")]
        public bool IsExistenceMT                           { get; set; }

        /// <summary>
        /// Cacher l'age du patient pour raison de voisinage
        /// </summary>
        [CaldelixConversion("CacherAge")]
        public bool IsCacherAge                             { get; set; }

        /// <summary>
        /// Longueur de la zone variable ici (max 1024 octets)
        /// </summary>
        [CaldelixConversion("lngVar")]
        public short LongueurZoneVariable                   { get; set; }

        /// <summary>
        /// Nombre de champs contenus dans la zone variable
        /// </summary>
        [CaldelixConversion("nbChamps")]
        public short NombreChampsSupp                       { get; set; }

        /// <summary>
        /// La zone de donnees des champs configurables du patient
        /// Voir structure objet
        /// </summary>
        [MaxLength(1024)]
        [CaldelixConversion("arData")]
        public List<byte> ArrayData                         { get; set; }

        /// <summary>
        /// attribué à dsession
        /// </summary>
        public string AT1   { get; set; }

        /// <summary>
        /// attribué à dsession
        /// </summary>
        public string AT2   { get; set; }

        /// <summary>
        /// attribué à dsession
        /// </summary>
        public string ALD1  { get; set; }

        /// <summary>
        /// attribué à dsession
        /// </summary>
        public string ALD2  { get; set; }

        /// <summary>
        /// attribué à dsession
        /// </summary>
        public string GENERAL1 { get; set; }

        /// <summary>
        /// attribué à dsession
        /// </summary>
        public string GENERAL2 { get; set; }

        /// <summary>
        /// attribué à dsession
        /// </summary>
        public string Caisse { get; set; }

        /// <summary>
        /// attribué à dsession
        /// </summary>
        public PeriodeDroitsV3 PeriodeDroits { get; set; }

        /// <summary>
        /// attribué à dsession
        /// </summary>
        public string NomdeJeuneFille { get; set; }

        /// <summary>
        /// attribué à dsession
        /// </summary>
        public string TauxSesamSansVital { get; set; }

        /// <summary>
        /// attribué à dsession
        /// </summary>
        public string Tel3 { get; set; }

        /// <summary>
        /// attribué à dsession
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// attribué à dsession
        /// </summary>
        public SituationPdsV3 ParcoursDeSoin { get; set; }
    }
}
