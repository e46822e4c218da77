/*
 * Relays hub notifications to local subscribers: appointment changes, patient changes, requests to
 * show the agenda or a patient folder, Btrieve initialization failures, Feedji quotes and install
 * steps. Each On... method writes a line to the optional logger and then raises the matching .NET
 * event with the arguments it received, unchanged. The only state a relay holds is the logger
 * passed to its constructor. If an event has no subscriber, the null-conditional invoke does
 * nothing, so a call never fails for lack of listeners.
 */
using CalbeVo.Diagnostic;
using PeltaTro.Link;
using PeltaTro.ThirdParty.Feedji;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.HubClients;
using Newtonsoft.Json;
using System;

namespace CybeNo
{
    /// <summary>
    /// CYBENO : Relais de communication pour les messages des hubs cyvelix et feedji
    /// </summary>
    public class CyvelixServerRelay : ICyvelixServerRelay, IHubRelay
        {
        /// <summary>
        /// The appointment events are each raised by the On... method of the same name below, with
        /// the sender and the appointment objects passed straight through.
        /// </summary>
        public event DelegateOnAppointementCreatedHandler AppointementCreated;
        public event DelegateOnAppointementUpdatedHandler AppointementUpdated;
        public event DelegateOnStatusOfAppointementUpdatedHandler StatusOfAppointementUpdated;
        public event DelegateOnAppointementDeletedHandler AppointementDeleted;

        public event DelegateOnShowPatientFolderHandler ShowPatientFolder;
        public event DelegateOnPatientCreatedHandler PatientCreated;
        public event DelegateOnPatientUpdatedHandler PatientUpdated;
        public event DelegateOnPatientDeletedHandler PatientDeleted;
        public event DelegateOnShowAgendaHandler ShowAgenda;

        /// <summary>
        /// Raised only from OnBtrieveInitializeFailed, which is the one handler in this class that
        /// logs at error level rather than info.
        /// </summary>
        public event DelegateOnBtrieveInitFailedHandler BtrieveInitializeFailed;

        /// <summary>
        /// Every use goes through ?., so a null logger is accepted and only turns logging off.
        /// </summary>
        private readonly ICyvelixLogManager _logger;
        public CyvelixServerRelay(ICyvelixLogManager logger)
        {
            _logger = logger;
        }
        /// <summary>
        /// Permet d'afficher l'agenda à une date précise
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="practitionerPosition">position du praticien dans la liste</param>
        /// <param name="showDay">jour à afficher</param>
        /// <param name="machineId">id de la machine à qui le message, nullable</param>
        public void OnOpenAgenda(object sender, uint practitionerPosition,PeltaTro.EntitiesV3.Rdv preset, DateTime showDay, Guid? machineId)
        {
            // The log line is written before the event is raised, so the request is recorded even
            // if a subscriber throws. The day is formatted as yyyy-MM-dd.
            _logger?.Info($"Demande d'affichage de l'agenda du praticien POSITION {practitionerPosition} sur la journée {showDay.ToString("yyyy-MM-dd")}");
            // Subscribers run synchronously on the caller's thread. If one throws, the exception
            // reaches the caller and any later subscribers are not called.
            ShowAgenda?.Invoke(sender, practitionerPosition,preset, showDay, machineId);
        }

        public void OnAppointementCreated(object sender, PeltaTro.EntitiesV3.Rdv appointement)
        {
            _logger?.Info("Un rendez-vous a été créé");
            AppointementCreated?.Invoke(sender, appointement);

        }

        public void OnAppointementUpdated(object sender, PeltaTro.EntitiesV3.Rdv oldAppointement, PeltaTro.EntitiesV3.Rdv modifiedAppointement)
        {
            _logger?.Info("Un rendez-vous a été mis à jour");
            AppointementUpdated?.Invoke(sender, oldAppointement, modifiedAppointement);
        }

        public void OnStatusOfAppointementUpdated(object sender, PeltaTro.EntitiesV3.Rdv appointement, PeltaTro.EntitiesV3.EnumRdvFlags oldStatus)
        {
            _logger?.Info("Le statut d'un rendez-vous a été modifié");
            StatusOfAppointementUpdated?.Invoke(sender, appointement, oldStatus);
        }

        public void OnAppointementDeleted(object sender, PeltaTro.EntitiesV3.Rdv appointement)
        {
            _logger?.Info("Un rendez-vous a été supprimé");
            AppointementDeleted?.Invoke(sender, appointement);
        }

        /// <summary>
        /// Permet d'ouvrir un dossier patient à un patient précis sur une machine cliente
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="patientId">id du patient où l'on veut se rendre</param>
        /// <param name="machineId">id de la machine à qui envoyer le message</param>
        public void OnOpenPatientFolder(object sender, uint patientId, Guid? machineId)
        {
            // A null machineId appears as empty text in this log line.
            _logger?.Info($"Demande d'ouverture de fiche patient ID {patientId} sur machine {machineId}");
            ShowPatientFolder?.Invoke(sender, patientId, machineId);
        }

        public void OnPatientCreated(object sender, uint patientId)
        {
            _logger?.Info("Un patient a été créé");
            PatientCreated?.Invoke(sender, patientId);
        }

        public void OnPatientUpdated(object sender, uint patientId, uint newPatientId)
        {
            _logger?.Info("Un patient a été mise à jour");
            // Both the previous and the new patient id are forwarded as received.
            PatientUpdated?.Invoke(sender, patientId, newPatientId);
        }

        public void OnPatientDeleted(object sender, uint patientId)
        {
            _logger?.Info("Un patient a été supprimé");
            PatientDeleted?.Invoke(sender, patientId);
        }

        public void OnBtrieveInitializeFailed(object sender, Guid machineId)
        {
            _logger?.Error($"Une initialisation btrieve a échoué sur la machine {machineId}");
            BtrieveInitializeFailed?.Invoke(sender, machineId);
        }
    }

    /// <summary>
    /// FEEDJI : Relais de communication pour les messages du hub Feedji
    /// </summary>
    public class FeedjiServerRelay : IFeedjiRelay, IHubRelay
    {
        private readonly ICyvelixLogManager _logger;
        public FeedjiServerRelay(ICyvelixLogManager logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Each of these events is raised from exactly one method: DevisCreated from OnDevisCreated
        /// and DevisChanged from OnDevisChanged.
        /// </summary>
        public event DelegateFeedjiDevisChanged DevisCreated;
        public event DelegateFeedjiDevisCreated DevisChanged;

        public void OnDevisChanged(object sender, FeedjiDevis devis)
        {
            _logger?.Info("Un devis feedji a été mis à jour");
            DevisChanged?.Invoke(sender, devis);
        }

        public void OnDevisCreated(object sender, FeedjiDevis devis)
        {
            _logger?.Info("Un devis a été ajouté dans la pile feedji");
            DevisCreated?.Invoke(sender, devis); 
        }
    }
    /// <summary>
    /// Unlike the other two relays, this one forwards install steps without writing to the logger,
    /// even though it is given one.
    /// </summary>
    public class InstallServerRelay : IInstallRelay, IHubRelay
    {
        private readonly ICyvelixLogManager _logger;
        public InstallServerRelay(ICyvelixLogManager logger)
        {
            _logger = logger;
        }
        public event DelegateInstallStepChanged InstallStepChanged;

        public void OnInstallStepChanged(object sender, InstallStepEventArgs installStep)
        {
            
            InstallStepChanged?.Invoke(sender, installStep);
        }
    }
}
