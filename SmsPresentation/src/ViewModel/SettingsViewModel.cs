/*
 * Settings screen view model that lets the user edit the current sender's details and reminder
 * delay. When Mailer reports a sender, the view model builds five editable fields from it, and
 * each field is validated every time its content changes. Field errors are collected by title and
 * joined into Errors, and SaveCommand is enabled only while Errors is blank. Save copies the
 * fields back into that sender, sets its reminder delay from TimeRef, and shows a wait screen
 * whose action asks Mailer to store the settings. Save relies on a sender change having already
 * set LastSender and Arguments.
 */
using CalbeVo;
using CalbeVo.Helpers;
using PeltaTro.Sms;
using OblaDor.Sms.Framework;
using OblaDor.Sms.Presentation.Command;
using OblaDor.Sms.Presentation.Messages;
using OblaDor.Sms.Presentation.MvvmLight.Manager;
using OblaDor.Sms.Presentation.Views;
using OblaDor.Sms.XClient.Service;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Input;

namespace OblaDor.Sms.Presentation.ViewModel
{
    public class SettingsViewModel : Notifier
    {
        /// <summary>
        /// The sender the fields were built from; Save writes the edited values into this same
        /// object and passes it to Mailer.
        /// </summary>
        private PeltaTro.Sms.Sender _lastSender = null;
        private List<int> _availableHours = null;
        /// <summary>
        /// Used as an index into AvailableHours, not as an hour count: with the list 1..12,
        /// selection 0 means 1 hour and selection 11 means 12.
        /// </summary>
        private int _availableHoursSelection;

        //Liste de paramètres à modifier, ie modification du nom, email etc...
        private List<SettingsBasics> _arguments = null;

        //Dico pour contenir les erreurs de valeurs (ex: email invalide)
        //Le premier élément est le titre (ex: Email) le deuxième son erreur (ex: Adresse mail invalide)
        private Dictionary<string, string> errorDico = new Dictionary<string, string>();

        /// <summary>
        /// The default reminder delay resolves to 24 hours in Save until the user picks another
        /// option.
        /// </summary>
        private ReminderTimeStamp _timeRef = ReminderTimeStamp.YESTERDAY;

        //Erreurs concaténées au sein d'un même identifiant pour notification
        private string _errors = ""; // par défaut

        public SettingsViewModel()
        {
            Mailer.OnSenderChanged += (object o, OnSenderContextChangedEventArgs e) =>
            {
                // A null argument or null sender is ignored, so the fields keep their previous
                // values.
                if (e != null && e.Sender != null)
                {
                    LastSender = e.Sender;
                }
            };

            //On initialise au maximum à 12h
            int availableHours = 12;

            // Range(1, 12) gives the hours 1 through 12.
            AvailableHours = Enumerable.Range(1, availableHours)
                    .Select(x => x)
                    .ToList();

            //Commandes
            SaveCommand = new RelayCommand(s =>
            {
                Save();
            }, CanSave);
        }

        /// <summary>
        /// Each assignment rebuilds all fields from the new sender. errorDico is not cleared here,
        /// so an entry is replaced only when that field's content changes.
        /// </summary>
        private PeltaTro.Sms.Sender LastSender
        {
            get { return _lastSender; }
            set
            {
                _lastSender = value;

                //Construction de la liste des paramètres en fonction de ce qu'il y a dans le dernier sender
                Arguments = new SettingsBasics[]
                {
                new SettingsBasics() {Title = "Nom", CheckData = (string s) => {return CheckName(s); } , Content = _lastSender.Name},
                new SettingsBasics() {Title = "Prénom", CheckData = (string s) => {return CheckFirstName(s); }, Content = _lastSender.FirstName},
                new SettingsBasics() {Title = "Adresse", CheckData = (string s) => {return CheckAddress(s); }, Content = _lastSender.Address},
                new SettingsBasics() {Title = "Email", CheckData = (string s) => {return CheckEmail(s); }, Content = _lastSender.Email},
                new SettingsBasics() {Title = "Téléphone", CheckData = (string s) => {return CheckPhone(s); }, Content = _lastSender.PhoneNumber},
                }.ToList();

                #region Abonnements aux modifications du contenu d'un argument pour revoir les erreurs cumulées
                // Handlers are attached after the fields are built. The validation run by each
                // initializer therefore sets Error but never reaches errorDico, and only later
                // edits update Errors.
                foreach (var item in Arguments)
                {
                    item.PropertyChanged += (object o, PropertyChangedEventArgs e) =>
                    {
                        // This matches the "Content" name raised by the SettingsBasics.Content
                        // setter, which has already recomputed Error by then.
                        if (e.PropertyName.ToUpper() == "CONTENT")
                        {
                            //Enregistrement de la nouvelle erreur (qui peut être nulle)
                            errorDico[item.Title] = item.Error;

                            // Errors is rebuilt from the whole dictionary, so fixing one field
                            // removes only that field's message.
                            Errors = BuildErrorsFromDico();

                            //Si un argument change, possible mise à jour de la possibilité d'enregistrer
                            RaiseCanSave();
                        }
                    };
                }
                #endregion
            }
        }

