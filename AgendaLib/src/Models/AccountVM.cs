/*
 * Holds one user account for editing through WPF bindings. Every setter stores its value and
 * raises PropertyChanged, and the annotations declare the validation rules. Setters of the
 * identity fields, role and status flags also set IsDirty, so a caller can clear IsDirty after
 * filling an account and later see whether it was edited. Password, ConfirmPassword,
 * LicenceCyvelix and PraticienPosVM change without marking it.
 */
using PeltaTro;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;


namespace AgendaLib.Models
{
    public class AccountVM : INotifyPropertyChanged
    {

        public string Id { get; set; }

        private string _userName;

        [Required(ErrorMessage = "L'identifiant est requis")]
        [RegularExpression("^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){0,3}))*$", ErrorMessage = "Votre identifiant peut contenir des lettres, des chiffres et les symboles '_' et '.' ")]
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                OnPropertyChanged("UserName");
                IsDirty = true;

                // The copy into Email happens only here, using the value just stored, and only
                // when the role's code equals RoleVM.CABINET. Assigning RoleVM afterwards does not
                // copy an existing UserName into Email, so the role has to be set before the user
                // name for the two to match.
                if(RoleVM != null && RoleVM.RoleCode == RoleVM.CABINET)
                {
                    Email = _userName;
                }
            }
        }

        private string _lastname;

        [Required(ErrorMessage ="Le nom est requis")]
        public string LastName
        {
            get { return _lastname; }
            set
            {
                _lastname = value;
                OnPropertyChanged("LastName");
                IsDirty = true;
            }
        }

        private string _firstname;

        [Required(ErrorMessage = "Le prénom est requis")]
        public string FirstName
        {
            get { return _firstname; }
            set
            {
                _firstname = value;
                OnPropertyChanged("FirstName");
                IsDirty = true;
            }
        }

        private string _email;

        [Required(ErrorMessage = "L'email est requis")]
        [EmailAddress(ErrorMessage = "Votre addresse email n'est pas valide.")]
        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                OnPropertyChanged("Email");
                IsDirty = true;
            }
        }

        private string _password;

        [DataType(DataType.Password)]
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged("Password");
            }
        }


        private string _confirmpassword;

        /// <summary>
        /// Compare finds Password by its name string, so renaming that property also requires
        /// changing this argument.
        /// </summary>
        [DataType(DataType.Password)]
        [Compare("Password", ErrorMessage = "Les mots de passe ne sont pas identiques.")]
        public string ConfirmPassword
        {
            get { return _confirmpassword; }
            set
            {
                _confirmpassword = value;
                OnPropertyChanged("ConfirmPassword");
            }
        }


        private string _licenceCyvelix;

        public string LicenceCyvelix
        {
            get { return _licenceCyvelix; }
            set
            {
                _licenceCyvelix = value;
                OnPropertyChanged("LicenceCyvelix");
            }
        }

        private RoleVM _roleVM;

        public RoleVM RoleVM
        {
            get { return _roleVM; }
            set
            {
                _roleVM = value;
                OnPropertyChanged("RoleVM");
                IsDirty = true;
            }
        }
        public string ApplicationCabinetId { get; set; }

        public string CabinetGuid { get; set; }



        private PraticienPosVM _praticienPosVM;

        public PraticienPosVM PraticienPosVM
        {
            get { return _praticienPosVM; }
            set
            {
                _praticienPosVM = value;
                OnPropertyChanged("PraticienPosVM");
            }
        }

        private bool _isValidate;

        public bool IsValidate
        {
            get { return _isValidate; }
            set
            {
                _isValidate = value;
                OnPropertyChanged("IsValidate");
                IsDirty = true;
            }
        }

        private bool _emailConfirmed;

        public bool EmailConfirmed
        {
            get { return _emailConfirmed; }
            set
            {
                _emailConfirmed = value;
                OnPropertyChanged("EmailConfirmed");
                IsDirty = true;
            }
        }

        private bool _isDirty;

        /// <summary>
        /// Setting this flag changes no other state. Assigning false after a series of setters, as
        /// the grid's add handler does, clears the mark that each of those setters left.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                _isDirty = value;
                OnPropertyChanged("IsDirty");
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local before the null check, so a subscriber removed
            // between the check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }


        public AccountVM()
        {
            // The PraticienPosVM setter leaves IsDirty alone, so a new account starts with IsDirty
            // false and a non-null PraticienPosVM.
            PraticienPosVM = new PraticienPosVM();
        }

    }
}
