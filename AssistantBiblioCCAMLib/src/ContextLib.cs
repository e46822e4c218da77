/*
 * Keeps the assistant's context: the current user and patient ids, patient status and birth date,
 * and per-user preferences, and raises events when an id changes. Preferences are deserialized
 * once into a list, looked up by user id, and created with PinWindow on when a user has none. The
 * list is serialized back when a CLOSE notification arrives on this context's messenger token.
 */
namespace AssistantBiblioCCAMLib
{
	using AssistantBiblioCCAMLib.Extensions;
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using GalaSoft.MvvmLight.Messaging;
	using CalbeVo.Diagnostic;
	using AssistantContext;

	
	
	public class ContextLib : IContext
	{

        #region Constructeur
        private readonly ILogManager _logger;

        public ContextLib(ILogManager logger)
		{
			_logger = logger;
			_logger?.Info("Création du Context");

			_logger?.Info("Context - Register message CLOSE");
			// The registration uses ContextName as its token, so only CLOSE notifications sent
			// with that token save the preferences.
			Messenger.Default.Register<NotificationMessage>(this, ContextName, x =>
			{
				if (x.Notification == MvvmMessengerHelper.CLOSE)
				{
                    Prefs.Serialize();
                }
			});
			_logger?.Info("Création du Context => OK");
		}


	    #endregion

	    #region IContext, Define Context Vars

        public bool ActiveLogsPlus
        {
            get { return Properties.Settings.Default.ActiveLogsPlus; }
        }

		public event ContextChangedEventHandler OnIDUtilisateurChanged;
		List<PrefUtilisateur> Prefs;

		int _IDUtilisateur;
		public int IDUtilisateur
		{
			get => _IDUtilisateur;
			set
			{
				// Preferences are reloaded before the event is raised, so handlers already see the
				// new user's preferences.
				_IDUtilisateur = value;
				GetUserPrefs();
				OnIDUtilisateurChanged?.Invoke();
			}

		}
		public bool IsDesactivePlafond { get; set; } 

		public event ContextChangedEventHandler OnIDPatientChanged;

		int _IDPatient;
		public int IDPatient
		{
			get => _IDPatient;
			set
			{
				_IDPatient = value;
				OnIDPatientChanged?.Invoke();
			}

		}
		IPrefUtilisateur _uPrefs;
		public IPrefUtilisateur CurrentUserPrefs
		{
			get
			{
				if (_uPrefs == null)
					GetUserPrefs();
				return _uPrefs;
			}
			set
			{
				_uPrefs = value;
				// Also runs when GetUserPrefs assigns the preferences, so every user change
				// broadcasts UserPreferencesChanged on the context token.
				Messenger.Default.Send(new ContextMessage { Type = ContextNotificationType.UserPreferencesChanged }, ContextName); //should be a property setter but Context should NEVER be modified (xcept by the Context)
			}
		}
		public string ContextName { get; } = ContextNames.XAssistantContext.ToString();
		public PatientStatus PatientStatus { get; set; }
		public DateTime? PatientDateNaissance { get; set; }
		#endregion

		#region Private

		void GetUserPrefs()
		{
			// Deserialization happens only while the list is still null; after that, the list kept
			// in memory is reused.
			if (Prefs == null)
			{
				Prefs = PrefExtensions.DeserializePrefs();
				
			}
			if (Prefs == null)
			{
				Prefs = new List<PrefUtilisateur>();
			}

			var pref = Prefs.Find(P => P.IDUtilisateur == IDUtilisateur);
			if (pref == null)
			{
				// The new entry is added to the shared list so that it is written out with the
				// others on CLOSE.
				pref = new PrefUtilisateur { IDUtilisateur = IDUtilisateur, PinWindow = true };
				Prefs.Add(pref);
			}

			CurrentUserPrefs = pref;
		}
		#endregion


	}
}
