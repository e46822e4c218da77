/*
 * Ties a Fauteuil and an RdvType to a JourSemaine, with an optional start and end time and a
 * WeekUsedKind value in ZoneApplicationWeek.
 */
using System;

namespace PeltaTro.Agenda.Web
{
    public class RdvZoneActe : WebBaseModel
    {
        public int RdvZoneActeId { get; set; }
        public int FauteuilId { get; set; }
        public Fauteuil Fauteuil { get; set; }
        public string Nom { get; set; }
        public int RdvTypeId { get; set; }
        public RdvType RdvType { get; set; }
        public short JourSemaine { get; set; }
        public DateTime? DebutZone { get; set; }
        public DateTime? FinZone { get; set; }
        public WeekUsedKind ZoneApplicationWeek { get; set; }
    }
}
