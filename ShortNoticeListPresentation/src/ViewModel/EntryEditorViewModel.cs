using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo.Net;
using PeltaTro;
using Cyvelix.Presentation.Helpers;
using Cyvelix.WebApi.Client.Resources;
using ShortNoticeList.Message;
using ShortNoticeList.Model;
using ShortNoticeList.Presentation.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace ShortNoticeList.ViewModel
{
    /// <summary>
    /// ViewModel fournissant le nécessaire pour la prise en motion d'une entrée
    /// quelqu'en soit son statut
    /// <remarks>
    /// Cela inclus la recherche d'un patient Cyvelix enregistré, et l'édition de toutes les informations.
    /// L'utilisateur peut aussi abandonner le procéssus.
    /// </remarks>
    /// </summary>
    public class EntryEditorViewModel : ViewModelBase
    {
        /// <summary>
        /// Practitioners are read synchronously once at construction.
        /// </summary>
        public EntryEditorViewModel(IEntryService entryService, ICyvelixEntitiesService cyvelixService, ISCLogManager logger)
        {
            _entryService = entryService;
            _cyvelixService = cyvelixService;
            _logger = logger;
            cyvelixPractitioners = cyvelixService.GetPractitioners();
            CommitItemChangesCommand = new RelayCommand<EntryResource>(item => { CommitChanges(item); });
            RollbackItemChangesCommand = new RelayCommand(() => { RollbackChanges(); });

            SwitchAvailabilityCommand = new RelayCommand<AvailabilityByDayItem>(x =>
            {
                // A row without Day is the whole-week row; making it unavailable copies its From
                // and To onto every other row.
                x.IsAvailable = !x.IsAvailable;
                if (!x.Day.HasValue)
                {
                    if (!x.IsAvailable)
                    {
                        foreach (var item in Availabilities.Items)
                        {
                            if (item != x)
                            {
                                item.From = x.From;
                                item.To = x.To;
                            }
                        }
                    }
                    // Reassigning a new list raises the change notification that editing the rows
                    // in place would not.
                    Availabilities.Items = new List<AvailabilityByDayItem>(Availabilities.Items);
                }
            });
        }

        #region Reference

        private List<PractitionerResource> cyvelixPractitioners;
        #endregion

        #region data
        /// <summary>Service de gestion des entrées de la Short Notice List. Le partenaire selon l'indentification du SI</summary>
        private readonly IEntryService _entryService;
        /// <summary>Service d'accès aux entités CYVELIX (patients, praticiens)</summary>
        private readonly ICyvelixEntitiesService _cyvelixService;
        /// <summary>Le logg de l'application</summary>
        private readonly ISCLogManager _logger;

        private IEntryService EntryService { get { return _entryService; } }
        private ICyvelixEntitiesService CyvelixService { get { return _cyvelixService; } }
        private ISCLogManager Logger { get { return _logger; } }

        /// <summary>Retourne ou defini la chaîne de recherche sur le nom du patient</summary>
        private string _searchFilter = "";

        /// <summary>
        /// Retourne ou défini la propriété de tâche nutiable nécessaire pour l'algorithme des rechercher CYVELIX asynchrones
        /// </summary>
        public NotifyTaskCompletion<List<PatientResource>> KnownPatients
        {
            get { return _knownPatients; }
            set { base.Set(ref _knownPatients, value); }
        }
        private NotifyTaskCompletion<List<PatientResource>> _knownPatients;

        /// <summary>
        /// Défini la liste des patients CYVELIX commune.
        /// </summary>
        public List<PatientResource> Patients { get { return _patients; } set { base.Set(ref _patients, value); } }
        private List<PatientResource> _patients;

        /// <summary>
        /// Défini l'item en cours d'édition
        /// </summary>
        public EntryResource EditEntry
        {
            get
            {
                return _editEntry;
            }
            set
            {
                // Mise à jour du mode d'interacivité selon le cas
                EditingNewPatient = value != null && (value.CyvelixPatient == null || value.CyvelixPatient.ExternalId == default(int));

                // Reinitialisation des informations personnelles pour un patient déjà identifié
                if (value != null && !EditingNewPatient)
                {
                    // For a linked patient the personal fields are cleared so the linked record's
                    // data is used instead of stale copies.
                    value.Civility = value.Name = value.FirstName = value.PhoneNumber = value.Email = null;
                }

                // Mise en ordre des disponibilités du patient
                if (value != null)
                {
                    // Availabilities are set before the entry so views bound to both see matching
                    // data on the entry change.
                    Availabilities = value.ExtractAvailabilitiesByDay();
                }

                base.Set<EntryResource>(ref _editEntry, value);
            }
        }

        /// <summary>
        /// Défini la réponse du serveur après l'opération de commit du changement d'entrée
        /// en cours (commitChanges)
        /// </summary>
        public ApiResponse CurrentItemChangingFailure { get { return _currentItemChangingFailure; } set { base.Set(ref _currentItemChangingFailure, value); } }
        /// <summary>
        /// Défini la réponse du serveur après l'opération de commit du changement d'entrée
        /// en cours (commitChanges)
        /// </summary>
        private ApiResponse _currentItemChangingFailure = new ApiResponse() { IsSuccess = true };

        /// <summary>
        /// Retourne ou défini la propriété de tâche nutiable nécessaire pour l'algorithme de commit changement d'entrée en cours
        /// </summary>
        public NotifyTaskCompletion<ApiResponse> CurrentItemChanging { get { return _currentItemChanging; } set { base.Set(ref _currentItemChanging, value); } }
        private NotifyTaskCompletion<ApiResponse> _currentItemChanging;

        /// <summary>
        /// True s'il y a nécessité d'entrer en interactivité complète lors de l'edition de l'entrée.
        /// Si vrai, une recherche est proposée concernant l'identification CYVELIX du patient
        /// </summary>
        public bool EditingNewPatient { get { return _editingNewPatient; } set { base.Set(ref _editingNewPatient, value); } }
        private bool _editingNewPatient;

        /// <summary>
        /// True s'il est possible de recherche/changer la patient relié auprès du SI
        /// </summary>
        public bool CanChangePatient { get { return _canChangePatient; } set { base.Set(ref _canChangePatient, value); } }
        private bool _canChangePatient = true;

        /// <summary>
        /// Retourne ou défini l'item en cours d'édition
        /// </summary>
        private EntryResource _editEntry;
        #endregion

        #region Properties et Commands
        /// <summary>
        /// Retourne la commande à exécuter pour confirmer les modifications dans la dernière entrée active
        /// </summary>
        public ICommand CommitItemChangesCommand { get; private set; }

        /// <summary>
        /// Retourne la commande à exécuter pour annuler les modifications dans la dernière entrée active
        /// </summary>
        public ICommand RollbackItemChangesCommand { get; private set; }

        /// <summary>
        /// Retourne ou défini le motif de recherche dans la liste patient CYVELIX.
        /// </summary>
        public string SearchFilter
        {
            get { return _searchFilter; }
            set
            {
                if (_searchFilter != value)
                {
                    base.Set(ref _searchFilter, value);
                    // Searches start from two characters; shorter or blank filters keep the last
                    // results.
                    if (!string.IsNullOrWhiteSpace(_searchFilter) && _searchFilter.Length > 1)
                    {
                        {
                            KnownPatients = new NotifyTaskCompletion<List<PatientResource>>(CyvelixService.GetPatientsAsync(_searchFilter));
                            KnownPatients.PropertyChanged += (o, e) =>
                            {
                                if (e.PropertyName == "Status" && KnownPatients.Status == TaskStatus.RanToCompletion)
                                {
                                    // Keeps the first patient per ExternalId so duplicates
                                    // returned by the search appear once.
                                    Patients = KnownPatients.Result.GroupBy(x => x.ExternalId).Select(x => x.First()).ToList();
                                }
                            };
                        }
                    }
                }
            }
        }
        #endregion

        #region Commanding actions
        /// <summary>Evénement de retour du résultat sur l'opération d'ajout ou mise à jour (commit)</summary>
        public event DelegateAddOrUpdateEntryResponseEventHandler AddOrUpdateEntryRegisteredCallback;

        /// <summary>
        /// Définie l'item et le gestionnaire d'évènement à déclencher pour le ShortNoticeList.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="redirection"></param>
        public void SetProcessHandlers(EntryResource input, DelegateAddOrUpdateEntryResponseEventHandler redirection)
        {
            // EditEntry setter resets EditingNewPatient, so UseInteractivMode must be called after
            // this to override it.
            EditEntry = input;
            AddOrUpdateEntryRegisteredCallback = redirection;
        }

        /// <summary>
        /// Process les évènements d'ajout ou de mise à jour d'entrée à destination du ShortNoticeList
        /// </summary>
        /// <param name="doneSuccessfully"></param>
        /// <param name="upToDateEntry"></param>
        private void RedirectAfterAddOrUpdate(bool? doneSuccessfully, EntryResource upToDateEntry)
        {
            if (AddOrUpdateEntryRegisteredCallback != null)
                AddOrUpdateEntryRegisteredCallback(doneSuccessfully, upToDateEntry);
        }

        /// <summary>
        /// Active/défini les modes d'interactivité en cours d'édition.
        /// </summary>
        /// <param name="interactiv">true pour active l'interactivité.</param>
        /// <param name="editSearchPatient">choix du mode d'identification patient CYVELIX</param>
        public void UseInteractivMode(bool interactiv = true, bool? editSearchPatient = null)
        {
            CanChangePatient = interactiv;
            if (CanChangePatient)
            {
                // True turns off the new-patient mode and false turns it on; null sets it to false.
                if (editSearchPatient.HasValue)
                    EditingNewPatient = !editSearchPatient.Value;
                else EditingNewPatient = false;
            }
        }

        /// <summary>
        /// Commit les changements/creations effectives.
        /// </summary>
        /// <param name="resourceToAddOrUpdate">Ressource à inserer ou à mettre à jour</param>
        public void CommitChanges(EntryResource resourceToAddOrUpdate)
        {
            // Reset to success first so an earlier failure message is hidden during the new
            // attempt.
            CurrentItemChangingFailure = new ApiResponse() { IsSuccess = true };
            // Works on a copy so a failed commit leaves the edited entry unchanged.
            EntryResource itemToCommit = new EntryResource(resourceToAddOrUpdate);
            if (EditingNewPatient)
            {
                itemToCommit.CyvelixPatient = null;
            }

            // Mise à jour de la liste des disponibilités
            itemToCommit.SetAvailability(Availabilities);

            // Boucle par la version entitée pour la plausibilité de saisi (avertissement des champs incorrects)
            itemToCommit = EntryToViewModel.ToResource(EntryToViewModel.ToEntity(itemToCommit));

            CurrentItemChanging = new NotifyTaskCompletion<ApiResponse>(CommitChangesAsync(itemToCommit));
            CurrentItemChanging.PropertyChanged += (o, e) =>
            {
                // Failure results only update CurrentItemChangingFailure; the editor stays open so
                // the user can correct input.
                if (e.PropertyName == "Status" && CurrentItemChanging.Status == TaskStatus.RanToCompletion)
                {
                    _logger.Info("Signal de fin d'activité de commitchange");
                    CurrentItemChangingFailure = CurrentItemChanging.Result;
                    if (CurrentItemChangingFailure.IsSuccess)
                    {
                        // Prefers the server's returned entry, which carries the new id after an
                        // insert.
                        RedirectAfterAddOrUpdate(CurrentItemChangingFailure.IsSuccess, CurrentItemChanging.Result.Data as EntryResource ?? itemToCommit);

                        // Message de transition pour fermeture
                        Messenger.Default.Send(new OnEntryEditionFinishedArgs() { Success = CurrentItemChanging.Result.IsSuccess });
                    }
                }
            };
        }

        static object PatientSearchLocker = 0;

        /// <summary>
        /// Exécute l'enregistrement des changements utilisateurs sur l'entrée en cours.
        /// </summary>
        /// <param name="resource">Item en cours de modification</param>
        /// <returns>Le résultat de l'opération réseau</returns>
        private async Task<ApiResponse> CommitChangesAsync(EntryResource resource)
        {
            // Fixed delay before the network call, so the busy state is shown at least this long.
            await Task.Delay(500);
            // Valeur par défaut du résultat. Mode succès
            ApiResponse response = new ApiResponse() { IsSuccess = true };
            string mainError = "Le serveur n'a pas répondu";

            if (resource != null)
            {
                // EntryId 0 marks an entry not yet stored, so it is inserted rather than modified.
                if (resource.EntryId == 0)
                {
                    #region Insertion d'une nouvelle entrée
                    try
                    {
                        var newEntry = await _entryService.InsertAsync(resource);
                        response.Data = newEntry;
                    }
                    catch (RestException exRest)
                    {
                        // Anomalie de l'exécution. Peut être un problème de données
                        // saisi par l'utilisateur
                        _logger.Error("Echec de l'insertion d'une entrée en liste d'attente", exRest);
                        // The server's own response replaces the default, carrying its error
                        // details to the UI.
                        response = exRest.Response;
                    }
                    catch (Exception ex)
                    {
                        // Anomalie de l'exécution. Peut être un problème de données
                        // saisi par l'utilisateur
                        _logger.Error("Echec de l'insertion d'une entrée en liste d'attente (1)", ex);
                        response.IsSuccess = false;
                        response.ErrorMessage = mainError;
                    }
                    #endregion
                }
                else
                {
                    #region Modification d'une entrée en liste
                    // Suivi de l'item en cours de modification
                    try
                    {
                        await _entryService.ModifyAsync(resource);
                        response.Data = resource;
                    }
                    catch (RestException exRest)
                    {
                        // Anomalie de l'exécution. Peut être un problème de données
                        // saisi par l'utilisateur
                        _logger.Error("Echec de l'insertion d'une entrée en liste d'attente", exRest);
                        response.IsSuccess = false;
                        // The assignment above is overwritten by the server's response.
                        response = exRest.Response;
                    }
                    catch (Exception ex)
                    {
                        // Anomalie de l'exécution. Peut être un problème de données
                        // saisi par l'utilisateur
                        _logger.Error("Echec de la modification de l'entrée ID " + resource.EntryId + " en liste d'attente", ex);
                        response.IsSuccess = false;
                        response.ErrorMessage = mainError;
                    }
                    #endregion
                }
            }

            _logger.Info("Fin du traitement d'une entrée de la liste d'attente");

            // A null resource yields the default success response with no data.
            return response;
        }

        /// <summary>
        /// Invalide le déroulement à effectuer sur l'entrée en question
        /// </summary>
        public void RollbackChanges()
        {
            // Fermeture sans action
            if (AddOrUpdateEntryRegisteredCallback != null)
                AddOrUpdateEntryRegisteredCallback(null, null);

            // Message de transition pour fermeture
            Messenger.Default.Send(new OnEntryEditionFinishedArgs() { Success = null });
        }

        /// <summary>
        /// Bascule d'état de disponibilté d'un créneau horaires:
        /// - Si un créneau est à indisponible alors positionnement des heurs sur toute la journée à disposition
        /// - Si tous les créneaux sont disponibles, alors disponibilité global des affectations par jour identiques
        /// </summary>
        public ICommand SwitchAvailabilityCommand { get; private set; }
        #endregion

        #region Availabilities
        /// <summary>
        /// Retourne ou défini les créneaux des jours pour les disponibilités du patient
        /// </summary>
        public AvailabilityByDay Availabilities { get { return _availabilities; } set { base.Set(ref _availabilities, value); } }
        private AvailabilityByDay _availabilities;
        #endregion
    }
}