        /// <summary>
        /// Joins the non-blank messages one per line, in dictionary order. For example, a name
        /// error plus an empty phone entry yields one line. When no field has an error the result
        /// is "", which CanSave reads as valid.
        /// </summary>
        private string BuildErrorsFromDico()
        {
            StringBuilder sb = new StringBuilder();

            foreach (var item in errorDico)
            {
                if (!string.IsNullOrWhiteSpace(item.Value))
                {
                    sb.AppendLine(item.Value);
                }
            }

            return sb.ToString();
        }

        #region Binded property
        public List<int> AvailableHours
        {
            get { return _availableHours; }
            set
            {
                _availableHours = value;
                Notify(nameof(AvailableHours));
            }
        }

        public int AvailableHoursSelection
        {
            get { return _availableHoursSelection; }
            set
            {
                // Choosing an hour switches TimeRef to HOURS, overriding any day option picked
                // earlier.
                _availableHoursSelection = value;

                TimeRef = ReminderTimeStamp.HOURS;

                Notify(nameof(AvailableHoursSelection));
            }
        }

        public ReminderTimeStamp TimeRef
        {
            get
            {
                return _timeRef;
            }
            set
            {
                _timeRef = value;
                Notify(nameof(TimeRef));
            }
        }

        public List<SettingsBasics> Arguments
        {
            get { return _arguments; }
            set
            {
                _arguments = value;
                Notify(nameof(Arguments));
            }
        }

