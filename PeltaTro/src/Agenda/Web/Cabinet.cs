/*
 * Data holder keyed by a Guid, with an optional migration date, a time-zone id string and its
 * Praticien list, which the constructor creates empty; WebBaseModel adds the shared audit fields.
 */
using System;
using System.Collections.Generic;

namespace PeltaTro.Agenda.Web
{
    public class Cabinet : WebBaseModel
    {
        public Cabinet()
        {
            Praticiens = new List<Praticien>();
        }

        public System.Guid CabinetGuid { get; set; }
        public DateTime? DateMigration { get; set; }
        public string TimeZoneId { get; set; }
        public IList<Praticien> Praticiens { get; set; }
    }
}
