/*
 * Lets the user pick, among existing patient records, the homonym that fits an identity sent with
 * the request. The constructor subscribes to messenger requests tagged MSG_CHOOSE_HOMONYM, which
 * carry the identity text in Data1 and the candidate list in Data2, and keeps the request so the
 * reply can go back through its Execute. SelectedHomIndex drives SelectedHom, which in turn
 * enables SelectionCommand. The cancel, continue and selection commands all reply through
 * SendResult, which then broadcasts MSG_NONE. PatientResourceViewModel holds one candidate, scores
 * it against a reference client with SetMatchLevel and sorts by that score.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Messaging;
using Cyvelix.WebApi.Client.Resources;

namespace LordaLin.ViewModel
{
    public class HomonymeSelectionViewModel : ViewModelBase
    {
        public HomonymeSelectionViewModel()
        {
            // These sample candidates exist only at design time; at run time the list stays empty
            // until a request arrives.
            if (IsInDesignMode)
            {
                DossierHomonymes = new ObservableCollection<PatientResourceViewModel>(new PatientResourceViewModel[]{
                    new PatientResourceViewModel() {  Nom="Nom2", Prenom="Prenom2", NumSS = "211111111111111", DateNaissance = new DateTime(1988,10,15), Match = PatientMatchLevel.LEVEL_4 },
                    new PatientResourceViewModel() {  Nom="Nom2", Prenom="Prenom2", NumSS = "211111111111111", DateNaissance = new DateTime(1988,10,15) , Match = PatientMatchLevel.LEVEL_4},
                    new PatientResourceViewModel() {  Nom="Nom2", Prenom="Prenom2",  NumSS = "211111111111111", DateNaissance = new DateTime(1988,10,15) , Match = PatientMatchLevel.LEVEL_3 },
                    new PatientResourceViewModel() {  Nom="Nom2", Prenom="Prenom4", DateNaissance = new DateTime(1988,10,15) , Match = PatientMatchLevel.LEVEL_2 },
                    new PatientResourceViewModel() {  Nom="Nom2", Prenom="Prenom2" , Match = PatientMatchLevel.LEVEL_1 }
                });
            }


            MessengerInstance.Register<CarteVitaleMessageWindowAction<CarteVitaleMessageWindowDataResult>>(this,
            x =>
            {
                // A request with another notification, a non-string Data1, or a Data2 that is not
                // a List of PatientResourceViewModel is ignored, and the previously stored request
                // stays in place.
                if (x.Notification == MvvmMessengerHelper.MSG_CHOOSE_HOMONYM)
                {
                    string identite = x.Data1 as string;
                    if (identite != null)
                    {
                        List<PatientResourceViewModel> homomynes = x.Data2 as List<PatientResourceViewModel>;
                        if (homomynes != null)
                        {
                            IdentiteBenefCarte = identite;
                            // The candidates are copied into a new collection, so later changes to
                            // the sender's list do not show up here.
                            DossierHomonymes = new ObservableCollection<PatientResourceViewModel>(homomynes);
                            if (DossierHomonymes.Count == 1)
                            {
                                // A single candidate is selected at once, which enables
                                // SelectionCommand through the SelectedHomIndex setter.
                                SelectedHomIndex = 0;
                            }
                            CallBackAction = x;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Holds the last accepted request. SendResult answers through it, and does not call back
        /// to any requester while it is null.
        /// </summary>
        private CarteVitaleMessageWindowAction<CarteVitaleMessageWindowDataResult> CallBackAction{get;set;}



        

        private string _IdentiteBenefCarte = string.Empty;
        public string IdentiteBenefCarte {
            get { return _IdentiteBenefCarte; }
            set { Set(ref _IdentiteBenefCarte, value); }
        }




        private ObservableCollection<PatientResourceViewModel> _DossierHomonymes = new ObservableCollection<PatientResourceViewModel>();
        public ObservableCollection<PatientResourceViewModel> DossierHomonymes
        {
            get { return _DossierHomonymes; }
            set { Set(ref _DossierHomonymes, value); }
        }




        /// <summary>
        /// A value of -1 means nothing is selected, so SelectedHom returns null.
        /// </summary>
        private int _SelectedHomIndex = -1;


        public int SelectedHomIndex
        {
            get { return _SelectedHomIndex; }
            set { 
                Set(ref _SelectedHomIndex, value);
                // SelectionCommand's CanExecute reads SelectedHom, so the UI has to re-query it
                // each time the index changes.
                SelectionCommand.RaiseCanExecuteChanged();
            }
        }


        public PatientResourceViewModel SelectedHom
        {
            get
            {
                if (SelectedHomIndex < 0)
                {
                    return null;
                }
                return DossierHomonymes[SelectedHomIndex];
            } 
        }




        /// <summary>
        /// Builds the reply with the given outcome, and for SELECTION puts the selected candidate
        /// in Data. With SELECTION and no selection, the method returns before calling back or
        /// broadcasting anything. In every other case MSG_NONE is sent afterwards, even when no
        /// request was stored.
        /// </summary>
        private void SendResult(CarteVitaleMessageWindowResult res)
        {
            if (CallBackAction != null)
            {
                CarteVitaleMessageWindowDataResult msg = new CarteVitaleMessageWindowDataResult();
                msg.result = res;
                if (res == CarteVitaleMessageWindowResult.SELECTION)
                {
                    if (SelectedHom != null)
                        msg.Data = SelectedHom;
                    else
                        return;
                }
                CallBackAction.Execute(msg);
            }
            this.MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.MSG_NONE));
        }

        private RelayCommand _AnnulerCommand;
        public RelayCommand AnnulerCommand { get
            {
                return _AnnulerCommand ?? (_AnnulerCommand = new RelayCommand(() =>
                {
                    SendResult(CarteVitaleMessageWindowResult.CANCEL);
                }));
            }
        }

        private RelayCommand _GoOnCommand;

        public RelayCommand GoOnCommand { get
            {
                return _GoOnCommand ?? (_GoOnCommand = new RelayCommand(() =>
                {
                    SendResult(CarteVitaleMessageWindowResult.CONTINUE);
                }));
            }
        }


        private RelayCommand _SelectionCommand;


        public RelayCommand SelectionCommand
        {
            get
            {
                return _SelectionCommand ?? (_SelectionCommand = new RelayCommand(() =>
                {
                    SendResult(CarteVitaleMessageWindowResult.SELECTION);
                }
                , () => SelectedHom != null)
                );
            }
        }
    }

    /// <summary>
    /// Holds one candidate patient record and raises a change notification on each of its
    /// properties.
    /// </summary>
    public class PatientResourceViewModel : ViewModelBase, IComparable<PatientResourceViewModel>
    {
        private PatientMatchLevel _Match;
        private string _Nom = "";
        private string _Prenom = "";
        private string _Telephone = "";
        private string _Adresse1 = "";
        private string _Adresse2 = "";
        private string _CodePostal = "";
        private string _Ville = "";
        private string _NumSS = "";
        private string _Sexe = "";
        private int _DossierId;
        private string _DateNaissanceStr;
        private DateTime? _DateNaissance;

        public PatientMatchLevel Match {
            get { return _Match; }
            set { Set(ref _Match, value); }
        }
        public string Nom {
            get { return _Nom; }
            set { Set(ref _Nom, value); }
        }
        public string Prenom {
            get { return _Prenom; }
            set { Set(ref _Prenom, value); }
        }
        public string Telephone {
            get { return _Telephone; }
            set { Set(ref _Telephone, value); }
        }
        public string Adresse1 {
            get { return _Adresse1; }
            set { Set(ref _Adresse1, value); }
        }
        public string Adresse2 {
            get { return _Adresse2; }
            set { Set(ref _Adresse2, value); }
        }
        public string CodePostal {
            get { return _CodePostal; }
            set { Set(ref _CodePostal, value); }
        }
        public string Ville {
            get { return _Ville; }
            set { Set(ref _Ville, value); }
        }

        public int DossierId {
            get { return _DossierId; }
            set { Set(ref _DossierId, value); }
        }
        public string DateNaissanceStr {
            get { return _DateNaissanceStr; }
            set { Set(ref _DateNaissanceStr, value); }
        }
        public DateTime? DateNaissance {
            get { return _DateNaissance; }
            set
            {
                if (Set(ref _DateNaissance, value))
                {
                    // The text is reformatted only when the date actually changed. The fr-FR short
                    // date format turns 15 October 1988 into 15/10/1988.
                    CultureInfo culture = new CultureInfo("fr-FR");
                    DateNaissanceStr = _DateNaissance.Value.ToString("d", culture);
                }
            }
        }
        public string NumSS {
            get { return _NumSS; }
            set
            {
                // Only 15-character input is stored, split into groups of 1, 2, 2, 2, 3, 3 and 2
                // characters, so 211111111111111 becomes "2 11 11 11 111 111 11". Any other value,
                // null included, is ignored and the previous text is kept.
                if (value != null && value.Length == 15)
                {
                    Set(ref _NumSS, value.Substring(0, 1) + " " + value.Substring(1, 2) + " " + value.Substring(3, 2) + " " + value.Substring(5, 2) + " " + value.Substring(7, 3) + " " + value.Substring(10, 3) + " " + value.Substring(13, 2));
                }
            }
        }
        public string Sexe {
            get { return _Sexe; }
            set { Set(ref _Sexe, value); }
        }

        /// <summary>
        /// Scores this candidate against the reference client. Social security numbers are compared
        /// with spaces removed and birth dates by calendar day. Names are compared in lower case
        /// after trimming, and the first name counts only when the last name also matches.
        /// </summary>
        public void SetMatchLevel(DataClientViewModel reference)
        {
            PatientMatchLevel match = PatientMatchLevel.LEVEL_0;

            bool identiteNameMatch = false;
            bool identiteFirstNameMatch = false;
            bool ssMatch = false;
            bool dateMatch = false;

            ssMatch = ( reference.NumeroSS.Replace(" ",string.Empty) == NumSS.Replace(" ", string.Empty) );
            // A candidate with no birth date never matches on date, so it can reach LEVEL_1 at
            // most.
            if ( DateNaissance.HasValue && DateTime.Compare(reference.DateNaissance.Date, DateNaissance.Value.Date) == 0)
            {
                dateMatch = true;
            }
            identiteNameMatch = string.Compare( reference.Nom.ToLower().Trim(), Nom.ToLower().Trim()) == 0;
            identiteFirstNameMatch = identiteNameMatch && (string.Compare(reference.Prenom.ToLower().Trim(), Prenom.ToLower().Trim()) == 0);

            // From strongest to weakest: number, date and both names give LEVEL_4; number and date
            // alone give LEVEL_3; date and last name give LEVEL_2; both names alone give LEVEL_1;
            // anything else gives LEVEL_0. For example, the same number and date with a different
            // first name give LEVEL_3.
            if (ssMatch & dateMatch)
            {
                if (identiteFirstNameMatch)
                    match = PatientMatchLevel.LEVEL_4;
                else
                    match = PatientMatchLevel.LEVEL_3;
            }
            else if (dateMatch&&identiteNameMatch)
            {
                match = PatientMatchLevel.LEVEL_2;
            }
            else if(identiteFirstNameMatch)
            {
                match = PatientMatchLevel.LEVEL_1;
            }
            Match = match;
        }
        /// <summary>
        /// When sorting, a null entry goes first, and of two candidates the one whose Match
        /// compares greater goes first. The Equals overload below compares Match only, so
        /// candidates at the same level are ordered by DossierId descending, then by Nom and Prenom
        /// ascending.
        /// </summary>
        public int CompareTo(PatientResourceViewModel comparePart)
        {
            if (comparePart == null)
                return 1;
            else
            {
                if (this.Equals(comparePart))
                {
                    if (this.DossierId.Equals(comparePart.DossierId))
                    {
                        if (this.Nom.Equals(comparePart.Nom))
                            return this.Prenom.CompareTo(comparePart.Prenom);
                        else
                            return this.Nom.CompareTo(comparePart.Nom);
                    }
                    else
                    { 
                        // Negating the comparison reverses the order, so at equal Match a
                        // DossierId of 20 sorts before 10.
                        return -1 * this.DossierId.CompareTo(comparePart.DossierId);
                    }
                }
                if (Match < comparePart.Match)
                    return 1;
                else
                    return -1;
            }
        }
        /// <summary>
        /// The hash code follows the Match-only equality below, so candidates at the same level
        /// share the same hash.
        /// </summary>
        public override int GetHashCode()
        {
             return (int)Match;
        }
        public bool Equals(PatientResourceViewModel other)
        {
            if (other == null)
                return false;
            return this.Match.Equals(other.Match);
        }

        /// <summary>
        /// Each property is assigned through its setter. DateNaissanceStr is therefore filled from
        /// the birth date, and NumSS is kept only when the source number has 15 characters.
        /// </summary>
        public static explicit operator PatientResourceViewModel(PatientResource patientResource)
        {

            return new PatientResourceViewModel
            {
                Adresse1 = patientResource.Adresse1,
                Adresse2 = patientResource.Adresse2,
                CodePostal = patientResource.CodePostal,
                DateNaissance = patientResource.DateNaissance,
                Prenom = patientResource.FirstName,
                Nom = patientResource.Name,
                NumSS = patientResource.NumSS,
                DossierId = patientResource.ExternalId,
                Telephone = patientResource.PhoneNumber,
                Sexe = patientResource.Sex,
                Ville = patientResource.Ville

            };
        }
    }
}
