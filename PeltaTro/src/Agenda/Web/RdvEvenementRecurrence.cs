/*
 * Holds recurrence parameters as short fields with a start date and an optional end date, and
 * lists the linked RdvEvenement entries, which the constructor creates empty.
 */
using System;
using System.Collections.Generic;

namespace PeltaTro.Agenda.Web
{
    public class RdvEvenementRecurrence : WebBaseModel
    {
        public RdvEvenementRecurrence()
        {
            RdvEvenements = new List<RdvEvenement>();
        }

        public int RdvEvenementRecurrenceId { get; set; }
        public DateTime DebutPeriodicite { get; set; }
        public short PlagePeriodicite { get; set; }
        public short NombreOccurence { get; set; }
        /// <summary>
        /// FinPeriodicite is nullable while NombreOccurence is a plain short, so an unset end is
        /// null but an unset count is 0.
        /// </summary>
        public DateTime? FinPeriodicite { get; set; }
        public short TypePeriodicite { get; set; }
        public short JourSemaine { get; set; }
        public short SemaineMois { get; set; }
        public short NumeroJour { get; set; }
        public short NumeroMois { get; set; }
        public IList<RdvEvenement> RdvEvenements { get; set; }
    }
}
