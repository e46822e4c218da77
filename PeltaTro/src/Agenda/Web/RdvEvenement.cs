/*
 * Record deriving from WebBaseModel, tied to a required FauteuilId and to an optional PraticienId,
 * PatientId, recurrence and SMS reminder. It carries start and end times, a status and flags. The
 * constructor creates empty RdvTypes and SmsItems lists.
 */
using System;
using System.Collections.Generic;

namespace PeltaTro.Agenda.Web
{
    public class RdvEvenement : WebBaseModel
    {

        public RdvEvenement()
        {
            // Both flags already default to false, so this line only makes that explicit.
            EstUrgence = EstAllDay = false;
            RdvTypes = new List<RdvType>();
            SmsItems = new List<SmsItem>();
        }

        public int RdvEvenementId { get; set; }
        public int? PraticienId { get; set; }
        public Praticien Praticien { get; set; }
        public int FauteuilId { get; set; }
        public Fauteuil Fauteuil { get; set; }
        public RdvEvenementRecurrence RdvEvenementRecurrence { get; set; }
        public int? PatientId { get; set; }
        public Patient Patient { get; set; }
        /// <summary>
        /// Civilite, Nom, Prenom and Telephone sit on the record itself, so they can be filled when
        /// PatientId is null.
        /// </summary>
        public string Civilite { get; set; }
        public string Nom { get; set; }
        public string Prenom { get; set; }
        public string Telephone { get; set; }
        /// <summary>
        /// DateRv and EndRv are non-nullable, so an unset record holds DateTime.MinValue in both.
        /// </summary>
        public DateTime DateRv { get; set; }
        public DateTime EndRv { get; set; }
        public bool? EstPeriodique { get; set; }
        public int? SerieId { get; set; }
        public int? RdvEvtOrigineId { get; set; }
        public string Observation { get; set; }
        public short? Categorie { get; set; }
        public short? Nature { get; set; }
        public JaRdvStatus? RdvStatus { get; set; }
        public bool EstRappelSMS { get; set; }
        public string ExterneId { get; set; }
        public bool EstUrgence { get; set; }
        public bool EstAllDay { get; set; }
        public IList<RdvType> RdvTypes { get; set; }

        /// <summary>
        /// SmsReminderId and SmsReminder point to a single SmsItem, separate from the SmsItems
        /// list.
        /// </summary>
        public int? SmsReminderId { get; set; }
        public virtual SmsItem SmsReminder { get; set; }

        public virtual IList<SmsItem> SmsItems { get; set; }
    }
}