        public string Errors
        {
            get { return _errors; }
            // The setter is private; Errors changes only through the field change handlers.
            private set
            {
                _errors = value;
                Notify(nameof(Errors));
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// A RelayCommand whose CanExecute is CanSave; RaiseCanSave re-queries it after each field
        /// edit.
        /// </summary>
        public ICommand SaveCommand { get; private set; }
        #endregion

        /// <summary>
        /// Vérifie les statuts de certaines possibilité du ViewModel
        /// </summary>
        private void RaiseCanSave()
        {
            ((SaveCommand as RelayCommand)).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Clé de blocage
        /// </summary>
        private static object locker = "Clé";

        /// <summary>
        /// Sauvegarde
        /// </summary>
        private void Save()
        {
            //Une réponse attendue avec ce SenderSettings
            DelegateOnChangeSenderSettingsResponseHandler senderResponseHandler = (object o, OnChangeSenderSettingsResponseEventArgs e) =>
            {
                // A null response is ignored, so no message is shown.
                if (e != null)
                {
                    // On success, the saved sender is broadcast to listeners, the view goes back,
                    // and a confirmation is flashed, in that order.
                    if (e.Success)
                    {
                        //Envoi la notification de l'enregistrement successful
                        Mailer.SendSenderSettingsChanged(this, new OnSenderSettingsChangedEventArgs() { NewSender = LastSender });

                        RouteManager.NavBack();

                        Flash.Info("Vos informations ont été enregistrées");
                    }
                    else
                    {
                        Flash.Error("Une erreur s'est produite lors de l'enregistrement de vos données");
                    }
                }
            };

            // Used only to compute the reminder delay, which is then copied onto LastSender.
            PeltaTro.Sms.Sender newSender = new PeltaTro.Sms.Sender();

            //Paramètres à sauvegarder
            foreach (var item in Arguments)
            {
                // Titles must match those built in the LastSender setter exactly; any other title
                // is skipped without error.
                switch (item.Title)
                {
                    case "Nom":
                        LastSender.Name = item.Content;
                        break;
                    case "Prénom":
                        LastSender.FirstName = item.Content;
                        break;
                    case "Adresse":
                        LastSender.Address = item.Content;
                        break;
                    case "Email":
                        LastSender.Email = item.Content;
                        break;
                    case "Téléphone":
                        LastSender.PhoneNumber = item.Content;
                        break;
                    default:
                        break;
                }
            }

            // Example: HOURS with selection 2 gives AvailableHours[2] = 3 hours. YESTERDAY gives
            // 24 hours, DAY_BEFORE_YESTERDAY gives 48, and any other value falls back to 24.
            switch (TimeRef)
            {
                case ReminderTimeStamp.HOURS:
                    // AvailableHoursSelection must lie between 0 and 11, or the list indexer
                    // throws.
                    newSender.ReminderDelay_hour = AvailableHours[AvailableHoursSelection];
                    break;
                case ReminderTimeStamp.YESTERDAY:
                    newSender.ReminderDelay_hour = 24;
                    break;
                case ReminderTimeStamp.DAY_BEFORE_YESTERDAY:
                    newSender.ReminderDelay_hour = 48;
                    break;
                default:
                    newSender.ReminderDelay_hour = 24;
                    break;
            }

            LastSender.ReminderDelay_hour = newSender.ReminderDelay_hour;

            /*
             * Attache d'un écran intercalaire
             */

            ForegroundWindowHelper.AttachedScreen = new WaitView();

            //Mise à jour des libellés
            ForegroundWindowHelper.UpdateText("Enregistrement en cours");
            // The request is wrapped in an action on ForegroundWindowHelper, which is set up with
            // the wait screen and text before Show is called.
            ForegroundWindowHelper.RunAction = () =>
            {
                try
                {
                    // Waits a fixed second before sending the request.
                    Thread.Sleep(1000);

                    //Demande d'enregistrement du sender
                    Mailer.RequestChangeSettings(this, new OnChangeSenderSettingsEventArgs() { ResponseHandler = senderResponseHandler, NewSender = LastSender });
                }
                catch (Exception ex)
                {
                    // The exception is logged and not rethrown, so the response handler shows no
                    // message in this case.
                    SmsLogManager.Log.Error("Erreur inattendue lors de la tentative de changement des paramètres de l'émetteur", ex, false);
                }
            };

            ForegroundWindowHelper.Show();
        }

        /// <summary>
        /// Renvoi true si l'utilisateur peut enregistrer, renvoi False sinon
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private bool CanSave(object param)
        {
            // Enabled exactly when no field currently contributes an error message.
            return string.IsNullOrWhiteSpace(Errors);
        }

        /// <summary>
        /// Vérifie les données pour les nom, prenom, mail, etc..., renvoi un string contenant le message d'erreur s'il y a une erreur sinon
        /// "" est envoyé (cas où le message est valide)
        /// </summary>
        private string CheckName(string content)
        {
            // Errors.Count > 0 means at least one of the two rules failed, empty or too long; a
            // single message covers both.
            if (Validate.Begin().IsNotEmpty(content, "nom").MaxLength(content, 40, "nom").Check().Errors.Count > 0)
            {
                return "Le nom doit être renseigné et contenir moins de 40 caractères";
            }
            return "";
        }

        private string CheckFirstName(string content)
        {
            // Same two rules and limit as the last name.
            if (Validate.Begin().IsNotEmpty(content, "prénom").MaxLength(content, 40, "prénom").Check().Errors.Count > 0)
            {
                return "Le prénom doit être renseigné et contenir moins de 40 caractères";
            }

            return "";
        }

        private string CheckAddress(string content)
        {
            // Any address is accepted.
            return "";
        }

        private string CheckEmail(string content)
        {
            // Any email is accepted, so this field never contributes an error.
            return "";
        }

        private string CheckPhone(string content)
        {
            // An empty or whitespace-only phone number is accepted; only a filled-in number must
            // pass the digits check.
            if (string.IsNullOrWhiteSpace(content))
            {
                return "";
            }

            if (!ApplicationHelper.IsDigitsOnly(content))
            {
                return "Le numéro de téléphone doit être composé de chiffres uniquement";
            }

            return "";
        }
    }

    /// <summary>
    /// One editable field: a title, its text content and an optional checker that produces the
    /// field's error message.
    /// </summary>
    public class SettingsBasics : Notifier
    {
        private string _content;
        public string Title
        {
            get;
            set;
        }
        public string Content
        {
            get
            {
                return _content;
            }
            set
            {
                // Error is recomputed before Notify, so "Content" listeners always read the error
                // for the new value.
                _content = value;

                // The checker returns "" when the value is valid and the message otherwise; a
                // field without a checker never has an error.
                if (CheckData != null)
                {
                    //On passe le message contenu au vérificateur, il renvoi une string (vide si ok, contenant l'erreur sinon)
                    Error = CheckData.Invoke(_content);
                }
                else
                {
                    Error = "";
                }

                // Only Content raises a change; Error has no notification of its own.
                Notify("Content");
            }
        }
        /// <summary>
        /// Message d'erreur lié à la donnée vis à vis de son champ de sauvegarde
        /// </summary>
        public string Error
        {
            get;
            private set;
        }
        /// <summary>
        /// Must be assigned before Content; in the LastSender setter the initializers set it first,
        /// so the initial value is validated.
        /// </summary>
        public DelegateCheckSettingsHandler CheckData
        {
            get;
            set;
        }
    }
}
