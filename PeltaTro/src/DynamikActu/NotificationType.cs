/*
 * Lists notification kinds; Ajout is 0, hence the default value.
 */
namespace PeltaTro.DynamikActu
{
    public enum NotificationType
    {
        Ajout,
        Modification,
        Suppression
    }
}
