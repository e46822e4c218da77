/*
 * Holds one beneficiary as stored under Client2FixeV3.BeneficiaireSV: usual name, five address
 * lines, a birth date kept as text, twin rank, quality, open-rights, ALD and situation codes, a
 * flags word, the certified NIR and a nested justification of rights. Each property maps to its
 * stored field through the name given in CaldelixConversion, and MaxLength bounds each string.
 * Those bounds are what the code declares and need not match the sizes in the trailing field
 * comments. DeepCopy returns a copy that shares no mutable object with the source.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
  public class BeneficiaireV3
  {
    //              NomUsuel        ShortString[35];
    [MaxLength(27)]
    [CaldelixConversion("NomUsuel")]
    public string NomUsuel { get; set; }

    //              Adresse1        ShortString[15];
    [MaxLength(32)]
    [CaldelixConversion("Adresse1")]
    public string Adresse1 { get; set; }

    //              Adresse2        ShortString[15];
    [MaxLength(32)]
    [CaldelixConversion("Adresse2")]
    public string Adresse2 { get; set; }

    //              Adresse3        ShortString[15];
    [MaxLength(32)]
    [CaldelixConversion("Adresse3")]
    public string Adresse3 { get; set; }

    //              Adresse4        ShortString[15];
    [MaxLength(32)]
    [CaldelixConversion("Adresse4")]
    public string Adresse4 { get; set; }

    //              Adresse5        ShortString[15];
    [MaxLength(32)]
    [CaldelixConversion("Adresse5")]
    public string Adresse5 { get; set; }

    //              DateNaiss       ShortString[3];     /* DDMMYY     */
    [MaxLength(12)]
    [CaldelixConversion("DateNaiss")]
    public string DateNaissanceSV { get; set; }

    //              Rang            ShortString[1];     /* 0A, 0B, 1A */
    [MaxLength(1)]
    [CaldelixConversion("Rang")]
    public string RangGemelaire { get; set; }

    //              Qualite         ShortString[02];
    [MaxLength(2)]
    [CaldelixConversion("Qualite")]
    public string CodeQualite { get; set; }

    //              DroitOuvert     ShortString[1];
    [MaxLength(1)]
    [CaldelixConversion("DroitOuvert")]
    public string DroitOuvert { get; set; }

    //              CodeALD         ShortString[1];
    [MaxLength(1)]
    [CaldelixConversion("CodeALD")]
    public string CodeALD { get; set; }

    //              CodeSituation   ShortString[3];
    [MaxLength(4)]
    [CaldelixConversion("CodeSituation")]
    public string CodeSituation { get; set; }

    //              Flags           word;
    [CaldelixConversion("FlagsBeneficiaire")]
    public ushort FlagsBeneficiaire { get; set; }

    //              NIRCertifie     ShortString[15];
    [MaxLength(20)]
    [CaldelixConversion("NIRCertifie")]
    public string NIRCertifie { get; set; }

    //              Justif          t_JustifDroit;
    [CaldelixConversion("Justif")]
    public JustificatifV3 JustificatifDroits { get; set; }

    [MaxLength(20)]
    [CaldelixConversion("numSS")]
    public string NumeroSS { get; set; }

    /// <summary>
    /// Strings are immutable and the other members are value types, so after the memberwise clone
    /// only JustificatifDroits would still be shared. It is therefore replaced by its own DeepCopy,
    /// and a null justification stays null.
    /// </summary>
    public BeneficiaireV3 DeepCopy()
    {
      BeneficiaireV3 ret = (BeneficiaireV3)MemberwiseClone();
      ret.JustificatifDroits = JustificatifDroits?.DeepCopy();
      return ret;
    }
  }
}
