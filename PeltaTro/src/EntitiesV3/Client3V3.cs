/*
 * Holds a patient's contact record: civil status for the patient and for the payer, a personal
 * number, and the name, first name and social-security number kept under the card's field names.
 * It also carries two address lines, a postal code and three phone fields. Each property maps to
 * its stored field through CaldelixConversion, and MaxLength bounds the strings.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
  public class Client3V3
  {
    /// <summary>
    /// Patient and Payeur share the EtatCivil3V3 type, so the same civil-status layout is stored
    /// twice under different field names.
    /// </summary>
    [CaldelixConversion("Patient")]
    public EtatCivil3V3 Patient { get; set; }

    [MaxLength(6)]
    [CaldelixConversion("numPerso")]
    public string numPerso { get; set; }

    [CaldelixConversion("Payeur")]
    public EtatCivil3V3 Payeur { get; set; }

    [MaxLength(32)]
    [CaldelixConversion("nom_vitale")]
    public string NomSV { get; set; }

    [MaxLength(32)]
    [CaldelixConversion("prenom_vitale")]
    public string PrenomSV { get; set; }

    [MaxLength(32)]
    [CaldelixConversion("numSS")]
    public string NumeroSS { get; set; }

    //              adresse1        ShortString[80];
    [MaxLength(80)]
    [CaldelixConversion("adresse1")]
    public string Adresse1 { get; set; }

    //              adresse2        ShortString[80];
    [MaxLength(80)]
    [CaldelixConversion("adresse2")]
    public string Adresse2 { get; set; }

    //              codePost        ShortString[10];
    [MaxLength(10)]
    [CaldelixConversion("codePost")]
    public string CodePostal { get; set; }

    //              NumTel1         ShortString[30];
    // Téléphone Domicile
    [MaxLength(32)]
    [CaldelixConversion("NumTel1")]
    public string Telephone1 { get; set; }

    //              NumTel2         ShortString[30];
    // Téléphone Portable
    [MaxLength(32)]
    [CaldelixConversion("NumTel2")]
    public string Telephone2 { get; set; }

    //              NumTel3         ShortString[30];
    // Mail
    [MaxLength(32)]
    [CaldelixConversion("NumTel3")]
    public string Telephone3 { get; set; }

    //              jwCheck         word;
    [CaldelixConversion("jwCheck")]
    public ushort jwCheck { get; set; }

    /// <summary>
    /// Formats "Numero - Civilite Nom Prenom" from Patient. Patient must be set, because its
    /// members are read without a null check.
    /// </summary>
    public override string ToString()
    {
      return String.Format("{0} - {1} {2} {3}", Patient.Numero, Patient.Civilite, Patient.Nom, Patient.Prenom);
    }
  }
}
