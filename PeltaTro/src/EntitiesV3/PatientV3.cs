/*
 * Presents a patient as one object over several parallel records (ClientV3, Client2V3, Client3V3,
 * Client4V3, ClientMutuelleV3) that hold overlapping copies of the same data. Setters write one
 * value into every record with a slot for it, creating missing records or sub-objects along the
 * way. Several getters read Client3 first and fall back to Client2's beneficiary or Client when
 * the preferred copy is blank. The constructor creates the five records, so getters that
 * dereference Client directly work on a fresh instance. TelephoneSMS uses Client.EnvoiSMS to
 * choose which of three phone slots holds the SMS number, and may set it while being read.
 */
using System;
using System.Collections.Generic;
using PeltaTro.Helpers;

namespace PeltaTro.EntitiesV3
{
    public class PatientV3
    {
        /// <summary>
        /// The getter reads only Client.CheckSum, while the setter copies one value into the check
        /// fields of all four client records. Reading back therefore assumes those four copies were
        /// last written together through this setter.
        /// </summary>
        public ushort? Check
        {
            get { return Client?.CheckSum; }
            set
            {
                // A null assignment generates a value instead of clearing the field.
                // Random.Next(1, 65535) excludes its upper bound, so the result lies in 1..65534
                // and is never 0.
                if (value == null)
                {
                    Random rnd = new Random();
                    value = (ushort)rnd.Next(1, 65535);
                }
                var tclient = Client ?? new ClientV3();
                Client = tclient;
                tclient.CheckSum = (ushort)value;

                var tClient3 = Client3 ?? new Client3V3();
                Client3 = tClient3;
                tClient3.jwCheck = (ushort)value;

                var tClient2 = Client2 ?? new Client2V3();
                Client2 = tClient2;
                tClient2.jwCheck = (ushort)value;

                var tClient4 = Client4 ?? new Client4V3();
                Client4 = tClient4;
                tClient4.jwCheck = (ushort)value;
            }
        }

        public ClientV3 Client { get; set; }

        public Client2V3 Client2 { get; set; }

        public Client3V3 Client3 { get; set; }

        public Client4V3 Client4 { get; set; }

        public ClientMutuelleV3 ClientMut { get; set; }

        public AttestationAMCV3 AttestationAMC { get; set; }

        public List<SoinV3> Soins { get; set; }

        public List<Rdv> Rdvs { get; set; }

        /// <summary>
        /// The read order is Client3, then Client2's BeneficiaireSV, then Client. A blank or
        /// whitespace-only value at one level falls through to the next, so a Client3 value of " "
        /// is skipped.
        /// </summary>
        public string Adresse1
        {
            get
            {
                var result = Client3?.Adresse1;
                if (string.IsNullOrWhiteSpace(result))
                {
                    result = Client2?.BeneficiaireSV?.Adresse1;
                    if (string.IsNullOrWhiteSpace(result))
                        result = Client?.Adresse1;
                }
                return result;
            }
            set
            {
                // Null becomes an empty string, so the three copies written below are never null.
                // A later read of all-empty copies still returns "".
                if (value == null)
                    value = string.Empty;

                var tclient = Client ?? new ClientV3();
                Client = tclient;
                tclient.Adresse1 = value;

                var tClient3 = Client3 ?? new Client3V3();
                Client3 = tClient3;
                tClient3.Adresse1 = value;

                var tClient2 = Client2 ?? new Client2V3();
                Client2 = tClient2;
                // BeneficiaireSV is created on demand because the constructor creates Client2 but
                // not its beneficiary.
                var tBen = Client2.BeneficiaireSV ?? new BeneficiaireV3();
                Client2.BeneficiaireSV = tBen;
                tBen.Adresse1 = value;
            }
        }
        /// <summary>
        /// Uses the same three-level fallback and three-way write as Adresse1, applied to the
        /// second address line.
        /// </summary>
        public string Adresse2
        {
            get
            {
                var result = Client3?.Adresse2;
                if (string.IsNullOrWhiteSpace(result))
                {
                    result = Client2?.BeneficiaireSV?.Adresse2;
                    if (string.IsNullOrWhiteSpace(result))
                        result = Client?.Adresse2;
                }
                return result;
            }
            set
            {
                if (value == null)
                    value = string.Empty;

                var tclient = Client ?? new ClientV3();
                Client = tclient;
                tclient.Adresse2 = value;

                var tClient3 = Client3 ?? new Client3V3();
                Client3 = tClient3;
                tClient3.Adresse2 = value;

                var tClient2 = Client2 ?? new Client2V3();
                Client2 = tClient2;
                var tBen = Client2.BeneficiaireSV ?? new BeneficiaireV3();
                Client2.BeneficiaireSV = tBen;
                tBen.Adresse2 = value;
            }
        }

