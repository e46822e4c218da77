/*
 * A bindable person record whose setters pass field, value and property name to the inherited Set
 * method, and which validates itself through IDataErrorInfo. Copy takes the base state and then
 * the person fields from another instance. ResetPerson blanks identity and contact fields. The
 * indexer reports invalid phone numbers and missing names.
 */
using PeltaTro;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace Cyvelix.WebApi.Client.Resources
{
    public class PersonBaseResource : BaseResource, IDislayablePerson, IDataErrorInfo
    {
        /// <summary>
        /// Backing fields, written only through Set in the setters below.
        /// </summary>
        private string _civility;
        private int _externalId;
        private string _name;
        private string _firstName;
        private string _phoneNumber;
        private string _email;
        private string _adresse1;
        private string _adresse2;
        private string _codePostal;
        private string _ville;

        public PersonBaseResource()
        {
        }

        /// <summary>
        /// Base state is copied first, then the person fields. The casts select base.Copy and the
        /// IDislayablePerson extension rather than recursing into this method.
        /// </summary>
        public void Copy(PersonBaseResource clone)
        {
            base.Copy((BaseResource)clone);
            this.Copy((IDislayablePerson)clone);
        }

        public string Civility
        {
            get
            {
                return this._civility;
            }
            set
            {
                this.Set<string>(ref this._civility, value, "Civility");
            }
        }

        public int ExternalId
        {
            get
            {
                return this._externalId;
            }
            set
            {
                this.Set<int>(ref this._externalId, value, "ExternalId");
            }
        }

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this.Set<string>(ref this._name, value, "Name");
            }
        }

        public string FirstName
        {
            get
            {
                return this._firstName;
            }
            set
            {
                this.Set<string>(ref this._firstName, value, "FirstName");
            }
        }

        public string PhoneNumber
        {
            get
            {
                return this._phoneNumber;
            }
            set
            {
                this.Set<string>(ref this._phoneNumber, value, "PhoneNumber");
            }
        }

        public string Email
        {
            get
            {
                return this._email;
            }
            set
            {
                this.Set<string>(ref this._email, value, "Email");
            }
        }

        /// <summary>
        /// Parts are always joined with single spaces, so empty parts leave extra spaces. Example:
        /// "M.", "A" and an empty first name give "M. A ".
        /// </summary>
        public string FriendlyName
        {
            get
            {
                return this.Civility + " " + this.Name + " " + this.FirstName;
            }
        }

        public string Adresse1
        {
            get
            {
                return this._adresse1;
            }
            set
            {
                this.Set<string>(ref this._adresse1, value, "Adresse1");
            }
        }

        public string Adresse2
        {
            get
            {
                return this._adresse2;
            }
            set
            {
                this.Set<string>(ref this._adresse2, value, "Adresse2");
            }
        }

        public string CodePostal
        {
            get
            {
                return this._codePostal;
            }
            set
            {
                this.Set<string>(ref this._codePostal, value, "CodePostal");
            }
        }

        public string Ville
        {
            get
            {
                return this._ville;
            }
            set
            {
                this.Set<string>(ref this._ville, value, "Ville");
            }
        }

        /// <summary>
        /// Civility, name, first name, phone and email become empty strings and ExternalId becomes
        /// 0; the address fields are left unchanged.
        /// </summary>
        public void ResetPerson()
        {
            this.PhoneNumber = (this.Email = string.Empty);
            this.Civility = (this.Name = (this.FirstName = string.Empty));
            this.ExternalId = 0;
        }

        #region IDataErrorInfo

        /// <summary>
        /// There is no object-level error; only the per-property messages below.
        /// </summary>
        public string Error => null;

        /// <summary>
        /// Returns a message for an invalid PhoneNumber or a blank Name, and null for every other
        /// property. It is virtual so subclasses can add checks.
        /// </summary>
        public virtual string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case nameof(PhoneNumber):
                        return !IsPhoneNumber(PhoneNumber) ? "Merci de saisir un numéro de téléphone valide" : null;
                    case nameof(PersonBaseResource.Name):
                        return string.IsNullOrWhiteSpace(Name) ? "Le nom doit être renseigné" : null;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// A blank or null number is invalid, so PhoneNumber is effectively required.
        /// </summary>
        private bool IsPhoneNumber(string phoneNumber)
        {
            if (string.IsNullOrWhiteSpace(phoneNumber))
                return false;

            // Removes dots, hyphens, plus signs, parentheses and spaces (\040 is the octal escape
            // for space). Example: "+33 (0)1.23" becomes "330123", six digits, valid; "12-34"
            // becomes "1234", too short.
            string phone = new Regex(@"[.\-\+\(\)\040]*").Replace(phoneNumber, "");
            var re = new Regex(@"^[0-9]{6,}$");
            return re.IsMatch(phone);
        }
        #endregion
    }
}
