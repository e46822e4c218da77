/*
 * Defines a person record whose equality follows its identity and contact fields instead of its
 * reference. Equals sends the other object to one of the two == overloads. A PersonBaseModel is
 * checked by the stricter overload, which adds IsDeleted and CabinetId to the IPerson field check,
 * and GetHashCode reduces the same fields to a hash.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro
{
    public class PersonBaseModel : BaseModel, IPerson
    {
        public int ExternalId { get; set; }
        public string Civility { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string Adresse1 { get; set; }
        public string Adresse2 { get; set; }
        public string CodePostal { get; set; }
        public string Ville { get; set; }

        public override bool Equals(object obj)
        {
            // Null and any object not implementing IPerson are unequal here.
            if (!(obj is IPerson)) 
                return false;

            if ((object)this == obj)
                return true;

            // A PersonBaseModel uses the stricter overload, while any other IPerson is compared on
            // person fields only.
            if(obj as PersonBaseModel != null)
                return this == (PersonBaseModel)obj;

            return this == (IPerson)obj;
        }

        public override int GetHashCode()
        {
            // A positive ExternalId alone makes two persons equal, so it alone is hashed. Otherwise
            // null fields format as empty text, so Name "Doe" and everything else null hashes the
            // string "0Doe". Address fields are not part of the hash.
            if (ExternalId > 0)
                return ExternalId.GetHashCode();

            return string.Format("{0}{1}{2}{3}{4}{5}", 
                ExternalId, Civility, Name, FirstName, PhoneNumber, Email).GetHashCode();
        }

        public static bool operator ==(PersonBaseModel a, IPerson b)
        {
            // Casting to object makes these reference null checks, so the overloaded operator is
            // not re-entered.
            if ((object)a == null && b == null) return true;
            if ((object)a == null || b == null) return false;

            // A shared positive ExternalId settles equality at once; a zero or negative one falls
            // through to comparing all nine text fields.
            if (a.ExternalId > 0 && a.ExternalId == b.ExternalId)
                return true;

            // string.Compare treats two nulls as equal and is case-sensitive, so Name "doe" and
            // "Doe" differ.
            return string.Compare(a.Civility, b.Civility) == 0
                && string.Compare(a.Name, b.Name) == 0
                && string.Compare(a.FirstName, b.FirstName) == 0
                && string.Compare(a.PhoneNumber, b.PhoneNumber) == 0
                && string.Compare(a.Email, b.Email) == 0
                && string.Compare(a.Adresse1, b.Adresse1) == 0
                && string.Compare(a.Adresse2, b.Adresse2) == 0
                && string.Compare(a.CodePostal, b.CodePostal) == 0
                && string.Compare(a.Ville, b.Ville) == 0;
        }

        public static bool operator ==(PersonBaseModel a, PersonBaseModel b)
        {
            if ((object)a == null && (object)b == null) return true;
            if ((object)a == null || (object)b == null) return false;
            // Even a matching ExternalId needs the same IsDeleted and CabinetId here.
            return a == (IPerson)b && a.IsDeleted == b.IsDeleted && a.CabinetId == b.CabinetId;
        }

        /// <summary>
        /// Both != operators negate their matching == overload.
        /// </summary>
        public static bool operator !=(PersonBaseModel a, IPerson b) { return !(a == b); }

        public static bool operator !=(PersonBaseModel a, PersonBaseModel b) { return !(a == b); }
    }
}