        /// <summary>
        /// The getter checks Client3 then Client, skipping Client2. The setter writes the postal
        /// code into Client and Client3, and into Client2's beneficiary only as part of the
        /// combined Adresse5 line.
        /// </summary>
        public string CodePostal
        {
            get
            {
                var result = Client3?.CodePostal;
                if (string.IsNullOrWhiteSpace(result))
                    result = Client?.CodePostal;
                return result;
            }
            set
            {
                if (value == null)
                    value = string.Empty;

                var tclient = Client ?? new ClientV3();
                Client = tclient;
                tclient.CodePostal = value;

                var tClient3 = Client3 ?? new Client3V3();
                Client3 = tClient3;
                tClient3.CodePostal = value;

                var tClient2 = Client2 ?? new Client2V3();
                Client2 = tClient2;
                var tBen = Client2.BeneficiaireSV ?? new BeneficiaireV3();
                Client2.BeneficiaireSV = tBen;
                // Adresse5 is rebuilt from the new code and the current Ville (Client.Ville). For
                // example, code "75001" with Ville "Paris" gives "75001 Paris". If Ville is null,
                // the concatenation treats it as empty and gives "75001 " with a trailing space.
                tBen.Adresse5 = value + " " + Ville;
            }
        }

        /// <summary>
        /// Ville is read from Client only, and Client3 receives no copy in the setter.
        /// </summary>
        public string Ville
        {
            get
            {
                return Client?.Ville;
            }
            set
            {
                if (value == null)
                    value = string.Empty;

                var tclient = Client ?? new ClientV3();
                Client = tclient;
                tclient.Ville = value;

                var tClient2 = Client2 ?? new Client2V3();
                Client2 = tClient2;
                var tBen = Client2.BeneficiaireSV ?? new BeneficiaireV3();
                Client2.BeneficiaireSV = tBen;
                // Adresse5 is rebuilt from the CodePostal getter (Client3 first, then Client) and
                // the new city. Since both setters rebuild the line from current values, setting
                // code then city or city then code leaves the same final Adresse5.
                tBen.Adresse5 = CodePostal + " " + value;
            }
        }

        /// <summary>
        /// The getter uses IsNullOrEmpty, not IsNullOrWhiteSpace, so a whitespace-only civilité in
        /// Client3 is returned as is. Client2's EtatCivilPatient is written by the setter but never
        /// read here.
        /// </summary>
        public string Civ
        {
            get
            {
                var result = Client3?.Patient?.Civilite;
                if (string.IsNullOrEmpty(result))
                    result = Client?.EtatCivil?.Civilite;
                return result;
            }
            set
            {
                if (value == null)
                    value = string.Empty;
                var client = Client ?? new ClientV3();
                Client = client;
                var etatCivil = Client.EtatCivil ?? new EtatCivilV3();
                client.EtatCivil = etatCivil;
                etatCivil.Civilite = value;

                var client3 = Client3 ?? new Client3V3();
                Client3 = client3;
                var patient = Client3.Patient ?? new EtatCivil3V3();
                client3.Patient = patient;
                patient.Civilite = value;

                var client2 = Client2 ?? new Client2V3();
                Client2 = client2;
                var patientv2 = Client2.EtatCivilPatient ?? new EtatCivil2V3();
                client2.EtatCivilPatient = patientv2;
                patientv2.Civilite = value;
            }
        }

        public string Nom
        {
            get
            {
                var result = Client3?.Patient?.Nom;
                if (string.IsNullOrEmpty(result))
                    result = Client?.EtatCivil?.Nom;
                return result;
            }
            set
            {
                if (value == null)
                    value = string.Empty;
                // ToUpper uses the current culture, so all three copies store the name in
                // capitals. A read returns the capitalised form even when set in lower case.
                var valUp = value.ToUpper();

                var client = Client ?? new ClientV3();
                Client = client;
                var etatCivil = Client.EtatCivil ?? new EtatCivilV3();
                client.EtatCivil = etatCivil;
                etatCivil.Nom = valUp;

                var client3 = Client3 ?? new Client3V3();
                Client3 = client3;
                var patient = Client3.Patient ?? new EtatCivil3V3();
                client3.Patient = patient;
                patient.Nom = valUp;

                var client2 = Client2 ?? new Client2V3();
                Client2 = client2;
                var patientv2 = Client2.EtatCivilPatient ?? new EtatCivil2V3();
                client2.EtatCivilPatient = patientv2;
                patientv2.Nom = valUp;
            }
        }

