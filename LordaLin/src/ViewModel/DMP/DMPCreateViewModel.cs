/*
 * Backs the DMP creation form. Create fills an instance from a merged card and a vitale card. Each
 * validated property setter asks the located validation service to check that property.
 * CreateDMPCommand validates the whole object, builds the request payloads through the two
 * explicit operators and calls the DMP session service. Task continuations reach the UI only
 * through DispatcherHelper, and DMPPending disables the create action while a request is out. When
 * ChainWithAccountActivation is set, a successful creation is followed by a credential reset whose
 * PDF is opened, and the success paths send a RefreshStatus for the base card's ISNC.
 */
using System;
using PeltaTro.DMP;
using Cyvelix.WebApi.Client.Services.DMP;
using GalaSoft.MvvmLight.Command;
using LordaLin.Services;
using CommonServiceLocator;
using System.Text;
using System.Windows;
using Cyvelix.WebApi.Client.Services;
using PeltaTro.EntitiesV3;
using PeltaTro;
using Cyvelix.Presentation.Managers;
using Cyvelix.Presentation.Controls;
using System.Diagnostics;
using CalbeVo;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

namespace LordaLin.ViewModel.DMP
{
    /// <summary>
    /// Vm Validation with ca
    /// </summary>
    public class DMPCreateViewModel : ValidationViewModelBase
    {
        /// <summary>
        /// Resolved from the service locator in the constructor, so the locator must be configured
        /// before any instance is built, including through Create.
        /// </summary>
        readonly IValidationService _validServ;
        readonly IDMPSessionService _dmpServ;
        readonly IDMPNotifyService _dmpErrorNotifService;
        readonly IWindowInteropHelperService _windowInteropHelperService;

        #region Administrative Data

        string _name;
        string _firstName;
        string _birthName;
        string _adress;
        string _adressC;
        string _postalCode;
        string _landLinePhone;
        string _phoneMobile;
        /// <summary>
        /// _acceptDMPCreation and _pending together drive IsDmpCreateEnable; both start false, so
        /// the create action starts disabled.
        /// </summary>
        bool _acceptDMPCreation = false;
        bool _pending = false;

        /// <summary>
        /// Defaults to the moment of construction and raises no change notification; Create
        /// overwrites it with the card's parsed birth date.
        /// </summary>
        public DateTime BirthDate { get; set; } = DateTime.Now;

        /// <summary>
        /// Starts as an empty string rather than null, so NeedOneInfoAtLeastToCreatePatientAccount
        /// stays false until an email or mobile number is set.
        /// </summary>
        string _email = "";

        /// <summary>
        /// Cached so that every read of CreateDMPCommand returns the same command instance.
        /// </summary>
        RelayCommand _dmpCreateCommand;
        #endregion

        public DMPCreateViewModel()
        {
            _validServ = ServiceLocator.Current.GetInstance<IValidationService>();
            _dmpServ = ServiceLocator.Current.GetInstance<IDMPSessionService>();
            _dmpErrorNotifService = ServiceLocator.Current.GetInstance<IDMPNotifyService>();
            _windowInteropHelperService = ServiceLocator.Current.GetInstance<IWindowInteropHelperService>();
        }

        #region DMPAdministrative Data

        /// <summary>
        /// Civilité
        /// </summary>
        public Civ Civility { get; set; }

