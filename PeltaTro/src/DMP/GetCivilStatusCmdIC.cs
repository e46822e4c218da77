/*
 * Converts a ClientCarteAdri into the civil-status, extended civil-status and contact-detail
 * shapes sent as JSON. Civil takes its name and gender from the client data, reading gender from
 * EtatCivil.Civilite and falling back to the social security number. ExtendedCivil calls the Civil
 * conversion for its nested part and runs the same gender logic again for its own sex field.
 * ContactDetails copies the contact fields directly. A null input gives null from each conversion.
 */
using System;
using PeltaTro.EntitiesV3;
using PeltaTro.Extensions;
using Newtonsoft.Json;


namespace PeltaTro.DMP
{
    public class Civil
    {
        [JsonProperty("i_gender")]
        public Civ Gender { get; set; }
        [JsonProperty("s_name")]
        public string Name { get; set; }
        [JsonProperty("s_given")]
        public string FirstName { get; set; }

        public static explicit operator Civil(ClientCarteAdri p)
        {
            if (p == null)
                return null;

            // Prefers the name from Client2; Client may be null there, but the later lines
            // dereference Client without checks.
            string name = (p.Client2 != null
                ? p.Client2.BeneficiaireSV.NomUsuel
                : p.Client?.EtatCivil.Nom);

            Civ gender = Civ.Unknown;

            // Gender comes from the lowercased Civilite: a leading m gives Mister, and a second
            // letter m or l turns it to Miss, so "Mme" and "Mlle" give Miss while "M." or "Mr"
            // stay Mister; blank or other text leaves Unknown.
            if (!string.IsNullOrWhiteSpace(p.Client.EtatCivil.Civilite) && p.Client.EtatCivil.Civilite.Length > 0 &&
                p.Client.EtatCivil.Civilite.ToLower()[0] == 'm')
            {
                gender = Civ.Mister;

                if (p.Client.EtatCivil.Civilite.Length > 1)
                {
                    if (p.Client.EtatCivil.Civilite.ToLower()[1] == 'm' || p.Client.EtatCivil.Civilite.ToLower()[1] == 'l')
                        gender = Civ.Miss;
                }
            }

            // Fallback only when the title gave nothing and Client2 holds a non-blank certified
            // NIR: Client.NumeroSS starting with 2 gives Miss, anything else Mister.
            if (gender == Civ.Unknown && !string.IsNullOrWhiteSpace(p.Client2?.BeneficiaireSV.NIRCertifie))
            {
                if (p.Client.NumeroSS.StartsWith("2"))
                    gender = Civ.Miss;
                else
                    gender = Civ.Mister;
            }

            // The first name comes from Contacts, not from Client or Client2.
            return new Civil { FirstName = p.Contacts.Prenom, Name = name, Gender = gender };
        }

    }

    public class ExtendedCivil
    {
        [JsonProperty("CivilStatus")]
        public Civil Civ { get; set; }
        [JsonProperty("s_birthName")]
        public string BirthName { get; set; }
        [JsonProperty("s_birthDay")]
        public string BirthDay { get; set; }
        [JsonProperty("s_birthCountry")]
        public string BirthCountry { get; set; }
        [JsonProperty("i_sex")]
        public DMPSex Sex { get; set; }

        public static explicit operator ExtendedCivil(ClientCarteAdri p)
        {
            if (p == null)
                return null;

            // Birth date formatted as year, month and day with no separators, so 5 March 1980
            // becomes 19800305.
            string birthDay = p.Client.DateNaissance.ToString("yyyyMMdd");

            DMPSex sex = DMPSex.Unknown;

            if (!string.IsNullOrWhiteSpace(p.Client.EtatCivil.Civilite) && p.Client.EtatCivil.Civilite.Length > 0 &&
                p.Client.EtatCivil.Civilite.ToLower()[0] == 'm')
            {
                sex = DMPSex.Male;

                if (p.Client.EtatCivil.Civilite.Length > 1)
                {
                    if (p.Client.EtatCivil.Civilite.ToLower()[1] == 'm' || p.Client.EtatCivil.Civilite.ToLower()[1] == 'l')
                        sex = DMPSex.Female;
                }
            }

            string country = "";

            // A non-blank certified NIR on Client2 enables both the NumeroSS sex fallback and the
            // birth country lookup; without it the country stays empty.
            if (!string.IsNullOrWhiteSpace(p.Client2?.BeneficiaireSV.NIRCertifie))
            {
                if (sex == DMPSex.Unknown)
                {
                    if (p.Client.NumeroSS.StartsWith("2"))
                        sex = DMPSex.Female;
                    else
                        sex = DMPSex.Male;
                }

                country = p.Client.NumeroSS.ToBirthCountry();
            }

            // BirthName uses Contacts.Nom while the nested Civil name prefers Client2's usual
            // name, so the two can differ; a null country from the lookup becomes an empty string.
            return new ExtendedCivil { Civ = (Civil)p, BirthDay = birthDay, BirthName = p.Contacts.Nom, Sex = sex, BirthCountry = country ?? "" };
        }
    }

    public class ContactDetails
    {
        [JsonProperty("s_mobilePhone")]
        public string MobilePhone { get; set; }
        [JsonProperty("s_landlinePhone")]
        public string LandLinePhone { get; set; }
        [JsonProperty("s_mail")]
        public string Mail { get; set; }
        [JsonProperty("s_address")]
        public string Adress { get; set; }
        [JsonProperty("s_addressComplement")]
        public string AdressComplement { get; set; }
        [JsonProperty("s_postalCode")]
        public string PostalCode { get; set; }
        [JsonProperty("s_city")]
        public string City { get; set; }

        public static explicit operator ContactDetails(ClientCarteAdri p)
        {
            if (p == null)
                return null;

            // Straight field copy from Contacts; TelephoneSMS fills the mobile number and
            // Telephone the landline.
            return new ContactDetails { Adress = p.Contacts.Adresse1, AdressComplement = p.Contacts.Adresse2, PostalCode = p.Contacts.CodePostal, City = p.Contacts.Ville, MobilePhone = p.Contacts.TelephoneSMS, LandLinePhone = p.Contacts.Telephone, Mail = p.Contacts.Email };
        }
    }
}
