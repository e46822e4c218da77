/*
 * Copies chosen groups of fields from one ClientCarteAdri into another in place, with the groups
 * given as a combinable Part flag set. Each group is tested independently, so several can be
 * copied in one call. Payeur is declared but no block tests it, so it copies nothing.
 */
using PeltaTro.EntitiesV3;
using System;
namespace LordaLin.Extension
{
    public static class ClientCarteAdriExtension
    {
        [Flags]
        public enum Part
        {
            Adress = 0x1,
            Id = 0x2,
            Payeur = 0x4,
            Contact = 0x8,
        }
       
        /// <summary>
        /// Writes straight into CResult's existing nested objects. For each requested group, the
        /// nested Client, Client2, Contacts and EtatCivil objects it touches must be non-null on
        /// both sides, or the dereference throws NullReferenceException.
        /// </summary>
        public static void FillWith(this ClientCarteAdri CResult, ClientCarteAdri source, Part section)
        {
            if ((section & Part.Adress) == Part.Adress)
            {
                CResult.Client.Adresse1 = source.Client.Adresse1;
                CResult.Client.Adresse2 = source.Client.Adresse2;
                CResult.Client.CodePostal = source.Client.CodePostal;
                CResult.Client.Ville = source.Client.Ville;
                // Adress Correspond au Contact
                CResult.Contacts.Adresse1 = source.Contacts.Adresse1;
                CResult.Contacts.Adresse2 = source.Contacts.Adresse2;
                CResult.Contacts.CodePostal = source.Contacts.CodePostal;
                CResult.Contacts.Ville = source.Contacts.Ville;
            }

            // Id copies civility, last name and first name for the client, for the patient held in
            // Client2 and for the contact.
            if ((section & Part.Id) == Part.Id)
            {
                CResult.Client.EtatCivil.Civilite = source.Client.EtatCivil.Civilite;
                CResult.Client.EtatCivil.Nom = source.Client.EtatCivil.Nom;
                CResult.Client.EtatCivil.Prenom = source.Client.EtatCivil.Prenom;
                CResult.Client2.EtatCivilPatient.Civilite = source.Client2.EtatCivilPatient.Civilite;
                CResult.Client2.EtatCivilPatient.Nom = source.Client2.EtatCivilPatient.Nom;
                CResult.Client2.EtatCivilPatient.Prenom = source.Client2.EtatCivilPatient.Prenom;
                CResult.Contacts.Nom = source.Contacts.Nom;
                CResult.Contacts.Prenom = source.Contacts.Prenom;
                CResult.Contacts.Civ = source.Contacts.Civ;
            }

            // Contact covers only the SMS phone, email and phone. The contact's postal address
            // comes with Adress instead.
            if ((section & Part.Contact) == Part.Contact)
            {
                CResult.Contacts.TelephoneSMS = source.Contacts.TelephoneSMS;
                CResult.Contacts.Email = source.Contacts.Email;
                CResult.Contacts.Telephone = source.Contacts.Telephone;
            }
        }
    }
}