        /// <summary>
        /// Nom usuel
        /// </summary>
        [VMPropertyValidation(ValidationKind.RegEx | ValidationKind.Size, MaxCount = 80,
            RegEx = @"^[A-Za-z0-9áàâäãåçéèêëíìîïñóòôöõúùûüýÿæœÁÀÂÄÃÅÇÉÈÊËÍÌÎÏÑÓÒÔÖÕÚÙÛÜÝŸÆŒ\s-']{0,}$")]
        [ValidationText(ValidationKind.RegEx, "Les caractères spéciaux ne sont pas permis exceptés \"'-\".")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Nom usuel")]
        public string Name
        {
            get => _name;
            set
            {
                // Validation runs after Set on every assignment, even when the value is unchanged,
                // because the result of Set is not checked in this setter.
                Set(() => this.Name, ref _name, value);
                _validServ.Validate(this, nameof(Name));
            }
        }

        /// <summary>
        /// Prénom usuel
        /// </summary>
        [VMPropertyValidation(ValidationKind.NotNull | ValidationKind.NotEmpty |
            ValidationKind.RegEx | ValidationKind.Size,
            MaxCount = 60, RegEx = @"^[A-Za-z0-9áàâäãåçéèêëíìîïñóòôöõúùûüýÿæœÁÀÂÄÃÅÇÉÈÊËÍÌÎÏÑÓÒÔÖÕÚÙÛÜÝŸÆŒ\s-']{0,}$")]
        [ValidationText(ValidationKind.RegEx, "Les caractères spéciaux ne sont pas permis exceptés \"'-\".")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Prénom")]
        public string FirstName
        {
            get => _firstName;
            set
            {
                Set(() => this.FirstName, ref _firstName, value);
                _validServ.Validate(this, nameof(FirstName));
            }
        }

        /// <summary>
        /// Nom naissance
        /// </summary>
        [VMPropertyValidation(ValidationKind.NotNull | ValidationKind.NotEmpty |
            ValidationKind.RegEx | ValidationKind.Size,
            MaxCount = 80, RegEx = @"^[A-Za-z0-9áàâäãåçéèêëíìîïñóòôöõúùûüýÿæœÁÀÂÄÃÅÇÉÈÊËÍÌÎÏÑÓÒÔÖÕÚÙÛÜÝŸÆŒ\s-']{0,}$")]
        [ValidationText(ValidationKind.RegEx, "Les caractères spéciaux ne sont pas permis exceptés \"'-\".")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Nom")]
        public string BirthName
        {
            get => _birthName;
            set
            {
                Set(() => this.BirthName, ref _birthName, value);
                _validServ.Validate(this, nameof(BirthName));
            }
        }

        /// <summary>
        /// Adresse
        /// </summary>
        [VMPropertyValidation(ValidationKind.RegEx | ValidationKind.Size,
            MaxCount = 38, RegEx = @"^[A-Za-z0-9áàâäãåçéèêëíìîïñóòôöõúùûüýÿæœÁÀÂÄÃÅÇÉÈÊËÍÌÎÏÑÓÒÔÖÕÚÙÛÜÝŸÆŒ.,\s-']{0,}$")]
        [ValidationText(ValidationKind.RegEx, "Les caractères spéciaux ne sont pas permis exceptés \"'-,/\".")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Adresse")]
        public string Address
        {
            get => _adress;
            set
            {
                Set(() => this.Address, ref _adress, value);
                _validServ.Validate(this, nameof(Address));
            }
        }

        /// <summary>
        /// Complément adresse
        /// </summary>
        [VMPropertyValidation(ValidationKind.RegEx | ValidationKind.Size,
            MaxCount = 38, RegEx = @"^[A-Za-z0-9áàâäãåçéèêëíìîïñóòôöõúùûüýÿæœÁÀÂÄÃÅÇÉÈÊËÍÌÎÏÑÓÒÔÖÕÚÙÛÜÝŸÆŒ.,\s-']{0,}$")]
        [ValidationText(ValidationKind.RegEx, "Les caractères spéciaux ne sont pas permis exceptés \"'-,/\".")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Adresse complément")]
        public string AddressComplement
        {
            get => _adressC;
            set
            {
                Set(() => this.AddressComplement, ref _adressC, value);
                _validServ.Validate(this, nameof(AddressComplement));
            }
        }
        /// <summary>
        /// Code postal
        /// </summary>
        [VMPropertyValidation(ValidationKind.RegEx | ValidationKind.Size,
            MaxCount = 10, RegEx = @"^((0[1-9])|([1-8][0-9])|(9[0-8])|(2A)|(2B))[0-9]{3}$")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Code postal")]
        public string PostalCode
        {
            // The attribute's pattern accepts a two-character prefix of 01 to 98, 2A or 2B,
            // followed by exactly three digits. For example, 75001 passes as 75 plus 001, and
            // 99000 fails on 99.
            get => _postalCode;
            set
            {
                Set(() => this.PostalCode, ref _postalCode, value);
                _validServ.Validate(this, nameof(PostalCode));
            }
        }

        /// <summary>
        /// City
        /// </summary>
        [VMPropertyValidation(ValidationKind.RegEx | ValidationKind.Size,
            MaxCount = 38, RegEx = @"^[A-Za-z0-9áàâäãåçéèêëíìîïñóòôöõúùûüýÿæœÁÀÂÄÃÅÇÉÈÊËÍÌÎÏÑÓÒÔÖÕÚÙÛÜÝŸÆŒ.,\s-']{0,}$")]
        [ValidationText(ValidationKind.RegEx, "Les caractères spéciaux ne sont pas permis exceptés \"'-,/\".")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Ville")]
        public string City { get; set; }

        /// <summary>
        /// Country
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Téléphone fixe
        /// </summary>
        [VMPropertyValidation(ValidationKind.Phone)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Téléphone fixe")]
        public string LandLinePhone
        {
            get => _landLinePhone;
            set
            {
                Set(() => this.LandLinePhone, ref _landLinePhone, value);
                _validServ.Validate(this, nameof(LandLinePhone));
            }
        }

        /// <summary>
        /// Mobile phone
        /// </summary>
        [VMPropertyValidation(ValidationKind.Phone)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Téléphone portable")]
        public string Mobilephone
        {
            get => _phoneMobile;
            set
            {
                // Unlike the setters above, validation runs only when Set reports a changed value.
                // The one-contact indicator is re-raised only when that validation passes.
                if (Set(() => this.Mobilephone, ref _phoneMobile, value))
                { 
                    if (_validServ.Validate(this, nameof(Mobilephone))) RaisePropertyChanged(() => this.NeedOneInfoAtLeastToCreatePatientAccount);
                }
            }
        }

        /// <summary>
        /// Mail
        /// </summary>
        [VMPropertyValidation(ValidationKind.RegEx | ValidationKind.Size,
            MaxCount = 64, RegEx = @"^[a-zA-Z0-9.!#$%&'*+/=?^_`{|}~-]+@[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?(?:\.[a-zA-Z0-9](?:[a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?)+$")]
        [ValidationText(ValidationKind.RegEx, "Format de l'email erroné.")]
        public string Email
        {
            // The attribute's pattern needs at least one dot after the @, so a domain with no dot
            // fails. Each domain label is 1 to 63 characters long and starts and ends with a
            // letter or digit.
            get => _email;
            set
            {
                if (Set(() => this.Email, ref _email, value))
                {
                    if (_validServ.Validate(this, nameof(Email))) RaisePropertyChanged(() => this.NeedOneInfoAtLeastToCreatePatientAccount);
                }
            }
        }

        /// <summary>
        /// Guardian
        /// </summary>
        public Guardian GuardianStatus { get; set; } = 0;

        /// <summary>
        /// Guardian di
        /// </summary>
        public string GuardianName { get; set; }

        /// <summary>
        /// Guardian birth name
        /// </summary>
        public string GuardianBirthName { get; set; }

        /// <summary>
        /// Guardian First name
        /// </summary>
        public string GuardianFirstName { get; set; }

        /// <summary>
        /// Guardian birth day
        /// </summary>
        public DateTime GuardianBirthDay { get; set; }
        #endregion

        /// <summary>
        /// DMP Creation activation
        /// </summary>
        public bool ChainWithAccountActivation { get; set; } = false;

        /// <summary>
        /// Verrouillage au Briris de Glace
        /// </summary>
        public bool IsOpposedToBrisDeGlace { get; set; } = false;

        /// <summary>
        /// Verrouillage SAMU centre 15
        /// </summary>
        public bool IsOpposedToCentre15 { get; set; } = false;

        /// <summary>
        /// Acceptation de la création du DMP
        /// </summary>
        public bool IsOkToCreateDMP
        {
            get => _acceptDMPCreation;
            set
            {
                // IsDmpCreateEnable has no backing field, so it has to be re-raised here for bound
                // controls to see the new state.
                if (Set(() => this.IsOkToCreateDMP, ref _acceptDMPCreation, value))
                {
                    RaisePropertyChanged(() => IsDmpCreateEnable);
                }
            }
        }

        /// <summary>
        /// En attente de réponse à l'ouveture de compte du dmp
        /// </summary>
        public bool DMPPending
        {
            get => _pending;
            set
            {
                // For example, with IsOkToCreateDMP true and DMPPending true, IsDmpCreateEnable is
                // false; clearing DMPPending makes it true and re-raises it here.
                if (Set(() => this.DMPPending, ref _pending, value))
                {
                    RaisePropertyChanged(() => IsDmpCreateEnable);
                }
            }
        }

        /// <summary>
        /// Nécessité d'au moins une information pour activer le DMP (mobilePhone ou email)
        /// </summary>
        public bool NeedOneInfoAtLeastToCreatePatientAccount => !string.IsNullOrWhiteSpace(_email) ||
                                                                !string.IsNullOrWhiteSpace(_phoneMobile);


        /// <summary>
        /// Acceptation du télechargement du document des secrets
        /// </summary>
        public bool IsDmpCreateEnable => !DMPPending && IsOkToCreateDMP;

        /// <summary>
        /// Carte de base
        /// </summary>
        public ClientCarteAdri BaseCarte { get; set; }

        /// <summary>
        /// Commande de création du document des secrets
        /// </summary>
        public RelayCommand CreateDMPCommand
        {
            get
            {
                // The lambda runs on the UI thread and validates the whole view model. If any rule
                // fails, it returns before any request is sent.
                return _dmpCreateCommand ?? (_dmpCreateCommand = new RelayCommand(() =>
                {
                    if (!_validServ.Validate(this))
                        return;

                    // Set before the call so IsDmpCreateEnable turns false and the action can't be
                    // started again while the request runs.
                    DMPPending = true;
                    // The two explicit operators below build the payloads from BaseCarte and
                    // VitalBaseDataCarte with the edited values written in. The continuation runs
                    // whichever state the task ends in.
                    _dmpServ?.CreateDMP((DMPAdministrativeData)this, (VitaleData)this).ContinueWith(tresult =>
                    {
                        //Warning!! multithread exécution
                        if (tresult.IsFaulted || tresult.IsCanceled)
                        {
                            // A cancelled task carries no exception, so it falls back to the
                            // generic text; a faulted one shows the message of its innermost
                            // exception.
                            string errMsg = tresult.Exception?.GetBaseException().Message ?? "Echec lors de la création du DMP";
                            // Marshalled to the UI dispatcher because the continuation is not
                            // bound to the UI thread, and DMPPending feeds bound properties.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                DMPPending = false;
                                // The dialog is parented to the CarteVitaleWindow handle, or to
                                // IntPtr.Zero when the interop service is null.
                                MessageControlManager.ShowJDialog(_windowInteropHelperService?.GetWindowHandle(WindowName.CarteVitaleWindow) ?? IntPtr.Zero, "Erreur DMP", errMsg, MsgType.Normal, new[] { MsgResponse.OK }, MsgResponse.OK);
                            });
                            return;
                        }
                        // Result is read only after the faulted and cancelled cases have returned.
                        var res = tresult.Result;
                        // DMPPending is cleared here in every case except chaining with a
                        // successful creation, where the credential reset below clears it when it
                        // completes. For example, chaining on with res.Value false clears it here,
                        // and chaining off clears it whatever res holds.
                        if (!ChainWithAccountActivation || res == null || !res.Value)
                        {
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                DMPPending = false;
                            });
                        }
                        if (res != null && !res.Value)
                        {
                            // The Err description and details go on separate lines; a generic text
                            // is used when Err is null.
                            StringBuilder msg = new StringBuilder();
                            if (res.Err != null)
                            {
                                msg.AppendLine(res.Err.Description);
                                msg.AppendLine(res.Err.Details);
                            }
                            else
                                msg.AppendLine("Echec lors de récupération du document des secrets");

                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                //Notify
                                MessageControlManager.ShowJDialog(_windowInteropHelperService?.GetWindowHandle(WindowName.CarteVitaleWindow) ?? IntPtr.Zero, "Erreur DMP", msg.ToString(), MsgType.Normal, new[] { MsgResponse.OK }, MsgResponse.OK);
                            });
                        }
                        else
                        {
                            if (ChainWithAccountActivation)
                            {
                                // The email is passed only when the mobile number is blank,
                                // otherwise an empty string takes its place; the mobile number is
                                // passed as it is. BaseCarte must be set, since its ISNC is read
                                // here.
                                _dmpServ?.ResetDMPCreditential(BaseCarte.ISNC, string.IsNullOrWhiteSpace(Mobilephone) ? Email : "", Mobilephone, true).ContinueWith(tresultCredit =>
                                {
                                    // Cleared before the result is inspected, whatever the
                                    // outcome, because this is the path where the earlier step
                                    // left DMPPending true.
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        DMPPending = false;
                                    });

                                    // A faulted or cancelled credential task has no result, so it
                                    // reaches the error dialog with the generic message.
                                    if (tresultCredit != null)
                                    {
                                        var result = tresultCredit.Exception == null && !tresultCredit.IsCanceled ? tresultCredit.Result : null;
                                        // Success needs a result, a non-null Value and Status.OK;
                                        // any other combination goes to the error dialog.
                                        if (result != null && result.Value != null && result.Value.Status == Status.OK)
                                        {
                                            // Process.Start opens PdfFileURL with the shell's
                                            // default handler. This call and the two messages run
                                            // on the continuation thread, not through the
                                            // dispatcher.
                                            Process.Start(result.Value.PdfFileURL);
                                            MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.MSG_NONE));
                                            MessengerInstance.Send(new RefreshStatus(BaseCarte.ISNC));
                                        }
                                        else
                                        {
                                            StringBuilder msg = new StringBuilder();
                                            var err = result?.Err;
                                            if (err != null)
                                            {
                                                msg.AppendLine(err.Description);
                                                msg.AppendLine(err.Details);
                                            }
                                            else
                                                msg.AppendLine("Echec lors de récupération du document des secrets");

                                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                            {
                                                //Notify
                                                MessageControlManager.ShowJDialog(_windowInteropHelperService?.GetWindowHandle(WindowName.CarteVitaleWindow) ?? IntPtr.Zero, "Erreur DMP", msg.ToString(), MsgType.Normal, new[] { MsgResponse.OK }, MsgResponse.OK);
                                            });
                                        }
                                    }
                                });
                            }
                            else
                            {
                                // Without chaining, the card status refresh and the MSG_NONE
                                // notification are sent as soon as creation returns.
                                MessengerInstance.Send(new RefreshStatus(BaseCarte.ISNC));
                                MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.MSG_NONE));
                            }
                        }
                    });
                }));
            }
        }

        #region CV
        /// <summary>
        /// Carte vitale
        /// </summary>
        public ClientCarteAdri VitalBaseDataCarte { get; set; }
        #endregion

        #region Static method
        /// <summary>
        /// Static method creator.
        /// </summary>
        /// <param name="mergeCarteV3"></param>
        /// <param name="carteVitalV3"></param>
        /// <returns></returns>
        public static DMPCreateViewModel Create(ClientCarteAdri mergeCarteV3, ClientCarteAdri carteVitalV3)
        {
            // The merged card is converted once to read the patient fields. Mail is read
            // separately so that a null value can become an empty string.
            DMPAdministrativeData dmpAdmData = (DMPAdministrativeData)mergeCarteV3;
            var mail = dmpAdmData.PatientData.ExtendedContactDetails.ContactDetails.Mail;
            // Setters run in initializer order, so each validated property is checked as it is
            // assigned, and Mobilephone and Email also refresh the one-contact indicator. BirthDay
            // must be exactly yyyyMMdd, so 19800215 gives 15 February 1980; any other form makes
            // ParseExact throw and nothing is returned.
            DMPCreateViewModel vm = new DMPCreateViewModel()
            {
                VitalBaseDataCarte = carteVitalV3.DeepCopy(),
                BaseCarte = mergeCarteV3.DeepCopy(),
                Civility = dmpAdmData.PatientData.ExtCiv.Civ.Gender,
                BirthName = dmpAdmData.PatientData.ExtCiv.BirthName,
                FirstName = dmpAdmData.PatientData.ExtCiv.Civ.FirstName,

                BirthDate = DateTime.ParseExact(dmpAdmData.PatientData.ExtCiv.BirthDay, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture),

                Name = dmpAdmData.PatientData.ExtCiv.Civ.Name,

                Address = dmpAdmData.PatientData.ExtendedContactDetails.ContactDetails.Adress,
                AddressComplement = dmpAdmData.PatientData.ExtendedContactDetails.ContactDetails.AdressComplement,
                PostalCode = dmpAdmData.PatientData.ExtendedContactDetails.ContactDetails.PostalCode,
                City = dmpAdmData.PatientData.ExtendedContactDetails.ContactDetails.City,
                Country = dmpAdmData.PatientData.ExtendedContactDetails.Country,
                LandLinePhone = dmpAdmData.PatientData.ExtendedContactDetails.ContactDetails.LandLinePhone,
                Mobilephone = dmpAdmData.PatientData.ExtendedContactDetails.ContactDetails.MobilePhone,
                
                Email = mail == null ? "" : mail,
                
                IsOpposedToBrisDeGlace = false,
                IsOpposedToCentre15 = false
            };
            return vm;
        }
        #endregion

        #region Explicit operator
        /// <summary>
        /// Convert new DMPCreatedViewModel to DMPAdministrativeData
        /// </summary>
        /// <param name="model"></param>
        public static explicit operator DMPAdministrativeData(DMPCreateViewModel model)
        {
            // Starts from the cast of BaseCarte and overwrites the fields this form edits; fields
            // not assigned below keep whatever that cast produced.
            DMPAdministrativeData data = (DMPAdministrativeData)model.BaseCarte;
            data.PatientData.ExtCiv.Civ.Gender = model.Civility;
            data.PatientData.ExtCiv.BirthName = model.BirthName;
            data.PatientData.ExtCiv.Civ.FirstName = model.FirstName;
            // Written back in the same yyyyMMdd form that Create parses.
            data.PatientData.ExtCiv.BirthDay = model.BirthDate.ToString("yyyyMMdd");
            // A null or empty usual name falls back to the birth name. For example, an empty Name
            // with BirthName set stores the birth name in both fields.
            data.PatientData.ExtCiv.Civ.Name = string.IsNullOrEmpty(model.Name) ? model.BirthName : model.Name;
            data.PatientData.ExtendedContactDetails.ContactDetails.Adress = model.Address;
            data.PatientData.ExtendedContactDetails.ContactDetails.AdressComplement = model.AddressComplement;
            data.PatientData.ExtendedContactDetails.ContactDetails.PostalCode = model.PostalCode;
            data.PatientData.ExtendedContactDetails.ContactDetails.City = model.City;
            data.PatientData.ExtendedContactDetails.Country = model.Country;
            data.PatientData.ExtendedContactDetails.ContactDetails.LandLinePhone = model.LandLinePhone;
            data.PatientData.ExtendedContactDetails.ContactDetails.MobilePhone = model.Mobilephone;
            // A null email is stored as an empty string, matching how Create reads it.
            data.PatientData.ExtendedContactDetails.ContactDetails.Mail = model.Email == null ? "" : model.Email;
            // Each opposition flag is encoded as 1 when opposed and 0 otherwise.
            data.OppostionRules = new PatientOppositionOpt()
            {
                IsOpposedToBrisDeGlace = model.IsOpposedToBrisDeGlace ? 1 : 0,
                IsOpposedToCentre15 = model.IsOpposedToCentre15 ? 1 : 0
            };
            return data;
        }

        /// <summary>
        /// Convert new DMPCreatedViewModel to DMPVitaleData
        /// </summary>
        /// <param name="model"></param>
        public static explicit operator VitaleData(DMPCreateViewModel model)
        {
            // Uses the cast of VitalBaseDataCarte as it is, except that a null or empty Name is
            // filled from BirthName.
            VitaleData data = (VitaleData)model.VitalBaseDataCarte;
            if (string.IsNullOrEmpty(data.Name))
                data.Name = data.BirthName;
            return data;
        }
        #endregion
    }
}
