using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
  /// <summary>
  /// Fixed part of the second patient record: the civil status of patient, payer and insured
  /// person, card data, and forcing flags.
  /// </summary>
  public class Client2FixeV3
  {
    //              etCiv           t_EtatCivil2;       /* etat Civil Patient         */
    [CaldelixConversion("etCiv")]
    public EtatCivil2V3 EtatCivilPatient { get; set; }

    //              Benef           t_Beneficiaire2;    /* Bénéficiaire issu Copie CV */
    [CaldelixConversion("Benef")]
    public BeneficiaireV3 BeneficiaireSV { get; set; }

    //              Assur           t_Assure2;          /* Assuré Social issu CV      */
    [CaldelixConversion("Assur")]
    public AssureV3 AssureSV { get; set; }

    //              etCivPay        t_EtatCivil2;       /* etat Civil Payeur          */
    [CaldelixConversion("etCivPay")]
    public EtatCivil2V3 EtatCivilPayeur { get; set; }

    //              etCivAss        t_EtatCivil2;       /* etat Civil Assure          */
    [CaldelixConversion("etCivAss")]
    public EtatCivil2V3 EtatCivilAssure { get; set; }

    //              famPat          TNoFiche[10];       /* Autres patients liés    */
    [MaxLength(10)]
    [CaldelixConversion("famPat")]
    public List<uint> ListeFamillePatient { get; set; }

    //              famSecu         TNoFiche[20];       /* Autres patients liés    */
    [MaxLength(20)]
    [CaldelixConversion("famSecu")]
    public List<uint> ListeFamilleSecu { get; set; }

    //              CadreRemb       t_CadreRemboursement;
    [CaldelixConversion("CadreRemb")]
    public CadreRemboursementV3 CadreRemboursement { get; set; }

    //              Flags bits :
    //              sourceAMO       ChoixCompareADRiCVBasePatient;
    [CaldelixConversion("sourceAMO")]
    public short SourceAmo { get; set; }
    /// <summary>
    /// Typed view over SourceAmo. It is not mapped itself, and setting it writes the short backing
    /// value. Values outside the enum round-trip unchanged.
    /// </summary>
    public ChoixCompareADRiCVBasePatient SourceAMO { get { return (ChoixCompareADRiCVBasePatient)SourceAmo; } set { SourceAmo = (short)value; } }

    //              sourceAMC       ChoixCompareADRiCVBasePatient;
    [CaldelixConversion("sourceAMC")]
    public short SourceAmc { get; set; }
    /// <summary>
    /// Same pattern as SourceAMO, applied to SourceAmc.
    /// </summary>
    public ChoixCompareADRiCVBasePatient SourceAMC { get { return (ChoixCompareADRiCVBasePatient)SourceAmc; } set { SourceAmc = (short)value; } }

    //              dateADR         DateJulienne;       /* Compte-Rendu Sesam's    */
    [CaldelixConversion("dateADR")]
    public DateTime DateADR { get; set; }

    //              dateADRReference DateJulienne;      /* Reference Compte-Rendu Sesam (par défaut current date)   */
    [CaldelixConversion("dateADRReference")]
    public DateTime DateADRReference { get; set; }

    //              CarteLue        BOOL;
    [CaldelixConversion("CarteLue")]
    public bool IsCarteLue { get; set; }

    //              TypeCarte       ShortString[3];
    [MaxLength(1)]
    [CaldelixConversion("TypeCarte")]
    public string TypeCarte { get; set; }

    //              NumSerie        ShortString[30];
    [MaxLength(21)]
    [CaldelixConversion("NumSerie")]
    public string NumeroSerie { get; set; }

    //              DateLu          Longint;
    [CaldelixConversion("DateLu")]
    public DateTime DateReferenceLecture { get; set; }

    //              IndiceCheque    word;
    [CaldelixConversion("IndiceCheque")]
    public short IndiceCheque { get; set; }

    //              IsAME           bool;
    [CaldelixConversion("IsAME")]
    public bool IsAME { get; set; }

    //              TitreMedecin    char[1];    /* etat Civil Patient en Provenance d''une Catre */
    [CaldelixConversion("TitreMedecin")]
    public char TitreMedecin { get; set; }

    //              jwCheck         WORD;
    [CaldelixConversion("jwCheck")]
    public ushort jwCheck { get; set; }

    //              MedecinReferent BOOL;
    [CaldelixConversion("MedecinReferent")]
    public bool MedecinReferent { get; set; }

    //              TypeAMC         t_AMC_TypePriseEnCharge;
    [CaldelixConversion("TypeAMC")]
    public char TypeAMC { get; set; }

    //              GestionnaireAT  ShortString[10];
    // Assurance dans laquelle est enregistré le dossier AT du patient
    [MaxLength(10)]
    [CaldelixConversion("GestionnaireAT")]
    public string GestionnaireAT { get; set; }

    //              DeclareAT       bool;
    [CaldelixConversion("DeclareAT")]
    public char DeclareAT { get; set; }

    //              FlagsForcage    byte
    [CaldelixConversion("FlagsForcage")]
    public byte FlagsForcages { get; set; }

    //              bFAMO           byte /* flags de forcage de la zone AMO */
    [CaldelixConversion("bFAMO")]
    public byte BitsForcageAMO { get; set; }

    //              bFAMC           byte /* flags de forcage de la zone AMC */
    [CaldelixConversion("bFAMC")]
    public byte BitsForcageAMC { get; set; }

    //              bFCouv          byte /* flags de forcage de la zone Couverture secondaire */
    [CaldelixConversion("bFCouv")]
    public byte BitsForcageCouv { get; set; }

    //              bFMaternite     byte /* flags de forcage de la zone Maternité */
    [CaldelixConversion("bFMaternite")]
    public byte BitsForcageMaternite { get; set; }

    //              AT_Certifie     char[1]     /* Indique que le patient a déclaré un AT : ajout du 09/07/2004 */
    [CaldelixConversion("AT_Certifie")]
    public char CertifieAT { get; set; }

    //              ExistenceMT     char[1]     /* Flags de MT : ajout du 16/06/2005 */
    [CaldelixConversion("ExistenceMT")]
    public char IsExistenceMT { get; set; }

    //              CacherAge       BOOL /* Calculer l'age de l'Etat Civil du Beneficiaire */
    [CaldelixConversion("CacherAge")]
    public bool IsCacherAge { get; set; }

    //              lngVar          word  /* longueur de la zone variable */
    [CaldelixConversion("lngVar")]
    public short LongueurZoneVariable { get; set; }

    /// <summary>
    /// Each nested record is copied through its own DeepCopy, with null kept as null. The two
    /// family-number lists are copied into new List instances, with null kept as null.
    /// </summary>
    public Client2FixeV3 DeepCopy()
    {
      Client2FixeV3 ret = (Client2FixeV3)MemberwiseClone();
      ret.EtatCivilPatient = EtatCivilPatient?.DeepCopy();
      ret.EtatCivilAssure = EtatCivilAssure?.DeepCopy();
      ret.EtatCivilPayeur = EtatCivilPayeur?.DeepCopy();
      ret.BeneficiaireSV = BeneficiaireSV?.DeepCopy();
      ret.AssureSV = AssureSV?.DeepCopy();
      ret.CadreRemboursement = CadreRemboursement?.DeepCopy();
      ret.ListeFamillePatient = ListeFamillePatient == null ? null : new List<uint>(ListeFamillePatient);
      ret.ListeFamilleSecu = ListeFamilleSecu == null ? null : new List<uint>(ListeFamilleSecu);
      return ret;
    }
  }
}
