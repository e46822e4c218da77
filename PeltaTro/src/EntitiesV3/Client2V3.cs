using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
  /// <summary>
  /// Adds the variable-length tail to the fixed record. The byte array and the unmapped properties
  /// are only shallow-copied by the inherited DeepCopy, which also returns a Client2FixeV3 rather
  /// than a Client2V3.
  /// </summary>
  public class Client2V3 : Client2FixeV3
  {
    //              nbChamps        WORD;
    [CaldelixConversion("nbChamps")]
    public short NombreChampsSupp { get; set; }

    //              arData          Array [0..nbChamps] of byte;
    [MaxLength(1024)]
    [CaldelixConversion("arData")]
    public byte[] ArrayData { get; set; }

    /// <summary>
    /// This property and the ones below it carry no CaldelixConversion, so they are never mapped to the
    /// stored record.
    /// </summary>
    public string AT1 { get; set; }

    public string AT2 { get; set; }

    public string ALD1 { get; set; }

    public string ALD2 { get; set; }

    public string GENERAL1 { get; set; }

    public string GENERAL2 { get; set; }

    public string Caisse { get; set; }

    public PeriodeDroitsV3 PeriodeDroits { get; set; }

    public string NomdeJeuneFille { get; set; }

    public string TauxSesamSansVital { get; set; }

    public string Tel3 { get; set; }

    public string Email { get; set; }

    public SituationPdsV3 ParcoursDeSoin { get; set; }

    /// <summary>
    /// Uses EtatCivilPatient without a null check, so it throws if that member is null. Output has
    /// the form "Numero - Civilite Nom Prenom".
    /// </summary>
    public override string ToString()
    {
      return String.Format("{0} - {1} {2} {3}", EtatCivilPatient.Numero, EtatCivilPatient.Civilite, EtatCivilPatient.Nom, EtatCivilPatient.Prenom);
    }
  }
}
