/*
 * Holds an id, ISO code and description plus the Zone list, which the constructor creates empty so
 * a new instance never starts with a null list.
 */
using System.Collections.Generic;

namespace PeltaTro.Agenda.Web
{
    public class Country
    {
        public Country()
        {
            Zones = new List<Zone>();
        }

        public int CountryId { get; set; }
        public string IsoCode { get; set; }
        public string Description { get; set; }

        public virtual IList<Zone> Zones { get; set; }
    }
}
