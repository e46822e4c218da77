using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using PeltaTro.Extensions;
using PeltaTro.Helpers;
using PeltaTro.Sms;
using PeltaTro.OblaDor;
using Cyvelix.Presentation.Helpers;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.HubClients;
using Cyvelix.WebApi.Client.Resources;
using Cyvelix.WebApi.Client.Services;
using ShortNoticeList.Message;
using ShortNoticeList.Model;
using ShortNoticeList.Presentation;
using ShortNoticeList.Presentation.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ShortNoticeList.ViewModel
{
    /// <summary>
    /// ViewModel principale gérant la fiche liste d'attente en mode interactive
    /// </summary>
    public class ShortNoticeListViewModel : ViewModelBase
    {
        #region Mémoire des services
        private readonly IEntryService _entryService;
        /// <summary>
        /// Service Entry
        /// </summary>
        private IEntryService EntryService => _entryService;

        private readonly ISmsService _smsService;
        /// <summary>
        /// Service SMS
        /// </summary>
        private ISmsService SmsService => _smsService;

        private readonly IAreaService _areaService;
        /// <summary>
        /// Service territoire
        /// </summary>
        private IAreaService AreaService => _areaService;

        private readonly IAreaProcessService _areaProcessService;
        /// <summary>
        /// Service des processus de territoire
        /// </summary>
        private IAreaProcessService AreaProcessService => _areaProcessService;

        private readonly IOblaDorHubClient _hubClient;
        /// <summary>
        /// Gestinnaire de relations avec le hub
        /// </summary>
        private IOblaDorHubClient HubClient => _hubClient;

        private readonly ICyvelixHubClient _cyvelixHubClient;
        /// <summary>
        /// Permet l'accès au hub Cyvelix
        /// </summary>
        private ICyvelixHubClient CyvelixHubClient => _cyvelixHubClient;

        private readonly ISCLogManager _logger;
        /// <summary>
        /// Gestion des erreurs
        /// </summary>
        protected ISCLogManager Logger => _logger;

        #endregion

        #region Mémoire interne
        ObservableCollection<AreaProcessEntryResource> _inProcessEntriesItems = new ObservableCollection<AreaProcessEntryResource>();
        Dictionary<int, EntryResource> DefaultEntryByPractitioner = new Dictionary<int, EntryResource>();
        #endregion

        #region Constructeur et initialisations

        /// <summary>
        /// Constructeur intégrant les paramètres injectés par la méthode GetInstance du Service Locator
        /// </summary>
        public ShortNoticeListViewModel(IEntryService entryService, ISmsService smsService, IAreaService areaService, IAreaProcessService areaProcessService, IOblaDorHubClient hubClient, ICyvelixHubClient cyvelixHubClient, ISCLogManager logger)
        {

            _entryService = entryService;
            _smsService = smsService;
            _areaService = areaService;
            _areaProcessService = areaProcessService;
            _hubClient = hubClient;
            _cyvelixHubClient = cyvelixHubClient;
            _logger = logger;

            ShowProcessOfPatientCommand = new RelayCommand<EntryResource>(item => ShowProcessOfPatient(item));

            AddItemCommand = new RelayCommand(() => BeginChange());

            ShowPatientCommand = new RelayCommand<EntryResource>(item => OpenPatientFolderInCyvelixAsync(item));

            EditItemCommand = new RelayCommand<EntryResource>(item => BeginChange(item));

            DeleteItemCommand = new RelayCommand<EntryResource>(item => DeleteEntry(item));

            SelectItemCommand = new RelayCommand<EntryResource>(item => SelectedEntry(item));

            TestCommand = new RelayCommand(() => Test());

            if (Relay != null)
                RegisterHubEvents();
        }

        private IOblaDorServerStateRelay Relay
        {
            get
            {
                if (HubClient.Relay is IOblaDorServerStateRelay)
                    return HubClient.Relay as IOblaDorServerStateRelay;
                else
                    return null;
            }
        }
        protected IShortNoticeListApi Api { get { return CommonServiceLocator.ServiceLocator.Current.GetInstance<ShortNoticeListApi>(); } }

        /// <summary>
        /// Requêtes aux services sur demandes d'événements dans le hub
        /// </summary>
        private void RegisterHubEvents()
        {
            // Server events can arrive before the first read completes, so every handler below
            // checks Items for null and drops the event until the list has been loaded.
            Relay.EntryCreated += (sender, entry) =>
            {

                if (entry != null)
                {
                    // S'il correspond à l'index en cours alors on l'ajoute à la liste en cours
                    if ((PractitionnerIndex == null) || ((PractitionnerIndex != null) && (PractitionnerIndex == entry.PractitionerPosition)))
                    {
                        // This guards against duplicates when the local add and the server's
                        // EntryCreated event both deliver the same EntryId.
                        if ((Items!=null) && (!Items.Any(x => x.EntryId == entry.EntryId)))
                        {
                            // On le converti en viewModel
                            var toInsert = EntryToViewModel.ToResource(entry);

                            // Et on l'ajoute
                            Items.Add(toInsert);
                        }
                    }
                }
            };

            Relay.EntryUpdated += (sender, entry) =>
            {
                if ((entry!=null)&&(Items!=null))
                {
                    // IndexOf(null) returns -1 when no entry matches, so an update for an entry
                    // that is not in this list is ignored.
                    var index = Items.IndexOf(Items.FirstOrDefault(x => x.EntryId == entry.EntryId));
                    if (index >= 0)
                    {
                        // La liste est observable, il faut mettre à jour à l'index
                        Items[index] = EntryToViewModel.ToResource(entry);
                    }
                }
            };

            Relay.EntryDeleted += (sender, entryId) =>
            {
                // Ids of zero or below are treated as invalid and ignored.
                if ((entryId > 0)&&(Items!=null))
                {
                    var entry = Items.FirstOrDefault(x => x.EntryId == entryId);
                    if (entry != null)
                    {
                        // Suppression dans l'observable liste
                        Items.Remove(entry);
                    }
                }
            };

            // Items is rebuilt after each change to the in-process list. This raises a property
            // change on Items, so the view re-evaluates which rows are linked to an active
            // campaign.
            Relay.UpdateAreaProcessEntry += (sender, areaProcessEntry) =>
            {
                if (InProcessEntriesItems != null)
                {
                    var apEntry = InProcessEntriesItems.FirstOrDefault(x => x.AreaProcessId == areaProcessEntry.AreaProcessId && x.EntryId == areaProcessEntry.EntryId);

                    // Déjà présente ?
                    if (apEntry != null)
                    {
                        // Changement de status vers un statut non alive ?
                        if (areaProcessEntry.AreaProcess == null || !areaProcessEntry.AreaProcess.Status.IsProcessAlive() || !areaProcessEntry.Status.IsEntryProcessAlive())
                        {
                            // Supprimer cette entrée
                            InProcessEntriesItems.Remove(apEntry);
                            if (_items != null)
                                Items = new ObservableCollection<EntryResource>(_items);
                            return;
                        }
                    }
                    else
                    {
                        // Pas encore présente, alive ?
                        if (areaProcessEntry.AreaProcess != null && areaProcessEntry.AreaProcess.Status.IsProcessAlive() && areaProcessEntry.Status.IsEntryProcessAlive())
                        {
                            // L'ajouter à la liste
                            InProcessEntriesItems.Add(AreaProcessEntryToViewModel.ToResource(areaProcessEntry));
                            if (_items != null)
                                Items = new ObservableCollection<EntryResource>(_items);
                        }
                    }
                }
            };
        }

        #endregion

        #region Interface View modèle

        /// <summary>
        /// Index du praticien obtenu par le ClientEvent après démarrage. Le ViewModel est alors mis à jour avec les infos
        /// du praticien (couleur, etc.)
        /// Cela permet également de récupérer la liste d'attente en cours pour la liste observable
        /// </summary>
        private int? _nPractitionner;
        /// <summary>
        /// Every assignment of a value starts a new read, even if the value has not changed.
        /// ReloadCommand relies on this to refresh the list.
        /// </summary>
        public int? PractitionnerIndex
        {
            get => _nPractitionner;
            set
            {
                Set("PractitionnerIndex", ref _nPractitionner, value);
                if (_nPractitionner.HasValue)
                {
                    // La création de la tâche de synchronisation déclenche la lecture des items de la liste
                    SyncItems = new NotifyTaskCompletion<IList<EntryResource>>(ReadEntriesAsync(_nPractitionner.Value));
                    // A handler is attached to each new SyncItems instance. Replaced instances
                    // keep their handlers but stop raising events.
                    SyncItems.PropertyChanged += (o,e) =>
                    {
                        // Lorsqu'elle arrive en statut RanToCompletion (déjà vu la première interrogation pendant..)
                        // On bascule dans la liste des items observable
                        if (e.PropertyName == "Status" && SyncItems.Status == TaskStatus.RanToCompletion)
                        {
                            // ReadEntriesAsync returns null only when the read failed, so a null
                            // result signals a connection error rather than an empty list.
                            if (SyncItems.Result == null)
                                ConnectionError = true;
                            else
                            {
                                ConnectionError = false;
                                Items = new ObservableCollection<EntryResource>(SyncItems.Result);
                            }
                        }
                    };

                    // De même avec les territoires en cours pour avertir des liens possibles
                    StartReadingProcessEntriesInProcess();
                }
            }
        }

        /// <summary>
        /// Recherche dans les processus de territoires si le patient est en cours d'appel..
        /// </summary>
        private void StartReadingProcessEntriesInProcess()
        {
            // Lecture des processus actifs pour ce praticien
            NotifyTaskCompletion<IList<AreaProcessResource>> processNotification = new NotifyTaskCompletion<IList<AreaProcessResource>>(_areaProcessService.GetListAsync(null, true, PeltaTro.Helpers.StatusHelper.GetInProcessStatus()));
            // Lorsque la liste est récupérée, recherchr les entrées patients qui sont alive (statut en cours..)
            processNotification.PropertyChanged += (o1, e1) =>
            {
                if (e1.PropertyName == "Status" && processNotification.Status == TaskStatus.RanToCompletion)
                {
                    // Résultat
                    var list = processNotification.Result;

                    List<AreaProcessEntryResource> results = new List<AreaProcessEntryResource>();
                    if (list != null)
                    {
                        foreach(var item in list)
                        {
                            if (item.ProcessEntries != null)
                            {
                                // Inclure les statuts pour rappel, validé et refus
                                var process = from x in item.ProcessEntries where x.Status.IsEntryProcessAlive() select x;
                                if (process != null && process.Count() > 0)
                                    results.AddRange(process);
                            }
                        }
                    }

                    // OK, envoi ObservableCollection
                    InProcessEntriesItems = new ObservableCollection<AreaProcessEntryResource>(results);

                }
            };
        }

        /// <summary>
        /// Status de la tâche de lecture/sync des items de la liste d'attente
        /// </summary>
        private NotifyTaskCompletion<IList<EntryResource>> _syncItems;
        public NotifyTaskCompletion<IList<EntryResource>> SyncItems
        {
            get { return _syncItems; }
            set
            {
                Set(nameof(SyncItems), ref _syncItems, value);
            }
        }

        /// <summary>
        /// Liste observable des patients de la liste d'attente du jour pour ce praticien
        /// </summary>
        private ObservableCollection<EntryResource> _items;
        public ObservableCollection<EntryResource> Items
        {
            get { return _items; }
            set { Set<ObservableCollection<EntryResource>>("Items", ref _items, value); }
        }


        /// <summary>
        /// Liste des processus de territoire en cours pour les patients de cette liste d'attente
        /// </summary>
        public ObservableCollection<AreaProcessEntryResource> InProcessEntriesItems
        {
            get { return _inProcessEntriesItems; }
            set { Set<ObservableCollection<AreaProcessEntryResource>>("InProcessEntriesItems", ref _inProcessEntriesItems, value); }
        }

        /// <summary>
        /// Flag retour en erreur après une commande, permet de déclencher une nouvelle tâche de Sync
        /// </summary>
        private bool _connectionError;
        public bool ConnectionError
        {
            get { return _connectionError; }
            set { Set<bool>("ConnectionError", ref _connectionError, value); }
        }

        #endregion

        #region Lecture initiale de la liste d'attente pour le praticien

        /// <summary>
        /// Lecture des entrées de la liste d'attente pour le praticien
        /// </summary>
        /// <returns></returns>
        private async Task<IList<EntryResource>> ReadEntriesAsync(int practitionerId)
        {
            // Errors are logged and turned into a null result, so the caller never sees the
            // exception.
            try
            {
                return await EntryService.GetAsync(practitionerId);
            } catch (Exception x)
            {
                // The id is written into the message as a position, because here the practitioner
                // id is used as a position.
                Logger.Error(string.Format("Erreur de lecture de la liste d'attente pour le praticien à la position POSITION {0}", practitionerId), x);
                return null;
            }
        }

        #endregion

        #region Commandes et actions

        /// <summary>
        /// Affichage du processus en cours pour un patient
        /// </summary>
        public ICommand ShowProcessOfPatientCommand { get; private set; }

        /// <summary>
        /// Ouverture de la fiche d'ajout d'une entrée dans la liste d'attente
        /// </summary>
        public ICommand AddItemCommand { get; private set; }

        /// <summary>
        /// Ouverture du dossier patient dans Cyvelix via le HUB Cyvelix
        /// </summary>
        public ICommand ShowPatientCommand { get; private set; }

        /// <summary>
        /// Sur l'édition d'un patient
        /// </summary>
        public ICommand EditItemCommand { get; private set; }

        /// <summary>
        /// Quand la sélection d'un patient est confirmée par la sélection dans la liste d'attente
        /// </summary>
        public ICommand SelectItemCommand { get; private set; }

        /// <summary>
        /// Supprime un patient de la liste d'attente
        /// </summary>
        public ICommand DeleteItemCommand { get; private set; }

        /// <summary>
        /// Pour les tests !
        /// </summary>
        public ICommand TestCommand { get; private set; }

        #endregion

        private void Test()
        {
            SmsService.GetSmsByPeriodAsync(1, null, null, true, new EMessageStatus[] { EMessageStatus.FINISHED, EMessageStatus.WAITING }, null);
        }

        private void ShowProcessOfPatient(EntryResource resource)
        {
            if (resource != null)
            {
                // Recherche territoire associé au patient
                var process = resource.GetCurrentProcess(InProcessEntriesItems);
                if (process != null)
                {
                    // Ouvre la fiche du processus
                    Api.ShowAreaProcess(process.AreaProcessId);
                }
            }
        }        

        /// <summary>
        /// Demande d'ouverture du dossier patient dans Cyvelix
        /// </summary>
        /// <param name="item"></param>
        private async void OpenPatientFolderInCyvelixAsync(EntryResource item)
        {
            // ExternalId is cast to uint without a check, so a negative value would wrap around.
            try
            {
                await _cyvelixHubClient.ShowPatientFolderAsync((uint)item.ExternalId, CalbeVo.Security.FingerPrint.MachineId);
            }
            catch (Exception x)
            {
                Logger.Error($"Echec de l'ouverture du dossier patient pour l'entrée ID {item.EntryId}", x);
            }
        }

        /// <summary>
        /// Début modification ou ajout d'un élément dans la liste d'attente
        /// </summary>
        /// <param name="item"></param>
        private void BeginChange(EntryResource item = null)
        {
            EntryResource entry = null;
            if (item == null)
            {
                // Nouvel item à la position du praticien courant
                entry = new EntryResource { PractitionerId = PractitionnerIndex.Value };

                // Récupère valeurs par défaut par rapport à l'utilisation... on fait la demande au serveur mais si échec ici alors on utilise les dernière valeur

                // D'abord une vérification dans le dernier item mis à jour (s'il y en a)
                var lastUpdated = Items?.OrderByDescending(x => x.UpdatedAt ?? x.CreatedAt).FirstOrDefault();
                if (lastUpdated == null)
                {
                    //  Maintenant vérification par rapport au passé
                    if (DefaultEntryByPractitioner.ContainsKey(PractitionnerIndex.Value))
                        lastUpdated = DefaultEntryByPractitioner[PractitionnerIndex.Value];
                }
                if (lastUpdated == null)
                {
                    try
                    {
                        // This blocks the UI thread while waiting for the server. Task.Run keeps
                        // the await off the UI context, so the Wait cannot deadlock on it.
                        var task = Task.Run(async () =>
                        {
                            try
                            {
                                return await EntryService.GetDefaultEntryAsync(PractitionnerIndex.Value);
                            }
                            catch
                            {
                                return null;
                            }
                        });

                        task.Wait();

                        // A server failure yields null, and the item is then created without
                        // defaults.
                        lastUpdated = task.Result;

                        if (lastUpdated != null)
                            // garde valeurs en local
                            DefaultEntryByPractitioner[PractitionnerIndex.Value] = lastUpdated;
                    }
                    catch
                    {
                        ;
                    }
                }

                // Si recherche positive sur le serveur ou dans le Items et on recopie les valeurs par défaut
                if (lastUpdated != null)
                {
                    entry.Criticity = lastUpdated.Criticity;
                    entry.Duration_minute = lastUpdated.Duration_minute;
                    // The target date is copied only when it is more than 10 days from now. For
                    // example, a date 12 days out is copied, while one 3 days out is left at the
                    // default.
                    if (lastUpdated.TargetDate_locale > DateTime.Now.AddDays(10d))
                        entry.TargetDate_locale = lastUpdated.TargetDate_locale;
                }
            }
            else
            {
                // Sinon, édition de celui en cours
                entry = new EntryResource(item);
            }

            // Demande l'ouverture de la fiche en mode Dialog
            Messenger.Default.Send(new AddOrUpdateEntryArgs
            {
                Resource = entry,

                // Réponse
                Response = (success, changedEntry) =>
                {
                    if (success.HasValue && success.Value)
                    {
                        // For a new item, Items is not changed here; the EntryCreated hub event is
                        // expected to add it.
                        if (item != null)
                        {
                            // First throws if the entry has already been removed, for example by a
                            // concurrent EntryDeleted event.
                            var index = Items.IndexOf(Items.First(x => x.EntryId == changedEntry.EntryId));
                            Items[index] = changedEntry;
                        }
                    }
                }
            });
            
        }

        /// <summary>
        /// Suppression d'un item dans la liste d'attente
        /// </summary>
        /// <param name="item"></param>
        private void DeleteEntry(EntryResource item)
        {
            Messenger.Default.Send(new MessageBoxArgs
            {
                Question = $"Etes-vous sûr de vouloir supprimer {item.Civility} {item.Name} {item.FirstName} de la liste d'attente ?",

                // Réponse (Oui ou Non)
                Answer = async (isYes) => 
                {
                    // En cas de validation (oui for è suppression)
                    if (isYes)
                    {
                        try
                        {

                            // Appel du service de suppression
                            await DeleteAsync(item);

                            // Si ok alors suppression liste interne
                            Items.Remove(item);
                        }
                        catch (Exception x)
                        {
                            Logger.Error($"Echec de la suppression de l'entrée ID {item.EntryId}", x);
                        }
                    }
                }
            });
        }

        #region Interactive / Selection

        /// <summary>
        /// Mode sélection (par appel depuis un autre service de fiche)
        /// </summary>
        bool _isSelectionMode;
        public bool IsSelectionMode
        {
            get { return _isSelectionMode; }
            set { Set<bool>("IsSelectionMode", ref _isSelectionMode, value); }
        }

        /// <summary>
        /// Affichage en mode intéractif
        /// </summary>
        public void SetInteractivView()
        {
            IsSelectionMode = false;
        }

        /// <summary>
        /// Affichage en mode sélection (demande de sélection d'un items)
        /// </summary>
        public void SetSelectionView(SelectionFilter filter, DelegateSelectEntryResponseEventHandler response)
        {
            // Update command
            itemSelectionCallback = response;

            // Display mode
            IsSelectionMode = true;
        }

        /// <summary>
        /// Delegate en cas de sélection pour renvoyer les résultats à qui de droit
        /// </summary>
        private DelegateSelectEntryResponseEventHandler itemSelectionCallback;
        private void SelectedEntry(EntryResource item)
        {
            // Ne pas envoyer le patient Cyvelix pour le gérer par extension
            item.CyvelixPatient = null;

            // Appel delegate
            itemSelectionCallback?.Invoke(item);

            // Demande le basculement de mode d'affichage
            Messenger.Default.Send<OnEntrySelectionFinishedArgs>(new OnEntrySelectionFinishedArgs());
        }

        #endregion

        #region Edition d'une entrée

        /// <summary>
        /// Flag pour indiquer que le message envoyé par le newPatient est bien en cours d'edition
        /// </summary>
        private bool _editNewPatient;
        public bool EditingNewPatient
        {
            get { return _editNewPatient; }
            set { Set<bool>("EditingNewPatient", ref _editNewPatient, value); }
        }

        #endregion

        #region Appel aux services

        private async Task<EntryResource> CreateAsync(EntryResource item)
        {
            return await EntryService.InsertAsync(item);
        }

        private async Task UpdateAsync(EntryResource item)
        {
            await EntryService.ModifyAsync(item);
        }

        private async Task DeleteAsync(EntryResource item)
        {
            await EntryService.DestroyAsync(item);
        }

        #endregion
    }
}