        public string Prenom
        {
            get
            {
                var result = Client3?.Patient?.Prenom;
                if (string.IsNullOrEmpty(result))
                    result = Client?.EtatCivil?.Prenom;
                return result;
            }
            set
            {
                if (value == null)
                    value = string.Empty;
                // ToTitleCase uses the current culture. For example, "jean-pierre" becomes
                // "Jean-Pierre", while a word already written in capitals, such as "JEAN", is left
                // unchanged by TextInfo.ToTitleCase.
                var valUp = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(value);

                var client = Client ?? new ClientV3();
                Client = client;
                var etatCivil = Client.EtatCivil ?? new EtatCivilV3();
                client.EtatCivil = etatCivil;
                etatCivil.Prenom = valUp;

                var client3 = Client3 ?? new Client3V3();
                Client3 = client3;
                var patient = Client3.Patient ?? new EtatCivil3V3();
                client3.Patient = patient;
                patient.Prenom = valUp;

                var client2 = Client2 ?? new Client2V3();
                Client2 = client2;
                var patientv2 = Client2.EtatCivilPatient ?? new EtatCivil2V3();
                client2.EtatCivilPatient = patientv2;
                patientv2.Prenom = valUp;
            }
        }

        /// <summary>
        /// The getter reads only Client.EtatCivil.Numero, but the setter spreads the number to five
        /// places: the three civil-status records, Client4.NumeroPatient and ClientMut.Numero.
        /// </summary>
        public uint? Id
        {
            get { return Client?.EtatCivil?.Numero; }
            set
            {
                // Null and 0 are ignored without error, so assigning 0 leaves the existing number
                // in every copy unchanged rather than clearing it.
                if (value != null && value > 0)
                {
                    var client = Client ?? new ClientV3();
                    Client = client;
                    var etatCivil = Client.EtatCivil ?? new EtatCivilV3();
                    client.EtatCivil = etatCivil;
                    etatCivil.Numero = (uint)value;

                    var client3 = Client3 ?? new Client3V3();
                    Client3 = client3;
                    var patient = Client3.Patient ?? new EtatCivil3V3();
                    client3.Patient = patient;
                    patient.Numero = (uint)value;

                    var client2 = Client2 ?? new Client2V3();
                    Client2 = client2;
                    var patientv2 = Client2.EtatCivilPatient ?? new EtatCivil2V3();
                    client2.EtatCivilPatient = patientv2;
                    patientv2.Numero = (uint)value;

                    var client4 = Client4 ?? new Client4V3();
                    Client4 = client4;
                    client4.NumeroPatient = (uint)value;

                    var clientMut = ClientMut ?? new ClientMutuelleV3();
                    ClientMut = clientMut;
                    clientMut.Numero = (uint)value;
                }
            }
        }

        /// <summary>
        /// Null or empty input is ignored and leaves both copies unchanged. A real value goes to
        /// Client.NumeroClient (which the getter reads) and to Client3.numPerso.
        /// </summary>
        public string FileId
        {
            get { return Client?.NumeroClient; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    var client = Client ?? new ClientV3();
                    Client = client;
                    client.NumeroClient = value;

                    var client3 = Client3 ?? new Client3V3();
                    Client3 = client3;
                    client3.numPerso = value;
                }
            }
        }

