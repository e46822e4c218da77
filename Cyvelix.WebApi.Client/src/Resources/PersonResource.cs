/*
 * A plain person record implementing IDislayablePerson, with extensions that copy every person
 * field from one instance to another and tell whether two instances differ in any of them.
 */
using PeltaTro;
using System.Diagnostics;

namespace Cyvelix.WebApi.Client.Resources
{
    [DebuggerDisplay("Civ={Civility} Nom={Name} Prénom={FirstName}")]
    public class PersonResource : IDislayablePerson
    {
        public PersonResource() { }

        public int ExternalId { get; set; }
        public string Civility { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string FriendlyName => Civility + " " + Name + " " + FirstName;

        public string Adresse1 { get; set; }

        public string Adresse2 { get; set; }

        public string CodePostal { get; set; }

        public string Ville { get; set; }
    }

    public static class CopyPersonExtensions
    {
        /// <summary>
        /// Copies b into a through a's own setters, so a PersonBaseResource target goes through its
        /// Set logic. FriendlyName is derived and is not copied.
        /// </summary>
        public static void Copy(this IDislayablePerson a, IDislayablePerson b)
        {
            a.Civility = b.Civility;
            a.ExternalId = b.ExternalId;
            a.Name = b.Name;
            a.FirstName = b.FirstName;
            a.PhoneNumber = b.PhoneNumber;
            a.Email = b.Email;
            a.Adresse1 = b.Adresse1;
            a.Adresse2 = b.Adresse2;
            a.CodePostal = b.CodePostal;
            a.Ville = b.Ville;
        }

        /// <summary>
        /// Each field is compared case-sensitively with the current culture. string.Compare treats
        /// two nulls as equal but null as less than "", so null versus empty counts as a change.
        /// Example: Name "A" against "a" means changed.
        /// </summary>
        public static bool HasChangedComparedTo(this IDislayablePerson a, IDislayablePerson b)
        {
            return !(a.ExternalId == b.ExternalId &&
                string.Compare(a.Civility, b.Civility, false) == 0 &&
                string.Compare(a.Name, b.Name, false) == 0 &&
                string.Compare(a.FirstName, b.FirstName, false) == 0 &&
                string.Compare(a.PhoneNumber, b.PhoneNumber, false) == 0 &&
                string.Compare(a.Email, b.Email, false) == 0 &&
                string.Compare(a.Adresse1, b.Adresse1, false) == 0 &&
                string.Compare(a.Adresse2, b.Adresse2, false) == 0 &&
                string.Compare(a.CodePostal, b.CodePostal, false) == 0 &&
                string.Compare(a.Ville, b.Ville, false) == 0);
        }
    }
}
