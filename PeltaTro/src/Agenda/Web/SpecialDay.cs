/*
 * Self-referencing record in which GroupId and Group point to a parent SpecialDay and InGroup
 * holds its children. Optional CountryId and ZoneId tie it to a Country and a Zone. InGroup is not
 * created by the constructor, so it can be null.
 */
using System;
using System.Collections.Generic;

namespace PeltaTro.Agenda.Web
{
    public class SpecialDay
    {
        public SpecialDay() { }

        public int SpecialDayId { get; set; }
        public int? CountryId { get; set; }
        public int? ZoneId { get; set; }
        public DateTime? StartsAt { get; set; }
        public DateTime? EndsAt { get; set; }
        public int? GroupId { get; set; }
        public string Rule { get; set; }
        public bool? IsHoliday { get; set; }
        public string Description { get; set; }
        public SpecialDay Group { get; set; }
        public Country Country { get; set; }
        public Zone Zone { get; set; }
        public virtual ICollection<SpecialDay> InGroup { get; set; }
    }
}
