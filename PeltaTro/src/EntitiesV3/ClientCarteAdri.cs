/*
 * Gathers a patient's stored records into one ClientCarteAdri aggregate and derives two lighter
 * views from it through explicit conversions: ContactShortCut for contact updates and AssureData
 * for insured-person details. Each view picks its fields from either the base Client record or the
 * card-derived Client2 data. Contacts is built on first read and then cached. DeepCopy copies
 * every nested record, so the copy can be edited without touching the source.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Numerics;
using Newtonsoft.Json;

namespace PeltaTro.EntitiesV3
{
  /// <summary>
  /// Contact simplifié pour une MAJ rapide des coordonnées du client.
  /// </summary>
  public class ContactShortCut
  {
    public string Adresse1 { get; set; }
    public string Adresse2 { get; set; }
    public string CodePostal { get; set; }
    public string Ville { get; set; }
    public string Civ { get; set; }
    public string Nom { get; set; }
    public string Prenom { get; set; }
    public string Telephone { get; set; }
    public string TelephoneSMS { get; set; }
    public string Email { get; set; }

    public ContactShortCut DeepCopy()
    {
      return (ContactShortCut)MemberwiseClone();
    }
    /// <summary>
    /// A null input gives null. Email is null when Client2 is null, while Client is read without a
    /// null check and so must be set.
    /// </summary>
    public static explicit operator ContactShortCut(PatientV3 p)
    {
      if (p == null)
      {
        return null;
      }
      return new ContactShortCut
      {
        Adresse1 = p.Adresse1,
        Adresse2 = p.Adresse2,
        Civ = p.Civ,
        CodePostal = p.CodePostal,
        TelephoneSMS = p.TelephoneSMS,
        Nom = p.Nom,
        Prenom = p.Prenom,
        Ville = p.Ville,
        Email = p.Client2?.Email,
        Telephone = p.Client.TelephonePerso
      };
    }
    /// <summary>
    /// A null input gives null. Otherwise Client and its EtatCivil must be set, because civility,
    /// postal code and town come from them.
    /// </summary>
    public static explicit operator ContactShortCut(ClientCarteAdri p)
    {
      if (p == null)
      {
        return null;
      }
      // Each address line prefers the card beneficiary's value and falls back to Client's when
      // that value is null, empty or whitespace. For example, a beneficiary Adresse1 of "  "
      // yields Client.Adresse1.
      string adr1 = p.Client2?.BeneficiaireSV?.Adresse1;
      if (string.IsNullOrWhiteSpace(adr1) && string.IsNullOrWhiteSpace(adr1))
      {
        adr1 = p?.Client?.Adresse1;
      }
      string adr2 = p.Client2?.BeneficiaireSV?.Adresse2;
      if (string.IsNullOrWhiteSpace(adr2) && string.IsNullOrWhiteSpace(adr2))
      {
        adr2 = p?.Client?.Adresse2;
      }
      // Name and first name come from Client2.EtatCivilPatient whenever Client2 exists, and from
      // Client.EtatCivil otherwise. Phone, SMS number and email are set to empty strings, not
      // null.
      return new ContactShortCut
      {
        Adresse1 = adr1,
        Adresse2 = adr2,
        Civ = p.Client.EtatCivil.Civilite,
        CodePostal = p.Client.CodePostal,
        TelephoneSMS = "",
        Nom = p.Client2 != null ? p.Client2.EtatCivilPatient.Nom : p.Client.EtatCivil.Nom,
        Prenom = p.Client2 != null ? p.Client2.EtatCivilPatient.Prenom : p.Client.EtatCivil.Prenom,
        Ville = p.Client.Ville,
        Email = "",
        Telephone = ""
      };
    }
  }

  public class AssureData
  {
    public string Civ { get; set; }
    public string Name { get; set; }
    public string BirthName { get; set; }
    public string FirstName { get; set; }
    public DateTime BirthDay { get; set; }
    public string Adress { get; set; }
    public string AdressComplement { get; set; }
    public string PostalCode { get; set; }
    public string City { get; set; }

    public AssureData DeepCopy()
    {
      return (AssureData)MemberwiseClone();
    }
    /// <summary>
    /// Returns null when p or Client2 is null. BirthName is taken from EtatCivilPatient.Nom and
    /// Name from the beneficiary's usual name, while the birthday and address come from Client.
    /// </summary>
    public static explicit operator AssureData(ClientCarteAdri p)
    {
      if (p == null || p.Client2 == null)
      {
        return null;
      }
      return new AssureData
      {
        Civ = p.Client2.EtatCivilPatient.Civilite,
        Name = p.Client2.BeneficiaireSV.NomUsuel,
        BirthDay = p.Client.DateNaissance,
        FirstName = p.Client2.EtatCivilPatient.Prenom,
        BirthName = p.Client2.EtatCivilPatient.Nom,
        Adress = p.Client.Adresse1,
        AdressComplement = p.Client.Adresse2,
        PostalCode = p.Client.CodePostal,
        City = p.Client.Ville,
      };
    }

  }


  public class ClientCarteAdri
  {
    private ContactShortCut _contact;
    //              Client1                     t_Client;
    [CaldelixConversion("Client1")]
    public ClientV3 Client { get; set; }

    //              Client2                     t_Client2;
    [CaldelixConversion("Client2")]
    public Client2FixeV3 Client2 { get; set; }

    //              MutDef                      t_ClientMutuelle;
    [CaldelixConversion("MutDef")]
    public ClientMutuelleV3 ClientMut { get; set; }

    //              Droits                      t_PeriodeDroitsV3;
    [CaldelixConversion("Droits")]
    public PeriodeDroitsV3 PeriodeDroits { get; set; }

    //              cVitale                     t_VitalePatient;
    [CaldelixConversion("cVitale")]
    public VitalePatientV3 CarteVitale { get; set; }

    //              sPeriodesMaternite          t_MaterniteDroits;
    [CaldelixConversion("sPeriodesMaternite")]
    public MaternitePeriodesSV PeriodesMaternite { get; set; }

    //              Attest_AMC                  t_Attest_AMC;
    [CaldelixConversion("Attest_AMC")]
    public AttestationAMCV3 AttestationAMC { get; set; }

    //              NoAttestation               int;
    [CaldelixConversion("NoAttestation")]
    public int NoAttestation { get; set; }

    private string _insc = "";
    [MaxLength(22)]
    [CaldelixConversion("INSC")]
    public string ISNC
    {
      get
      {
        return _insc;
      }
      set
      {
        // A 20-character numeric value gets the two-digit key 97 minus (value mod 97). For
        // example, 100 written as 20 digits gives 100 mod 97 = 3 and key 94, so 22 characters are
        // stored, matching MaxLength(22). Any other value is stored unchanged, so writing back an
        // already keyed value does not add a second key.
        BigInteger insc;
        if (value.Length == 20 && BigInteger.TryParse(value, out insc))
        {
          BigInteger cleINSC = (BigInteger)97 - (insc % (BigInteger)97);
          _insc = value + cleINSC.ToString("00");
        }
        else
        {
          _insc = value;
        }
      }
    }
    public AssureData Assure { get; set; }

    /// <summary>
    /// The first read converts this aggregate and caches the result. Later changes to Client or
    /// Client2 do not reach the view until it is set again.
    /// </summary>
    public ContactShortCut Contacts
    {
      get
      {
        return _contact ?? (_contact = (ContactShortCut)this);
      }
      set
      {
        _contact = value;
      }
    }

    public ClientCarteAdri DeepCopy()
    {
      ClientCarteAdri ret = (ClientCarteAdri)MemberwiseClone();
      ret.Client = Client?.DeepCopy();
      ret.Client2 = Client2?.DeepCopy();
      ret.ClientMut = ClientMut?.DeepCopy();
      ret.PeriodeDroits = PeriodeDroits?.DeepCopy();
      ret.CarteVitale = CarteVitale?.DeepCopy();
      ret.PeriodesMaternite = PeriodesMaternite?.DeepCopy();
      ret.AttestationAMC = AttestationAMC?.DeepCopy();
      ret.Assure = Assure?.DeepCopy();
      // Reading Contacts here builds and caches the source's view if it was still null. The copy
      // then receives its own clone of that view.
      ret.Contacts = Contacts?.DeepCopy();
      return ret;
    }
  }
}
