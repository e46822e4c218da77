/*
 * An explicit cast converts a PatientV3 into a PatientResource, choosing the phone number,
 * inferring the sex and mapping identity, address and birth date fields.
 */
using PeltaTro;
using PeltaTro.EntitiesV3;
using Newtonsoft.Json;
using System;

namespace Cyvelix.WebApi.Client.Resources
{
    public class PatientResource : PersonBaseResource
    {
        public int PatientId { get; set; }
        public DateTime? DateNaissance { get; set; }

        public string NumSS { get; set; }

        public string Sex { get; set; }

        public static explicit operator PatientResource(PatientV3 p)
        {
            // EnvoiSMS picks the number: 1 gives TelephonePerso, 2 gives TelephoneProf, 3 gives
            // Client2.Tel3 (null without Client2), and any other value gives an empty string.
            int envoiSms = p.Client.EnvoiSMS;
            string text = "";
            if (envoiSms == 1)
            {
                text = p.Client.TelephonePerso;
            }
            else if (envoiSms == 2)
            {
                text = p.Client.TelephoneProf;
            }
            else if (envoiSms == 3)
            {
                text = p.Client2?.Tel3;
            }
            // A patient without a name makes the cast throw, so callers converting lists must
            // handle it.
            if (string.IsNullOrWhiteSpace(p.Client.EtatCivil.Nom))
            {
                throw new ArgumentException("Le patient " + p.Client.EtatCivil.Numero + " n'a pas de nom défini");
            }
            string sex = "";
            // A civility starting with 'm' gives M, unless its second letter is 'm' or 'l'.
            // Example: "Mme" or "Mlle" gives F, and "M." gives M.
            if ( !string.IsNullOrWhiteSpace(p.Client.EtatCivil.Civilite) 
                && p.Client.EtatCivil.Civilite.Length > 0
                && p.Client.EtatCivil.Civilite.ToLower()[0] == 'm')
            {
                sex = "M";
                if (p.Client.EtatCivil.Civilite.Length > 1)
                {
                    if (p.Client.EtatCivil.Civilite.ToLower()[1] == 'm' || p.Client.EtatCivil.Civilite.ToLower()[1] == 'l')
                    {
                        sex = "F";
                    }
                }
            }

            // This fallback applies only when the civility gave nothing: a NumeroSS starting with
            // "2" gives F, and any other non-blank value gives M. When both are blank, the sex
            // stays empty.
            if (string.IsNullOrWhiteSpace(sex) && !string.IsNullOrWhiteSpace(p.Client.NumeroSS))
            {
                if (p.Client.NumeroSS.StartsWith("2"))
                {
                    sex = "F";
                }
                else
                {
                    sex = "M";
                }
            }

            // DateTime.MinValue marks an unknown birth date and is turned into null.
            return new PatientResource
            {
                ExternalId = (int)p.Client.EtatCivil.Numero,
                Civility = p.Client.EtatCivil.Civilite,
                Name = p.Client.EtatCivil.Nom,
                FirstName = p.Client.EtatCivil.Prenom,
                PhoneNumber = text,
                Email = p.Client2?.Email,
                Adresse1 = p.Adresse1,
                Adresse2 = p.Adresse2,
                CodePostal = p.CodePostal,
                Ville = p.Ville,
                DateNaissance = (p.Client.DateNaissance == DateTime.MinValue ? ((DateTime?)null) : p.Client.DateNaissance),
                NumSS = p.Client.NumeroSS,
                Sex = sex                
            };
        }
    }
}
