/*
 * Pairs an id and a JaRdvStatus value with a description, and unlike most types here does not
 * derive from WebBaseModel.
 */
namespace PeltaTro.Agenda.Web
{
    public class RdvService
    {
        public int RdvServiceId { get; set; }
        public JaRdvStatus Status { get; set; }
        public string Description { get; set; }
    }
}
