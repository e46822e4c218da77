/*
 * Person contract: integer ExternalId, civility, name, first name, phone, email, two address
 * lines, postal code and town, all settable.
 */
namespace PeltaTro
{
    public interface IPerson
    {
        int ExternalId { get; set; }
        string Civility { get; set; }
        string Name { get; set; }
        string FirstName { get; set; }
        string PhoneNumber { get; set; }
        string Email { get; set; }
        string Adresse1 { get; set; }
        string Adresse2 { get; set; }
        string CodePostal { get; set; }
        string Ville { get; set; }
    }
}
