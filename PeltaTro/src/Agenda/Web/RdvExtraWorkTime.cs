/*
 * Time span tied to a Fauteuil, with a nullable end, an IsClosed flag and an optional SpecialDay
 * link; it derives from WebBaseModel.
 */
using System;

namespace PeltaTro.Agenda.Web
{
    public class RdvExtraWorkTime : WebBaseModel
    {
        public int RdvExtraWorkTimeId { get; set; }
        public DateTime StartsAt { get; set; }
        public DateTime? EndsAt { get; set; }
        public string Title { get; set; }
        public int FauteuilId { get; set; }
        public bool IsClosed { get; set; }
        public int? SpecialDayId { get; set; }
        public Fauteuil Fauteuil { get; set; }
        public SpecialDay SpecialDay { get; set; }
    }
}
