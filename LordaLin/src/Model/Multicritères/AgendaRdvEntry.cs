/*
 * A row of the multi-criteria appointment list. The explicit conversion from Rdv copies the
 * schedule fields, the observation text and the basic client fields. FillPatientData can then
 * overwrite the identity fields and add birth date, address, email and SMS status from a PatientV3
 * record. DateRdv and HeureRdv are derived from DateHeureRdv when read. TypeActeStr joins the act
 * labels in TypesActeInfos into one multi-line text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

using PeltaTro.EntitiesV3;

namespace LordaLin.Model.Multicritères
{
    public class AgendaRdvEntry
    {
        /// <summary>
        /// Starts true, so a new entry is shown until a caller hides it.
        /// </summary>
        public bool Visible { get; set; } = true;

        /// <summary>
        /// Both lists start empty rather than null, so TypeActeStr can read Count without a null
        /// check.
        /// </summary>
        public List<AgendaCouleurV3> TypesActeCouleurV3 { get; set; } = new List<AgendaCouleurV3>();
        public List<AgendaCouleurActe> TypesActeInfos { get; set; } = new List<AgendaCouleurActe>();

        public System.UInt32 Cabinet { get; set; }
        public byte Fauteuil { get; set; }
        public DateTime? DateHeureRdv { get; set; }
        /// <summary>
        /// Both return null when DateHeureRdv is null; otherwise, for example, 14:05 on a given day
        /// gives that day at midnight and "14:05".
        /// </summary>
        public DateTime? DateRdv { get => DateHeureRdv?.Date; }
        public string HeureRdv { get => DateHeureRdv?.ToString("HH:mm"); }
        public int TypeActe { get; set; }

        /// <summary>
        /// Puts a line break after every act label except the last, so two labels "A" and "B" give
        /// "A", a newline, then "B". An empty list gives an empty string.
        /// </summary>
        public string TypeActeStr
        {
            get
            {
                var res = new System.Text.StringBuilder();
                if (TypesActeInfos.Count > 0)
                {
                    foreach (AgendaCouleurActe action in TypesActeInfos)
                    {
                        if (TypesActeInfos.IndexOf(action) == TypesActeInfos.Count - 1)
                            res.Append(action.Acte);
                        else
                            res.AppendLine(action.Acte);
                    }
                }
                return res.ToString();
            }
        }

        public EnumRdvFlags Statut { get; set; }
        public string Observations { get; set; }

        public ushort Duree { get; set; }

        public uint? IDPatient { get; set; }
        public string NomPatient { get; set; }
        public string PrenomPatient { get; set; }
        public DateTime? DateNaissance { get; set; }
        public string CodePostal { get; set; }
        public string Ville { get; set; }
        public string Telephone { get; set; }
        public bool IsSMS { get; set; }
        public string Email { get; set; }

        public bool FillPatientData(PatientV3 patientV3)
        {
            this.NomPatient = patientV3.Nom;
            this.PrenomPatient = patientV3.Prenom;
            // Birth date stays null when the client record is missing, has no birth date, or holds
            // DateTime.MinValue.
            this.DateNaissance = patientV3.Client?.DateNaissance == null || patientV3.Client?.DateNaissance == DateTime.MinValue ? null : patientV3.Client?.DateNaissance;
            this.CodePostal = patientV3.CodePostal;
            this.Ville = patientV3.Ville;
            this.Telephone = patientV3.TelephoneSMS;
            // SMS is treated as possible exactly when the SMS phone number is non-empty.
            this.IsSMS = !string.IsNullOrEmpty(this.Telephone);
            this.Email = patientV3.Client2?.Email;

            // Always returns true.
            return true;
        }

        /// <summary>
        /// Fills only the fields Rdv carries; birth date, postal code, town, email and IsSMS stay
        /// unset until FillPatientData runs.
        /// </summary>
        public static explicit operator AgendaRdvEntry(Rdv rdv)
        {
            var agendaRdv = new AgendaRdvEntry()
            {
                Cabinet = rdv.NumeroCabinet,
                Fauteuil = rdv.NumeroFauteuil,
                DateHeureRdv = rdv.DateRdv,
                TypeActe = rdv.Colors,
                Statut = rdv.RdvFlags
            };

            System.Text.StringBuilder resText = new System.Text.StringBuilder();
            // AppendLine adds a line terminator, so Observations always ends with one; a null
            // observation yields just the terminator.
            resText.AppendLine(rdv.Observation);
            agendaRdv.Observations = resText.ToString();
            agendaRdv.Duree = rdv.Duree;

            // A client number of zero is stored as a null IDPatient.
            agendaRdv.IDPatient = rdv.NumeroClient == 0 ? (uint?)null : rdv.NumeroClient;
            agendaRdv.NomPatient = rdv.NomClient;
            agendaRdv.PrenomPatient = rdv.PrenomClient;
            agendaRdv.Telephone = rdv.TelephoneSMS;

            return agendaRdv;
        }
    }

    public class MyObject
    {
    }
}