        /// <summary>
        /// Client.EnvoiSMS selects the SMS slot: 1 is personal, 2 is work, 3 is the third phone.
        /// For each slot, Client3's copy is preferred when Client3 exists, otherwise Client's (or
        /// Client2.Tel3 for slot 3). Client is dereferenced directly, so it must not be null.
        /// </summary>
        public string TelephoneSMS
        {
            get
            {
                switch (Client.EnvoiSMS)
                {
                    case '\u0001': return Client3 != null ? Client3.Telephone1 : Client.TelephonePerso;
                    case '\u0002': return Client3 != null ? Client3.Telephone2 : Client.TelephoneProf;
                    case '\u0003': return Client3 != null ? Client3.Telephone3 : (Client2?.Tel3);
                    // When no slot is chosen yet, the slots are probed in order 1, 2, 3 with
                    // SimpleTelMobileTesterHelper.IsMobilePhone. The first match is stored in
                    // Client.EnvoiSMS, so this read changes state and later reads take the direct
                    // case. If no slot matches, the result is an empty string and EnvoiSMS is left
                    // as it was.
                    default:

                        var tel1 = Client3 != null ? Client3.Telephone1 : Client.TelephonePerso;
                        if (SimpleTelMobileTesterHelper.IsMobilePhone(tel1))
                        {
                            Client.EnvoiSMS = '\u0001';
                            return tel1;
                        }


                        var tel2 = Client3 != null ? Client3.Telephone2 : Client.TelephoneProf;
                        if (SimpleTelMobileTesterHelper.IsMobilePhone(tel2))
                        {
                            Client.EnvoiSMS = '\u0002';
                            return tel2;
                        }


                        var tel3 = Client3 != null ? Client3.Telephone3 : (Client2?.Tel3);
                        if (SimpleTelMobileTesterHelper.IsMobilePhone(tel3))
                        {
                            Client.EnvoiSMS = '\u0003';
                            return tel3;
                        }

                        return string.Empty;
                }
            }
            // Null becomes an empty string. With a slot already chosen, the value overwrites that
            // slot's two stores (Client3 plus Client, or Client3 plus Client2.Tel3) without
            // checking that the new number is a mobile.
            set
            {
                if (value == null)
                    value = string.Empty;
                switch (Client.EnvoiSMS)
                {
                    case '\u0001':
                        Client3 = Client3 ?? new Client3V3();
                        Client3.Telephone1 = value;

                        Client = Client ?? new ClientV3();
                        Client.TelephonePerso = value;
                        break;
                    case '\u0002':
                        Client3 = Client3 ?? new Client3V3();
                        Client3.Telephone2 = value;

                        Client = Client ?? new ClientV3();
                        Client.TelephoneProf = value;
                        break;
                    case '\u0003':
                        Client3 = Client3 ?? new Client3V3();
                        Client3.Telephone3 = value;

                        Client2 = Client2 ?? new Client2V3();
                        Client2.Tel3 = value;
                        break;
                    // With no slot chosen, the mobile test is applied to the numbers already
                    // stored, not to the incoming value. The first slot whose current number
                    // passes is marked in EnvoiSMS and overwritten.
                    default:
                        if (SimpleTelMobileTesterHelper.IsMobilePhone(Client3 != null ? Client3.Telephone1 : Client.TelephonePerso))
                        {
                            Client.EnvoiSMS = '\u0001';
                            Client3 = Client3 ?? new Client3V3();
                            Client3.Telephone1 = value;

                            Client = Client ?? new ClientV3();
                            Client.TelephonePerso = value;

                        }
                        else if (SimpleTelMobileTesterHelper.IsMobilePhone(Client3 != null ? Client3.Telephone2 : Client.TelephoneProf))
                        {
                            Client.EnvoiSMS = '\u0002';
                            Client3 = Client3 ?? new Client3V3();
                            Client3.Telephone2 = value;

                            Client = Client ?? new ClientV3();
                            Client.TelephoneProf = value;

                        }
                        else if (SimpleTelMobileTesterHelper.IsMobilePhone(Client3 != null ? Client3.Telephone3 : (Client2?.Tel3)))
                        {
                            Client.EnvoiSMS = '\u0003';
                            Client3 = Client3 ?? new Client3V3();
                            Client3.Telephone3 = value;

                            Client2 = Client2 ?? new Client2V3();
                            Client2.Tel3 = value;
                        }
                        else
                        {
                            // If no stored number is a mobile, the work slot is filled when both
                            // its copies are blank. For example, TelephoneProf and Telephone2 both
                            // empty send the value to slot 2 and set EnvoiSMS to 2.
                            if (Client == null || Client3 == null || (string.IsNullOrWhiteSpace(Client.TelephoneProf) && string.IsNullOrWhiteSpace(Client3.Telephone2)))
                            {
                                // on set le telephone professionnel si c'est le cas ou si les deux n'ont pas remplis
                                Client3 = Client3 ?? new Client3V3();
                                Client3.Telephone2 = value;

                                Client = Client ?? new ClientV3();
                                Client.TelephoneProf = value;

                                Client = Client ?? new ClientV3();
                                Client.EnvoiSMS = '\u0002';
                            }
                            else if (Client == null || Client3 == null || (string.IsNullOrWhiteSpace(Client.TelephonePerso) && string.IsNullOrWhiteSpace(Client3.Telephone1)))
                            {//si c'est le telephone perso ou bien si les deux n'ont pas remplis
                                Client3 = Client3 ?? new Client3V3();
                                Client3.Telephone1 = value;

                                Client = Client ?? new ClientV3();
                                Client.TelephonePerso = value;

                                Client = Client ?? new ClientV3();
                                Client.EnvoiSMS = '\u0001';

                            }
                            else//uniquement l'autre
                            {
                                Client3 = Client3 ?? new Client3V3();
                                Client3.Telephone3 = value;

                                Client2 = Client2 ?? new Client2V3();
                                Client2.Tel3 = value;

                                Client = Client ?? new ClientV3();
                                Client.EnvoiSMS = '\u0003';
                            }
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Only the five top-level records are created here. Sub-objects such as EtatCivil,
        /// Patient, EtatCivilPatient and BeneficiaireSV are created later by the setters, and
        /// AttestationAMC, Soins and Rdvs stay null.
        /// </summary>
        public PatientV3()
        {
            Client = new ClientV3();
            Client2 = new Client2V3();
            Client3 = new Client3V3();
            Client4 = new Client4V3();
            ClientMut = new ClientMutuelleV3();
        }
    }
}
