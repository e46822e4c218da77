using AssistantBiblioCCAMLib;
using CalbeVo.Diagnostic;
using System;
using System.Collections.Generic;
using AssistantBiblioCCAMLight.Extensions;
using GalaSoft.MvvmLight.Messaging;
using AssistantContext;

namespace AssistantBiblioCCAMLight
{
    /// <summary>
    /// Définition du contexte.
    /// Contient les informations nécessaires à la bonne exécution de l'assistant.
    /// </summary>
    public class ContextLight : IContext
    {

        /// <summary>
        /// Logger.
        /// </summary>
        private readonly ILogManager _logger;
        private int _IDUtilisateur;
        private bool _IsDesactivePlafond;
        private int _IDPatient;
        private List<PrefUtilisateurLight> Prefs;
        private IPrefUtilisateur _uPrefs;
        public event ContextChangedEventHandler OnIDUtilisateurChanged;
        public event ContextChangedEventHandler OnIDPatientChanged;

        /// <summary>
        /// Retourne le nom du conteneur.
        /// </summary>
        public string ContextName { get; } = ContextNames.AssistantBiblioCCAMLight.ToString();

        /// <summary>
        /// Crée une instance de la classe <see cref="ContextLight"/>.
        /// </summary>
        /// <param name="logger">Le logger.</param>
        public ContextLight(ILogManager logger)
        {
            //Assignation du logger...
            this._logger = logger;

            //Log...
            _logger?.Info("Création du ContextLight");

            //Log...
            _logger?.Info("Context - Register message CLOSE");

            //Nous nous inscrivons aux réceptions de messages du type 'CLOSE' afin de sauvegarder les préférences à la fermeture de l'assistant.
            Messenger.Default.Register<NotificationMessage>(this, this.ContextName, x =>
            {
                //Si on reçoit un message close de l'assistant, c'est que l'assistant se ferme, il faut alors sauvegarder les préférences
                if (x.Notification == MvvmMessengerHelper.CLOSE)
                    Prefs.Serialize();

            });

            _logger?.Info("Création du ContextLight => OK");

        }

        public int IDUtilisateur
        {
            get => _IDUtilisateur;
            set
            {
                _IDUtilisateur = value;
                // The preferences are loaded before OnIDUtilisateurChanged fires, so handlers
                // already see the new user's entry in CurrentUserPrefs. Assigning the same ID
                // again still reloads the entry and raises the event.
                GetUserPrefs();
                OnIDUtilisateurChanged?.Invoke();
            }
        }

        public bool IsDesactivePlafond
        {
            get { return _IsDesactivePlafond; }
            set
            {
                _IsDesactivePlafond = value;
            }
        }

        public int IDPatient
        {
            get => _IDPatient;
            set
            {
                _IDPatient = value;
                OnIDPatientChanged?.Invoke();
            }
        }

        public IPrefUtilisateur CurrentUserPrefs
        {
            get
            {
                // A read before IDUtilisateur is set loads or creates the entry for ID 0.
                if (_uPrefs == null)
                    GetUserPrefs();
                return _uPrefs; 
            }
            set
            {
                _uPrefs = value;
                // Only recipients registered with the ContextName token receive this message.
                Messenger.Default.Send<ContextMessage>(new ContextMessage() { Type= ContextNotificationType.ChangeUserPrefs }, ContextName);
            }
        }

        public PatientStatus PatientStatus { get; set; }

        public DateTime? PatientDateNaissance { get; set; }

        private void GetUserPrefs()
        {
            // The preference file is read only once per context. Later user changes look the user
            // up in this cached list, and the CLOSE message saves the whole list with every user's
            // entry.
            if (Prefs == null)
                Prefs = PrefExtensions.DeserializePrefs();
            if (Prefs == null)
                Prefs = new List<PrefUtilisateurLight>();
            // Find returns the first entry with this ID, so a duplicate ID further down the list
            // is never used.
            var pref = Prefs.Find(pr => pr.IDUtilisateur == IDUtilisateur);
            if (pref == null)
            {
                // A user with no saved entry gets a default one added to the list, so it is saved
                // with the others on CLOSE.
                pref = new PrefUtilisateurLight() { IDUtilisateur = IDUtilisateur };
                Prefs.Add(pref);
            }
            // This goes through the setter, so ChangeUserPrefs is sent every time, even when the
            // entry is the same object as before.
            CurrentUserPrefs = pref;
        }

    }

    /// <summary>
    /// This holds one user's window position, splitter positions and pin state. It is kept in the
    /// list that ContextLight serializes.
    /// </summary>
    public class PrefUtilisateurLight : IPrefUtilisateur
    {

        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="PrefUtilisateurLight"/>.
        /// </summary>
        public PrefUtilisateurLight() { }

        public int IDUtilisateur { get; set; }
        public double OriginXPosition { get; set; }
        public double OriginYPosition { get; set; }
        public double HorizontalGridSplitterPosition { get; set; }
        public double VerticalGridSplitterPosition { get; set; }
        public double HorizontalTopSplitterPosition { get; set; }
        public double VerticalRightSplitterPosition { get; set; }
        public bool PinWindow { get; set; }
        public bool CanDisableAssistant { get; set; } = true;
    }
}
