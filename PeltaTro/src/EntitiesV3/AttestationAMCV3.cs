using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
  /// <summary>
  /// Supplementary-insurer (AMC) attestation record. Each property maps to a stored field through
  /// CaldelixConversion, and MaxLength bounds the string fields.
  /// </summary>
  public class AttestationAMCV3
  {

    #region Colonnes fichier


    /// <summary>
    /// The stored field name is NumFiche, but the property exposes it as the client number.
    /// </summary>
    [CaldelixConversion("NumFiche")]
    public uint NumeroClient  {get ; set ;}

    //              Type            char[1];    /* Individuelle ou Collective */

    [CaldelixConversion("Type")]
    public TypePriseEnCharge Type { get; set; }

    //                              Type Jcf : JCF_AMC_TP
    //              FromCarte       char[1];    /* Si lu sur carte */

    [CaldelixConversion("FromCarte")]
    public char FromCarte { get; set; }

    //                              Type Jcf : JCF_BOOL
    //              RUF             char[1];    /* Si Regime Unifie  */

    [CaldelixConversion("RUF")]
    public char RUF { get; set; }

    /// <summary>
    /// No layout comment precedes this field, so there is no stored size to compare against.
    /// </summary>
    [CaldelixConversion("IsGestionUnique")]
    public bool IsGestionUnique { get; set; }

    //                              Type Jcf : JCF_BOOL
    //              NumMut          ShortString[8];
    [MaxLength(17)]
    [CaldelixConversion("NumMut")]
    public string NumeroMutuelle { get; set; }

    //              NumAMC          ShortString[8];
    [MaxLength(17)]
    [CaldelixConversion("NumAMC")]
    public string NumeroAMC { get; set; }

    //              NumIdentAMC     ShortString[8];
    [MaxLength(16)]
    [CaldelixConversion("NumIdentAMC")]
    public string NumeroIdentificationAMC { get; set; }

    //              NumAdh          ShortString[8];
    [MaxLength(9)]
    [CaldelixConversion("NumAdh")]
    public string NumeroAdherent { get; set; }

    //              DebutDroits     DateJulienne;
    [CaldelixConversion("DebutDroits")]
    public DateTime DateDebutDroits { get; set; }

    //              FinDroits       DateJulienne;
    [CaldelixConversion("FinDroits")]
    public DateTime DateFinDroits { get; set; }

    //              TrtMutuel       ShortString[2];
    [MaxLength(3)]
    [CaldelixConversion("TrtMutuel")]
    public string TraitementMutuelle { get; set; }

    //              CodeSTS         ShortString[1];
    [MaxLength(2)]
    [CaldelixConversion("CodeSTS")]
    public string CodeSTS { get; set; }

    //              Domaine         ShortString[8];             /* TS  */
    [MaxLength(21)]
    [CaldelixConversion("Domaine")]
    public string Domaine { get; set; }

    //              Hote            ShortString[1];             /* TS  */
    [MaxLength(4)]
    [CaldelixConversion("Hote")]
    public string Hote { get; set; }

    //              Routage         ShortString[1];             /* TS  */
    [MaxLength(3)]
    [CaldelixConversion("Routage")]
    public string Routage { get; set; }

    //              TypeService     ShortString[1];             /* TS  */
    [MaxLength(2)]
    [CaldelixConversion("TypeService")]
    public string TypeService { get; set; }

    //              Service         ShortString[1];             /* TS  */
    [MaxLength(18)]
    [CaldelixConversion("Service")]
    public string Service { get; set; }

    //              Garanties       ShortString[17];
    [MaxLength(30)]
    [CaldelixConversion("Garanties")]
    public string Garanties { get; set; }

    //              PriseEnCharge   ShortString[1];
    [MaxLength(17)]
    [CaldelixConversion("PriseEnCharge")]
    public string PriseEnCharge { get; set; }

    //              PresentCMU_AMO  char[1];    /* JCF_BOOL       */
    [CaldelixConversion("PresentCMU_AMO")]
    public char PresentCMU_AMO { get; set; }

    //              TPCoord         char[1];
    [CaldelixConversion("TPCoord")]
    public char TPCoord { get; set; }

    //                              Type Jcf : JCF_BOOL
    //              NumeroEDI       PositiveString[10];     /* Integer      */
    [MaxLength(20)]
    [CaldelixConversion("NumeroEDI")]
    public string NumeroEDI { get; set; }

    //              DateSaisiePiece DateJulienne;
    [CaldelixConversion("DateSaisiePiece")]
    public DateTime DateSaisiePiece { get; set; }

    /// <summary>
    /// Holds at most 3 characters. No stored layout is documented for this field.
    /// </summary>
    [MaxLength(3)]
    [CaldelixConversion("TypeConvention")]
    public string TypeConvention { get; set; }

    [CaldelixConversion("ContratTpiACS")]
    public char ContratTpiACS { get; set; }

    #endregion

    /// <summary>
    /// Every member is a value type, a string or an enum, so a memberwise clone already gives an
    /// independent copy. If a reference-type property is added, it must be copied here explicitly.
    /// </summary>
    public AttestationAMCV3 DeepCopy()
    {
      return (AttestationAMCV3)MemberwiseClone();
    }
  }
}
