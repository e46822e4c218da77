/*
 * Belongs to exactly one Country through the non-nullable CountryId, mirrored by the Country.Zones
 * list.
 */
namespace PeltaTro.Agenda.Web
{
    public class Zone
    {
        public int ZoneId { get; set; }
        public int CountryId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public virtual Country Country { get; set; }
    }
}
