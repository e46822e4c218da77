using AssistantBiblioCCAMLib.Converters;
using AssistantBiblioCCAMLib.Datas;
using AssistantBiblioCCAMLib.Extensions;
using AssistantBiblioCCAMLib.Models;
using AssistantContext;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using CalbeVo.Diagnostic;
using PeltaTro;
using PeltaTro.Agreement;
using PeltaTro.AssistantCCAM.Favoris;
using PeltaTro.EntitiesV3;
using CommonServiceLocator;
using SchemaDentaireVectoriel.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using static AssistantBiblioCCAMLib.Models.SoinPatient;
using static SchemaDentaireVectoriel.ViewModel.SchemaDentaireViewModel;

namespace AssistantBiblioCCAMLib.ViewModel
{
    /// <summary>
    /// View model bound to the library view. It exposes no public workflow methods beyond
    /// SendDentsSelection and GetFamilleFromActe; the rest is triggered by bindings, commands and
    /// messenger registrations.
    /// </summary>
    public class BiblioActesViewModel : ViewModelBase
    {
        #region private Services
        /// <summary>
        /// Services are injected by the constructor and never reassigned. Most call sites use the
        /// null-conditional form on _logger.
        /// </summary>
        private readonly ILogManager _logger;
        private readonly IContext _context;
        /// <summary>
        /// Single source for nomenclature acts and families, parametrised acts and families,
        /// favourites, care records and price ceilings; every lookup in this class goes through it.
        /// </summary>
        private readonly IDataAccess _dataAccess;
        /// <summary>
        /// Read for the ConserveSelectionDents setting, which decides whether the chart selection
        /// is cleared after an act is added. Every use checks it for null first.
        /// </summary>
        private readonly IAssistantSettingsAccessService _settingsService;
        #endregion

        #region private constants
        /// <summary>
        /// Tab indexes of the view. ActiveTabIndex holds one of them, and Reset, ChargeLightMode,
        /// the tooth association search and the favourites handlers switch between them.
        /// </summary>
        private const int BiblioTabIndex = 0;

        private const int FavTabIndex = 1;

        private const int SmartTabIndex = 2;

        /// <summary>
        /// Upper bound on the number of a tooth's care records that RechercheActesAssociesDentAsync
        /// examines before it gives up looking for associations.
        /// </summary>
        private const int MAX_PROFONDEUR_RECHERCHE_CODE = 10;

        /// <summary>
        /// Prefix used by part of the log messages; other messages spell the class name out.
        /// </summary>
        private const string LogPrefix = "BiblioActesViewModel";
        #endregion

        /// <summary>
        /// Tab that Reset and ChargeLightMode select in light mode. Its value equals SmartTabIndex.
        /// </summary>
        private int LightModeStartIndex = 2;

        /// <summary>
        /// Tab that Reset selects outside light mode when the caller is not the dental chart, and
        /// the fallback tab in light mode when a tooth search finds no association. Its value
        /// equals FavTabIndex.
        /// </summary>
        private int BaseStartIndex = 1;

        /// <summary>
        /// Flag sur le reset de champs dans l'IHM <br />
        /// sur le StS, ne doit pas être réinitialisé sur la fermeture de l'assistant (ouverture d'une nouvelle fiche)
        /// </summary>
        private bool _ResetFields = true;

        public bool ResetFields
        {
            get { return _ResetFields; }
            // MvvmLight's Set raises PropertyChanged only when the value differs, and with
            // broadcast false it sends no PropertyChangedMessage through the messenger. Every
            // setter in this class uses that form.
            set { Set(ref _ResetFields, value, false); }
        }

        #region private schéma dentaire
        /// <summary>
        /// Chart view model resolved by name in the constructor from the service locator. It stays
        /// null for contexts other than identification and biblio, so its uses are null-checked.
        /// </summary>
        private SchemaDentaireVectoriel.ViewModel.SchemaDentaireViewModel _SchemaDVM = null;
        public SchemaDentaireVectoriel.ViewModel.SchemaDentaireViewModel SchemaDVM
        {
            get { return _SchemaDVM; }
            set { Set(ref _SchemaDVM, value, false); }
        }

        /// <summary>
        /// Request from the main view asking which tooth conversions are available. It is kept
        /// until SearchForDefaultAbsLactAsync answers it through Execute.
        /// </summary>
        private NotificationMessageAction<SchemaDentaireVectoriel.ViewModel.SchemaDentaireViewModel.CanEditDentResult> CanEditDentMessageContent { get; set; }

        /// <summary>
        /// True between receiving that request and answering it. SearchForDefaultAbsLactAsync
        /// returns at once while it is false and clears it in its finally block, so one request
        /// gets at most one answer.
        /// </summary>
        private bool WaitingForCanEditDentResponse { get; set; }

        /// <summary>
        /// Set while SetSchemaDSelection applies a selection coming from the chart, so that
        /// SendDentsSelection does not send it back to the chart and the text command does not
        /// start a second association search.
        /// </summary>
        private bool SettingSchemaDSelection = false;

        /// <summary>
        /// Acts chosen by SearchForDefaultAbsLactAsync. They are used to build the element added
        /// when the chart sends AddActeAbs or AddActeLact, and stay null until that search has
        /// found one.
        /// </summary>
        private ActeParam ActePourDentsABS { get; set; }
        private ActeParam ActePourDentsLACT { get; set; }
        #endregion

        #region Données internes
        /// <summary>
        /// Read-only access to the injected context for the view.
        /// </summary>
        public IContext CurrentContext => _context;

        private bool _EnableNASABiblio = false;

        /// <summary>
        /// Chooses the family source: nomenclature families when true, parametrised V3 families
        /// when false. It also changes how GetSousFamilles and GetActesAsync build sub-families and
        /// acts.
        /// </summary>
        public bool EnableNASABiblio
        {
            get { return _EnableNASABiblio; }
            set
            {
                // A real change reloads the families without rebuilding quick links. The task is
                // not awaited; RefreshBiblioContentAsync logs its own errors.
                if (Set(ref _EnableNASABiblio, value, false))
                {
                    RefreshBiblioContentAsync();
                }
            }
        }

        private DateTime _DateSoin = DateTime.Now;

        /// <summary>
        /// Reference date for validity: quick links, nomenclature acts, search results, favourites
        /// and price ceilings are all looked up against it.
        /// </summary>
        public DateTime DateSoin
        {
            get { return _DateSoin; }
            set
            {
                // On a real change the search is rerun, quick links rebuilt, favourites refiltered
                // and the current sub-family's acts reloaded. The asynchronous calls are started
                // without awaiting, so they can complete in any order.
                if (Set(ref _DateSoin, value, false))
                {
                    FindActesFromSearchText();

                    // Met à jour la liste des QuickLinks avec les dates de validité en cours à la Date de soins
                    ActesPrincipaux = new ObservableCollection<ElementRechercheActe>(GetQuickLinks(DateSoin));
                    ReadPraticienFavorisAsync();
                    GetActesAsync(DateSoin);
                }
            }
        }

        private string _DateSoinText = DateTime.Now.ToShortDateString();
        /// <summary>
        /// Text binding for the care date. Text that does not parse, such as a partial entry while
        /// typing, is kept as typed but leaves DateSoin unchanged.
        /// </summary>
        public string DateSoinText
        {
            get { return _DateSoinText; }
            set
            {
                if (Set(ref _DateSoinText, value, false))
                {
                    // DateTime.TryParse uses the current culture, so the accepted day and month
                    // order follows the machine's settings.
                    if (DateTime.TryParse(_DateSoinText, out DateTime parsedDate))
                    {
                        DateSoin = parsedDate;
                    }
                }
            }
        }

        /// <summary>
        /// Numeros des dents avec une décoration, au format journaleux. Une chaine vide signifie qu'aucune décoration n'est appliquée sur le schéma dentaire.
        /// </summary>
        private string _LDentsSaisie = string.Empty;

        public string LDentsSaisie
        {
            get { return _LDentsSaisie; }
            set { Set(ref _LDentsSaisie, value, false); }
        }

        /// <summary>
        /// Teeth currently selected, as numbers. It is kept in step with the chart through
        /// SetSchemaDSelection, the text command and the UpdateDentition message.
        /// </summary>
        private List<int> _LDentsSelection = new List<int>();

        public List<int> LDentsSelection
        {
            get { return _LDentsSelection; }
            set
            {
                if (!Set(ref _LDentsSelection, value, false))
                {
                    RaisePropertyChanged(nameof(LDentsSelection));
                }
            }
        }

        /// <summary>
        /// Teeth whose associated acts were last looked up. Incoming selections are compared with
        /// it so that the lookup restarts only when the set of teeth changes.
        /// </summary>
        private List<int> _LDentsAssociations = new List<int>();

        public List<int> LDentsAssociations
        {
            get { return _LDentsAssociations; }
            set
            {
                if (!Set(ref _LDentsAssociations, value, false))
                {
                    RaisePropertyChanged(nameof(LDentsSelection));
                }
            }
        }

        /// <summary>
        /// Stocke les familles de la nomenclature
        /// </summary>
        private ObservableCollection<FamilleViewModel> _familles;

        /// <summary>
        /// Families shown as tiles, ordered by Position. RefreshBiblioContentAsync replaces the
        /// whole collection instead of editing it in place.
        /// </summary>
        public ObservableCollection<FamilleViewModel> Familles
        {
            get { return _familles; }
            set { Set(ref _familles, value, false); }
        }

        /// <summary>
        /// Sub-families of the active family followed by a "Retour" entry with ID -1, rebuilt as a
        /// new collection by GetSousFamilles.
        /// </summary>
        private ObservableCollection<SousFamilleViewModel> _SousFamilles = new ObservableCollection<SousFamilleViewModel>();

        public ObservableCollection<SousFamilleViewModel> SousFamilles
        {
            get { return _SousFamilles; }
            set { Set(ref _SousFamilles, value, false); }
        }

        /// <summary>
        /// Quick-link acts valid on DateSoin, rebuilt when the date changes and on a full refresh.
        /// </summary>
        private ObservableCollection<ElementRechercheActe> _ActesPrincipaux = new ObservableCollection<ElementRechercheActe>();

        public ObservableCollection<ElementRechercheActe> ActesPrincipaux
        {
            get { return _ActesPrincipaux; }
            set { Set(ref _ActesPrincipaux, value, false); }
        }

        /// <summary>
        /// Full reload run on the DATACHANGED message: families and quick links first, then, for
        /// parametrised families, each family's acts requested once for the current date, and
        /// finally the default tooth acts. Any exception is logged and the method still returns
        /// true.
        /// </summary>
        private async Task<bool> InitBiblioContentAsync()
        {
            try
            {
                await RefreshBiblioContentAsync(true);

                if (!EnableNASABiblio && Familles != null)
                {
                    // Iterates over a copy, so a change to the Familles collection during the
                    // awaits does not break the enumeration.
                    foreach (var item in Familles.ToList())
                    {
                        await _dataAccess.GetActesParamAsync(item.ID.ToString(), DateSoin);
                    }
                }

                // Runs last, so that the pending chart request is answered only after the data
                // reload has finished.
                await SearchForDefaultAbsLactAsync();
            }
            catch (Exception ex)
            {
                _logger.Error("BiblioActesViewModel - InitBiblioContentAsync", ex, false);
            }
            return true;
        }

        /// <summary>
        /// With full set, the quick links are rebuilt too. Families come either from the
        /// nomenclature or from the V3 parametrised families, and the result replaces Familles.
        /// Errors are logged and true is returned regardless.
        /// </summary>
        private async Task<bool> RefreshBiblioContentAsync(bool full = false)
        {
            try
            {
                if (full)
                {
                    _logger.Info("BiblioActesViewModel - RefreshBiblioContentAsync : Récupération des QuickLinks");
                    // Charge les Quicklinks
                    ActesPrincipaux = new ObservableCollection<ElementRechercheActe>(GetQuickLinks(DateSoin));
                }

                // Stays empty when the source returns null or nothing, so Familles becomes an
                // empty collection rather than null.
                var Fams = new List<FamilleViewModel>();

                if (EnableNASABiblio)
                {
                    _logger.Info("BiblioActesViewModel - RefreshBiblioContentAsync : Récupération des familles NASA");
                    var nomenclatureFamilles = _dataAccess.GetFamillesNomenclatures();
                    if (nomenclatureFamilles != null)
                    {
                        // Each nomenclature Famille is wrapped by FamilleViewModel's constructor
                        // through FamilleToFamilleViewModel.
                        Fams = nomenclatureFamilles.ConvertAll(new Converter<Famille, FamilleViewModel>(FamilleToFamilleViewModel));
                    }
                }
                else
                {
                    _logger.Info("BiblioActesViewModel - RefreshBiblioContentAsync : Récupération des familles d'actes Cyvelix");
                    var famillesV3 = await _dataAccess.GetFamillesParamV3Async();
                    if (famillesV3 != null && famillesV3.Count > 0)
                    {
                        // The name sort only decides ties: the final OrderBy on Position is
                        // stable, so families with equal positions keep alphabetical order. For
                        // example, positions 1, 1, 0 for names B, A, C end as C, A, B.
                        famillesV3 = famillesV3.OrderBy(f => f.NomFamille).ToList();
                        Fams = famillesV3.ConvertAll(new Converter<ActeFamilleV3, FamilleViewModel>(FamilleParamToFamilleViewModel));
                    }
                }

                _logger.Info($"{LogPrefix} - RefreshBiblioContentAsync : {Fams.Count} familles d'actes chargée(s)");

                _logger.Info("BiblioActesViewModel - RefreshBiblioContentAsync : Tri des familles par positions");

                Familles = new ObservableCollection<FamilleViewModel>(Fams.OrderBy(x => x.Position));
            }
            catch (Exception ex)
            {
                _logger.Error("BiblioActesViewModel - RefreshBiblioContentAsync", ex, false);
            }
            return true;
        }

        /// <summary>
        /// Quick links are the nomenclature acts flagged BubbleIt that have an ID and whose
        /// validity range covers the date. Each one is turned into a display element by
        /// GetElementRechercheByActeID, which takes its colour and names from the first family
        /// containing it.
        /// </summary>
        private List<ElementRechercheActe> GetQuickLinks(DateTime dateSoin)
        {
            var QuickLinks = new List<ElementRechercheActe>();
            var ActesBibliotheque = _dataAccess.GetActesNomenclatures();
            if (ActesBibliotheque != null)
            {
                // BubbleIt is the flag that marks an act as a quick link; the other acts are
                // ignored here.
                var QLacts = new List<Acte>(ActesBibliotheque.Where(a => a.BubbleIt));
                if (QLacts != null)
                {
                    foreach (var item in QLacts)
                    {
                        if (item.ID.HasValue && item.DateDebut <= DateSoin && dateSoin <= item.DateFin)
                        {
                            QuickLinks.Add(GetElementRechercheByActeID(item.ID.Value));
                        }
                    }
                }
            }
            return QuickLinks;
        }

        /// <summary>
        /// Method-group converter for List.ConvertAll over nomenclature families.
        /// </summary>
        private static FamilleViewModel FamilleToFamilleViewModel(Famille FamBase)
        {
            return new FamilleViewModel(FamBase);
        }

        /// <summary>
        /// Converter for V3 families; it relies on ActeFamilleV3 being implicitly convertible to
        /// FamilleViewModel.
        /// </summary>
        private static FamilleViewModel FamilleParamToFamilleViewModel(ActeFamilleV3 FamBase)
        {
            return FamBase;
        }

        #region proprietés de binding de la vue

        /// <summary>
        /// Set only by ChargeLightMode on the LIGHTMODE message and never set back to false in this
        /// class. It changes the tab chosen by Reset and enables the fallback tab switch after a
        /// tooth search.
        /// </summary>
        private bool _LightMode = false;
        public bool LightMode
        {
            get { return _LightMode; }
            set { Set(ref _LightMode, value, false); }
        }

        /// <summary>
        /// The view opens on the smart tab until a reset or light mode picks another one.
        /// </summary>
        private int _ActiveTabIndex = SmartTabIndex;
        public int ActiveTabIndex
        {
            get { return _ActiveTabIndex; }
            set { Set(ref _ActiveTabIndex, value, false); }
        }
        /// <summary>
        /// Family grid size for the view. ChargeLightMode switches it to 4 columns and 3 rows and
        /// sets 4 NGAP columns.
        /// </summary>
        private int _NbColumnsFam = 2;
        public int NbColumnsFam
        {
            get { return _NbColumnsFam; }
            set { Set(ref _NbColumnsFam, value, false); }
        }
        private int _NbColumnsNGAP = 0;
        public int NbColumnsNGAP
        {
            get { return _NbColumnsNGAP; }
            set { Set(ref _NbColumnsNGAP, value, false); }
        }

        private int _NbRowsFam = 5;
        public int NbRowsFam
        {
            get { return _NbRowsFam; }
            set { Set(ref _NbRowsFam, value, false); }
        }


        /// <summary>
        /// Flag, true signifie qu'une recherche est en cours.
        /// </summary>
        private bool _Searching = false;

        /// <summary>
        /// Flag, true signifie qu'une recherche est en cours.
        /// </summary>
        public bool Searching
        {
            // Set to true when a search starts and back to false in FindInActes' finally block,
            // after a short pause when the search was quick.
            get { return _Searching; }
            set { Set(ref _Searching, value, false); }
        }
        /// <summary>
        /// Kept in step with ResultatRechercheActes by that property's setter.
        /// </summary>
        private int _NumResultatRecherche = 0;
        public int NumResultatRecherche
        {
            get { return _NumResultatRecherche; }
            set
            {
                Set(ref _NumResultatRecherche, value, false);
            }
        }

        private ObservableCollection<ElementRechercheActe> _ResultatRechercheActes = new ObservableCollection<ElementRechercheActe>();
        /// <summary>
        /// The count is refreshed only when a new collection is assigned, not when the existing one
        /// is modified.
        /// </summary>
        public ObservableCollection<ElementRechercheActe> ResultatRechercheActes
        {
            get { return _ResultatRechercheActes; }
            set
            {
                Set(ref _ResultatRechercheActes, value, false);
                NumResultatRecherche = _ResultatRechercheActes.Count;
            }
        }
        /// <summary>
        /// Result whose IsFocused flag is set. FindInActes focuses the first sorted result, and the
        /// up and down commands move the flag and raise this property after each move. Returns null
        /// when there are no results.
        /// </summary>
        public ElementRechercheActe FocusedElementRecherche
        {
            get
            {
                if (ResultatRechercheActes.Count > 0)
                {
                    return ResultatRechercheActes.ToList().Find(r => r.IsFocused);
                }
                return null;
            }
        }

        /// <summary>
        /// Stocke la totalitée des résultats de la recherche, l'affichage se fait par ChunkArray dans la ressource MenuAsso dans BiblioActes.xaml
        /// </summary>
        private int _NumResultatRechercheParents = 0;
        public int NumResultatRechercheParents
        {
            get { return _NumResultatRechercheParents; }
            set
            {
                Set(ref _NumResultatRechercheParents, value, false);
            }
        }

        /// <summary>
        /// Filled by RechercheActesAssocies from the practitioner's choice and emptied by
        /// ResetAssociation; the setter also updates NumResultatRechercheParents.
        /// </summary>
        private ObservableCollection<ElementRechercheActe> _AssociationActesParents = new ObservableCollection<ElementRechercheActe>();
        /// <summary>
        /// Stocke la totalitée des résultats de la recherche, l'affichage se fait par ChunkArray dans la ressource MenuAsso dans BiblioActes.xaml
        /// </summary>
        public ObservableCollection<ElementRechercheActe> AssociationActesParents
        {
            get { return _AssociationActesParents; }
            set
            {
                Set(ref _AssociationActesParents, value, false);
                NumResultatRechercheParents = _AssociationActesParents.Count;
            }
        }
        /// <summary>
        /// Stocke la totalitée des résultats de la recherche, l'affichage se fait par ChunkArray dans la ressource MenuAsso dans BiblioActes.xaml
        /// </summary>
        private int _NumResultatRechercheEnfants = 0;
        public int NumResultatRechercheEnfants
        {
            get { return _NumResultatRechercheEnfants; }
            set
            {
                Set(ref _NumResultatRechercheEnfants, value, false);
            }
        }

        private ObservableCollection<ElementRechercheActe> _AssociationActesEnfants = new ObservableCollection<ElementRechercheActe>();
        /// <summary>
        /// Stocke la totalitée des résultats de la recherche, l'affichage se fait par ChunkArray dans la ressource MenuAsso dans BiblioActes.xaml
        /// </summary>
        public ObservableCollection<ElementRechercheActe> AssociationActesEnfants
        {
            // Children of the chosen act or decision. They are also returned to senders of the
            // callback variant of REFRESHASSOCIATION.
            get { return _AssociationActesEnfants; }
            set
            {
                Set(ref _AssociationActesEnfants, value, false);
                NumResultatRechercheEnfants = _AssociationActesEnfants.Count;
            }
        }

        private string _SRecherche = string.Empty;

        /// <summary>
        /// Each real change restarts the search. Whitespace-only text cancels the running search
        /// and empties the results instead.
        /// </summary>
        public string SRecherche
        {
            get { return _SRecherche; }
            set
            {
                if (Set(ref _SRecherche, value, false))
                {
                    FindActesFromSearchText();
                }
            }
        }

        /// <summary>
        /// Totalité des résultats d'association sur dents, l'affichage se fait par ChunkArray dans la ressource MenuAsso dans BiblioActes.xaml
        /// </summary>
        private int _NumResultatActeAssoDent = 0;
        public int NumResultatActeAssoDent
        {
            get { return _NumResultatActeAssoDent; }
            set
            {
                Set(ref _NumResultatActeAssoDent, value, false);
            }
        }

        /// <summary>
        /// Children found for the single selected tooth by RechercheActesAssociesDentAsync. Every
        /// new tooth search empties it before looking up again.
        /// </summary>
        private ObservableCollection<ElementRechercheActe> _AssociationActesDent = new ObservableCollection<ElementRechercheActe>();
        /// <summary>
        /// Totalité des résultats d'association sur dents, l'affichage se fait par ChunkArray dans la ressource MenuAsso dans BiblioActes.xaml
        /// </summary>
        public ObservableCollection<ElementRechercheActe> AssociationActesDent
        {
            get { return _AssociationActesDent; }
            set
            {
                Set(ref _AssociationActesDent, value, false);
                NumResultatActeAssoDent = _AssociationActesDent.Count;
            }
        }

        #endregion

        #region gestion des familles

        private FamilleViewModel _FamilleActive = new FamilleViewModel();

        /// <summary>
        /// The follow-ups always run, even when the same family is assigned again: the heading name
        /// is refreshed and the sub-families are rebuilt, which also selects sub-family 1.
        /// </summary>
        public FamilleViewModel FamilleActive
        {
            get { return _FamilleActive; }
            set
            {
                Set(ref _FamilleActive, value, false);
                ConcatFamilleName();
                GetSousFamilles();
            }
        }

        private string _FamilleSelectionName = string.Empty;

        /// <summary>
        /// Heading text built by ConcatFamilleName, for example "name - ", or empty when the family
        /// is not found in the nomenclature.
        /// </summary>
        public string FamilleSelectionName
        {
            get { return _FamilleSelectionName; }
            set
            {
                Set(ref _FamilleSelectionName, value, false);
            }
        }

        private int _IDSFamilleActive = -1;

        /// <summary>
        /// -1 means the user went back to the family list (BackToBiblioCommand or the Retour entry)
        /// and nothing is reloaded. Any other value marks the matching sub-family as selected and
        /// reloads its acts, even when the same ID is set again.
        /// </summary>
        public int IDSFamilleActive
        {
            get { return _IDSFamilleActive; }
            set
            {

                Set(ref _IDSFamilleActive, value, false);
                // Affichage des actes qui correspondent à la sélection de l'utilisateur
                if (-1 != _IDSFamilleActive)
                {
                    // Exactly the sub-families whose ID matches are flagged selected; the others
                    // are cleared, so the highlight follows the last choice.
                    SousFamilles.ToList().ForEach(sf => sf.IsSelected = (sf.ID == _IDSFamilleActive));
                    GetActesAsync(DateSoin);
                }
            }
        }

        private ObservableCollection<ElementRechercheActe> _ActesSousFamille = new ObservableCollection<ElementRechercheActe>();

        /// <summary>
        /// Acts shown for the selected sub-family, replaced as a whole by GetActesAsync.
        /// </summary>
        public ObservableCollection<ElementRechercheActe> ActesSousFamille
        {
            get
            {
                return _ActesSousFamille;
            }
            set
            {
                Set(ref _ActesSousFamille, value, false);
            }
        }

        /// <summary>
        /// First nomenclature family that has a sub-family whose ActesIDs contain the act. Returns
        /// null if none matches or if the nomenclature list is null.
        /// </summary>
        public Famille GetFamilleFromActe(int ActeID)
        {
            return _dataAccess.GetFamillesNomenclatures()?.Find(F => F.SousFamilles.Exists(SF => SF.ActesIDs.Contains(ActeID)));
        }

        /// <summary>
        /// Builds the sub-family tiles for the active family. When FamilleActive is null only the
        /// Retour entry is produced, with an empty colour.
        /// </summary>
        private void GetSousFamilles()
        {
            var listeSousFamilles = new List<SousFamilleViewModel>();
            string couleur = string.Empty;
            if (FamilleActive != null)
            {
                listeSousFamilles.AddRange(FamilleActive.SousFamilles);
                couleur = FamilleActive.Color;
                // A parametrised family with no sub-families gets one synthetic sub-family with ID
                // 1 that copies the family's colour and labels, so its acts can still be
                // displayed.
                if (listeSousFamilles.Count == 0 && !EnableNASABiblio)
                {
                    listeSousFamilles.Add(new SousFamilleViewModel()
                    {
                        IDFamille = FamilleActive.ID,
                        Color = FamilleActive.Color,
                        Libelle1 = FamilleActive.Libelle1,
                        Libelle2 = FamilleActive.Libelle2,
                        Libelle3 = FamilleActive.Libelle3,
                        ID = 1
                    });
                }
            }
            // The Retour entry is always added last. Its ID -1 makes IDSFamilleActive skip loading
            // acts when it is chosen.
            listeSousFamilles.Add(new SousFamilleViewModel()
            {
                ID = -1,
                Libelle1 = "Retour",
                IconName = "Reply",
                Color = couleur
            });
            SousFamilles = new ObservableCollection<SousFamilleViewModel>(listeSousFamilles);
            // Selecting ID 1 makes the synthetic sub-family load at once. For nomenclature
            // families it opens whichever sub-family has ID 1, or shows an empty act list when
            // none has.
            SFamilleSelectionCommand.Execute(1);
        }

        /// <summary>
        /// Builds ActesSousFamille for the selected sub-family and sorts it by PositionCyvelix and
        /// then Libelle. Nomenclature mode lists the sub-family's acts by ID. Parametrised mode
        /// turns each parametrised act of the family into one or two elements when a nomenclature
        /// act valid on dateReference matches its CCAM code, or into an out-of-nomenclature element
        /// when no nomenclature act matches at all. Exceptions are logged and leave the previous
        /// list in place.
        /// </summary>
        private async Task GetActesAsync(DateTime dateReference)
        {
            try
            {
                var listeActes = new List<ElementRechercheActe>();
                if (FamilleActive != null)
                {
                    // No sub-family with the active ID, for example after going back, leads to an
                    // empty act list.
                    var sousFamille = SousFamilles.ToList().Find(sf => sf.ID == IDSFamilleActive);
                    if (sousFamille != null)
                    {
                        if (EnableNASABiblio)
                        {
                            // Acts listed in the sub-family but not found in the nomenclature are
                            // skipped silently.
                            foreach (int acteId in sousFamille.ActesIDs)
                            {
                                Acte acte = _dataAccess.GetActeNomenclatureById(acteId);
                                if (acte != null)
                                {
                                    listeActes.Add(new ElementRechercheActe(_context)
                                    {
                                        Color = FamilleActive.Color,
                                        Libelle = acte.Libelle,
                                        LibelleCourt = !string.IsNullOrEmpty(acte.LibelleCourt) ? acte.LibelleCourt : acte.Libelle,
                                        FamilleName = FamilleActive.LibelleF.Replace("\r\n", " "),
                                        ParentFamID = FamilleActive.ID.Value,
                                        SFamilleName = sousFamille.LibelleF.Replace("\r\n", " "),
                                        ParentSFamID = sousFamille.ID.Value,
                                        ActeID = acte.ID
                                    });
                                }
                            }
                        }
                        else
                        {
                            // The family's parametrised acts for the current care date;
                            // FamilleActive.ID is passed as text.
                            var actesCyvelix = await _dataAccess.GetActesParamAsync(FamilleActive.ID.ToString(), DateSoin);
                            if (actesCyvelix != null && actesCyvelix.Count > 0)
                            {
                                // CCAM codes present in the family. They select the decisions
                                // whose criteria are compared further down.
                                var codesListe = actesCyvelix.Where(actP => !string.IsNullOrWhiteSpace(actP.CodeCCAM)).Select(actP => actP.CodeCCAM).ToList();

                                actesCyvelix.ForEach(acteCyvelix =>
                                {
                                    var code = acteCyvelix.CodeCCAM;
                                    bool acteTrouve = false;
                                    bool codeDirect = false;
                                    Decision decision = null;
                                    var actesNomenclature = new List<Acte>();

                                    if (!string.IsNullOrWhiteSpace(code))
                                    {
                                        // A nomenclature act matches when its direct code equals
                                        // the code, when its direct code is longer than 7
                                        // characters and contains the code, or when one of its
                                        // decisions carries exactly the code. For example, a
                                        // 10-character direct code containing a 7-character code
                                        // matches it.
                                        actesNomenclature = _dataAccess?.GetActesNomenclatures()?.Where(acteN => acteN.ActeDirect?.Code == code
                                            || (acteN.ActeDirect != null && acteN.ActeDirect.Code.Length > 7 && acteN.ActeDirect.Code.Contains(code))
                                            || acteN.Decisions.Exists(vd => vd.Acte.Code == code)).ToList();

                                        // Only the first match valid on dateReference is used.
                                        // When matches exist but none is valid on that date,
                                        // acteTrouve stays false while the list is not empty, so
                                        // nothing at all is added for this act.
                                        var acteNomenclature = actesNomenclature.Find(a => a.DateDebut <= dateReference && dateReference <= a.DateFin);
                                        acteTrouve = acteNomenclature != null;
                                        if (acteTrouve)
                                        {
                                            codeDirect = !string.IsNullOrWhiteSpace(acteNomenclature.ActeDirect?.Code);
                                            // The decision is the direct act when the nomenclature
                                            // act has a direct code, otherwise the decision whose
                                            // code equals the parametrised code.
                                            decision = codeDirect ? acteNomenclature.ActeDirect : acteNomenclature.Decisions.Find(d => d.Acte.Code == code)?.Acte;
                                            if (decision != null)
                                            {
                                                // A price ceiling whose basket is CSS for the
                                                // patient's status overrides the basket of the
                                                // decision.
                                                var plafond = _dataAccess.GetPlafondConventionActe(decision.Code, _context.PatientStatus, DateSoin);
                                                if (plafond != null && plafond.Panier == PeltaTro.ElviMex.AMCPyx.PanierDeSoinPlafond.CSS)
                                                    decision.PanierDeSoin = PanierDeSoin.CSS;
                                            }

                                            // Considered once per nomenclature act, however many
                                            // parametrised acts point to it. The grouped element
                                            // built here is added to the list only in the
                                            // non-direct case below.
                                            if (!listeActes.Exists(a => a.ActeID == acteNomenclature.ID))
                                            {
                                                if (!codeDirect)
                                                {
                                                    // An act without a direct code is still treated as
                                                    // direct when exactly one parametrised act of the
                                                    // family carries one of its decision codes. For
                                                    // example, two parametrised acts mapping to two
                                                    // decisions of the same act keep it non-direct, so a
                                                    // grouped element is shown.
                                                    codeDirect = actesCyvelix.Where(a => !string.IsNullOrWhiteSpace(a.CodeCCAM) && acteNomenclature.Decisions.Exists(d => d.Acte.Code == a.CodeCCAM)).Count() == 1;
                                                }

                                                // Other parametrised acts with the same CCAM code.
                                                // Their references become the element's preferred
                                                // parametrised acts.
                                                var actesMemeCode = actesCyvelix.Where(a => !string.IsNullOrWhiteSpace(a.CodeCCAM) && a.CodeCCAM == code);
                                                var elemNomenclature = new ElementRechercheActe(_context)
                                                {
                                                    Libelle = acteNomenclature.Libelle,
                                                    LibelleCourt = !string.IsNullOrEmpty(acteNomenclature.LibelleCourt) ? acteNomenclature.LibelleCourt : acteNomenclature.Libelle,
                                                    FamilleName = FamilleActive.LibelleF.Replace("\r\n", " "),
                                                    ParentFamID = FamilleActive.ID.Value,
                                                    SFamilleName = sousFamille.LibelleF.Replace("\r\n", " "),
                                                    ParentSFamID = sousFamille.ID.Value,
                                                    ActeID = acteNomenclature.ID,
                                                    ActeDirect = codeDirect ? code : string.Empty,
                                                    PanierCourant = codeDirect && decision != null ? decision.PanierDeSoin : (PanierDeSoin)(-1),
                                                    PrefsActesCyvelix = actesMemeCode?.Select(a => a.RefActe).ToList(),
                                                    FromCyvelixParam = true
                                                };

                                                // The extra label shows the CCAM code and, when
                                                // there is one, the basket name.
                                                if (codeDirect && decision != null)
                                                {
                                                    string compLibelle = "Code CCAM : " + acteCyvelix.CodeCCAM;
                                                    if (decision.PanierDeSoin != PanierDeSoin.Aucun)
                                                        compLibelle += " - Panier : " + PanierNomConverter.GetNomFromPanier(decision.PanierDeSoin);
                                                    elemNomenclature.CompLibelle = compLibelle;
                                                }

                                                if (!codeDirect)
                                                {
                                                    // Préremplit les critères dont les valeurs sont communes à toutes les décisions de la famille
                                                    var decisions = acteNomenclature.Decisions.Where(d => codesListe.Contains(d.Acte.Code))?.ToList();
                                                    // Only criteria of the generic multi-selection, spin
                                                    // or radio types can be pre-filled.
                                                    var eligibles = new List<CritereType> { CritereType.GenericMultiSelection, CritereType.GenericSpin, CritereType.GenericRadio };
                                                    var criteres = acteNomenclature.Criteres.Where(c => eligibles.Contains(c.Type))?.ToList();
                                                    if (criteres != null)
                                                    {
                                                        foreach (var crit in criteres)
                                                        {
                                                            // The first decision's values for the criterion are
                                                            // compared with every other decision's values as
                                                            // sets, in both directions. For example, {A,B} and
                                                            // {B,A} agree while {A} and {A,B} do not, and a
                                                            // decision lacking the criterion stops the
                                                            // comparison.
                                                            var valeurs = decisions.First().Conditions.Find(cond => cond.CritereID == crit.ID)?.Valeurs;
                                                            if (valeurs != null)
                                                            {
                                                                bool identiques = true;
                                                                for (int i = 1; i < decisions.Count; i++)
                                                                {
                                                                    var autresValeurs = decisions[i].Conditions.Find(cond => cond.CritereID == crit.ID)?.Valeurs;
                                                                    identiques = autresValeurs != null;
                                                                    if (!identiques)
                                                                        break;
                                                                    var diff1 = valeurs.Except(autresValeurs).ToList();
                                                                    var diff2 = autresValeurs.Except(valeurs).ToList();
                                                                    identiques = !diff1.Any() && !diff2.Any();
                                                                    if (!identiques)
                                                                        break;
                                                                }
                                                                if (identiques)
                                                                {
                                                                    // Pre-filled only when all compared decisions agree,
                                                                    // so the user is not asked again for a value that
                                                                    // cannot differ.
                                                                    elemNomenclature.PrefsCriteres.Add(crit.ID, valeurs);
                                                                }
                                                            }
                                                        }
                                                    }
                                                    listeActes.Add(elemNomenclature);
                                                }
                                            }

                                            // Parametrised acts sharing both code and reference
                                            // with this one; the first of them supplies the
                                            // display position.
                                            var actesCorrespondants = actesCyvelix.Where(a => !string.IsNullOrWhiteSpace(a.CodeCCAM) && a.CodeCCAM == code && a.RefActe == acteCyvelix.RefActe).ToList();
                                            // One element per parametrised act with a valid match.
                                            // It carries the parametrised label, the nomenclature
                                            // short label, the CCAM code as direct code and the
                                            // decision's basket, or -1 when there is no decision.
                                            var elemCyvelix = new ElementRechercheActe(_context)
                                            {
                                                Libelle = acteCyvelix.Libelle,
                                                LibelleCourt = !string.IsNullOrEmpty(acteNomenclature.LibelleCourt) ? acteNomenclature.LibelleCourt : acteNomenclature.Libelle,
                                                FamilleName = FamilleActive.LibelleF.Replace("\r\n", " "),
                                                ParentFamID = FamilleActive.ID.Value,
                                                SFamilleName = sousFamille.LibelleF.Replace("\r\n", " "),
                                                ParentSFamID = sousFamille.ID.Value,
                                                ActeID = acteNomenclature.ID,
                                                ActeDirect = string.IsNullOrWhiteSpace(acteCyvelix.CodeCCAM) ? acteCyvelix.RefActe : acteCyvelix.CodeCCAM,
                                                PrefsActesCyvelix = actesCorrespondants.Select(a => a.RefActe).ToList(),
                                                PanierCourant = decision != null ? decision.PanierDeSoin : (PanierDeSoin)(-1),
                                                FromCyvelixParam = true,
                                                ActeColor = acteCyvelix.Color,
                                                CodeActeParam = acteCyvelix.RefActe,
                                                DatePeremption = acteNomenclature.DateFin
                                            };

                                            if (decision != null)
                                            {
                                                string compLibelle = "Code CCAM : " + acteCyvelix.CodeCCAM;
                                                if (decision.PanierDeSoin != PanierDeSoin.Aucun)
                                                    compLibelle += " - Panier : " + PanierNomConverter.GetNomFromPanier(decision.PanierDeSoin);
                                                elemCyvelix.CompLibelle = compLibelle;
                                            }

                                            if (actesCorrespondants.Count > 0)
                                            {
                                                elemCyvelix.PositionCyvelix = actesCorrespondants[0].Position;
                                            }

                                            // The act's end date is kept only when the code
                                            // resolves to an act that is no longer valid three
                                            // months after the care date. Otherwise DatePeremption
                                            // becomes DateTime.MaxValue.
                                            if (_dataAccess.GetActeNomenclatureByCode(acteCyvelix.CodeCCAM, DateSoin.AddMonths(3), out Acte acteFutur) || acteFutur == null)
                                            {
                                                elemCyvelix.DatePeremption = DateTime.MaxValue;
                                            }
                                            listeActes.Add(elemCyvelix);
                                        }
                                    }

                                    // Parametrised acts without any nomenclature counterpart,
                                    // blank code included, are shown as out-of-nomenclature
                                    // elements with ActeID -1 and the parametrised act itself in
                                    // ActeHN.
                                    if (!acteTrouve && actesNomenclature.Count == 0)
                                    {
                                        listeActes.Add(new ElementRechercheActe(_context)
                                        {
                                            Color = FamilleActive.Color,
                                            Libelle = acteCyvelix.Libelle,
                                            LibelleCourt = acteCyvelix.Libelle,
                                            ActeDirect = acteCyvelix.RefActe,
                                            FamilleName = FamilleActive.LibelleF.Replace("\r\n", " "),
                                            ParentFamID = FamilleActive.ID.Value,
                                            SFamilleName = sousFamille.LibelleF.Replace("\r\n", " "),
                                            ParentSFamID = sousFamille.ID.Value,
                                            ActeID = -1,
                                            FromCyvelixParam = true,
                                            FromCyvelixParamNGAPOrHN = true,
                                            ActeHN = acteCyvelix,
                                            ActeColor = acteCyvelix.Color,
                                            CodeActeParam = acteCyvelix.RefActe,
                                            PositionCyvelix = acteCyvelix.Position
                                        });
                                    }
                                });
                            }
                        }
                    }
                }

                // Orders by PositionCyvelix ascending, then by label using the current culture.
                // For example, positions 2, 1, 1 with labels B, C, A give A, C, B.
                listeActes.Sort((x, y) =>
                {
                    int comparaison = x.PositionCyvelix.CompareTo(y.PositionCyvelix);
                    if (comparaison == 0)
                        return x.Libelle.CompareTo(y.Libelle);
                    return comparaison;
                });
                ActesSousFamille = new ObservableCollection<ElementRechercheActe>(listeActes);
            }
            catch (Exception ex)
            {
                _logger.Error("BiblioActesViewModel - GetActesAsync", ex, false);
            }
        }

        /// <summary>
        /// Builds the heading from the nomenclature family with the active ID. The three labels are
        /// joined by spaces, trimmed and followed by " - ": labels "Soins", "" and "" give "Soins -
        /// ".
        /// </summary>
        private void ConcatFamilleName()
        {
            if (FamilleActive != null && FamilleActive.ID.HasValue)
            {
                Famille famille = _dataAccess.GetFamilleNomenclatureById(FamilleActive.ID.Value);
                if (famille != null)
                {
                    string nom = famille.Libelle1 + " " + famille.Libelle2 + " " + famille.Libelle3;
                    FamilleSelectionName = nom.Trim() + " - ";
                    return;
                }
            }
            FamilleSelectionName = string.Empty;
        }

        #endregion

        #endregion

        #region Constructeur
        /// <summary>
        /// Stores the services, picks the chart view model from the context name and registers
        /// every messenger handler. Handlers registered with the context name as token only receive
        /// messages sent with that token; those registered without a token only receive untokened
        /// messages such as RESET and DATACHANGED.
        /// </summary>
        public BiblioActesViewModel(ILogManager logger, IContext context, IDataAccess dataV3, IAssistantSettingsAccessService assistantSettingsAccessService)
        {
            _logger = logger;
            _logger?.Info("Creation de BiblioActesViewModel");
            _context = context;
            _dataAccess = dataV3;
            _settingsService = assistantSettingsAccessService;
            try
            {
                // The identification context uses the light chart and the biblio context the
                // library chart; any other context leaves SchemaDVM null.
                switch (context.ContextName)
                {
                    // mode biblio lite
                    case nameof(ContextNames.identification):
                        SchemaDVM = ServiceLocator.Current.GetInstance<SchemaDentaireViewModel>("SchemaDLight");
                        break;
                    case nameof(ContextNames.biblio):
                        SchemaDVM = ServiceLocator.Current.GetInstance<SchemaDentaireViewModel>("SchemaDLib");
                        break;
                }
                // Selections made on the chart reach SetSchemaDSelection through this event. If
                // resolving the chart fails, the empty catch below leaves SchemaDVM null and the
                // registrations still run.
                if (SchemaDVM != null)
                    SchemaDVM.OnDentsSelectionChanged += SetSchemaDSelection;
            }
            catch { }

            // Tooth selection sent by another component. The association search restarts only when
            // the sets differ in either direction; for example [11,12] against [12,11] counts as
            // no change.
            MessengerInstance.Register(this, _context.ContextName, (DentsSelectionNotificationMessage x) =>
            {
                if (x.Notification == MvvmMessengerHelper.REFRESHASSOCIATION)
                {
                    var li1 = LDentsAssociations.Except(x.Dents).ToList();
                    var li2 = x.Dents.Except(LDentsAssociations).ToList();
                    if (li1.Any() || li2.Any())
                    {
                        LDentsAssociations = x.Dents;
                        RechercheActesAssociesDent(LDentsAssociations);
                    }
                }
            });
            // Hook sur le message reçu de la fenêtre de l'Assistant, si l'onglet biblio est actif, reset la page des assos suite à un détourage par exemple
            MessengerInstance.Register(this, (ModuleAppelantNotificationMessage x) =>
            {
                if (x.Notification == MvvmMessengerHelper.RESET)
                    Reset(x.ModuleAppelant);
            });
            // Hook sur le message qui récupère la décision CCAM par l'utilisateur. Si la décision contient des associations, on les affiche
            MessengerInstance.Register(this, _context.ContextName, (ChoixPraticienNotificationMessage x) =>
            {
                // REFRESHASSOCIATION replaces the parent and child lists from the practitioner's
                // choice; BIBLIOADDACTE reuses the add command with the message's ChoixBase.
                if (x.Notification == MvvmMessengerHelper.REFRESHASSOCIATION)
                {
                    if (x.Choix != null)
                    {
                        RechercheActesAssocies(x.Choix);
                    }
                }
                else if (x.Notification == MvvmMessengerHelper.BIBLIOADDACTE)
                {
                    AjoutActeCommand.Execute(x.ChoixBase);
                }
            });
            // Same refresh, but the sender also receives the resulting lists through the callback.
            // The callback runs even when Choix is null, and then carries the previous lists.
            MessengerInstance.Register(this, _context.ContextName, (ChoixPraticienNotificationMessageAction<RActesAssoCallbackArgs> x) =>
            {
                if (x.Notification == MvvmMessengerHelper.REFRESHASSOCIATION)
                {
                    if (x.Choix != null)
                    {
                        RechercheActesAssocies(x.Choix);
                    }
                    x.Execute(new RActesAssoCallbackArgs()
                    {
                        LAssoParents = AssociationActesParents.ToList(),
                        LAssoEnfants = AssociationActesEnfants.ToList()
                    });
                }
            });
            // Hook sur le message reçu de la fenêtre de l'Assistant, reset la page des assos suite à un ajout d'acte
            MessengerInstance.Register(this, _context.ContextName, (NotificationMessage x) =>
            {
                // RESETASSOCIATION empties both association lists; LIGHTMODE switches the layout
                // to light mode.
                if (x.Notification == MvvmMessengerHelper.RESETASSOCIATION)
                    ResetAssociation();
                else if (x.Notification == MvvmMessengerHelper.LIGHTMODE)
                    ChargeLightMode();
            });

            // Untokened DATACHANGED triggers a full reload. InitBiblioContentAsync catches and
            // logs its own errors.
            MessengerInstance.Register(this, async (NotificationMessage x) =>
            {
                if (x.Notification == MvvmMessengerHelper.DATACHANGED)
                    await InitBiblioContentAsync();
            });

            MessengerInstance.Register(this, _context?.ContextName, (SchemaDMessageArgs x) =>
            {
                // When the chart's dentition changes, each selected tooth is shifted by 40 towards
                // the number the new dentition contains. A number above 50 that is not listed
                // drops by 40 (51 becomes 11); a number up to 50 whose +40 counterpart is listed
                // rises (11 becomes 51 when 51 is present).
                if (x.Action == SchemaDMessengerAction.UpdateDentition)
                {
                    var UpdatedSelection = new List<int>();
                    LDentsSelection.ForEach(d =>
                    {
                        var dentAjustee = d;
                        if (dentAjustee > 50)
                        {
                            if (!x.DentsNumeros.Contains(dentAjustee))
                                dentAjustee -= 40;
                        }
                        else if (x.DentsNumeros.Contains(dentAjustee + 40))
                            dentAjustee += 40;
                        UpdatedSelection.Add(dentAjustee);
                    });
                    // Only a changed selection is applied locally and then sent to the chart with
                    // zones, which avoids needless round trips.
                    if (!LDentsSelection.ContentEquals(UpdatedSelection))
                    {
                        // Runs first so that LDentsSelection already holds the adjusted list when
                        // the zones are computed from it just below.
                        SetSchemaDSelection(new SchemaDMessageArgs(SchemaDMessengerAction.SetSelection)
                        {
                            DentsNumeros = UpdatedSelection,
                            SelectionMode = SchemaDentaireVectoriel.ViewModel.SelectionMode.Multi
                        });
                        var zones = new List<SchemaDentaireZoneSelector.SDZoneSelector.Zone>();
                        var fullSelect = SchemaDentaireVectoriel.SchemaDBase.GetZonesFromSelection(LDentsSelection, ref zones);
                        var s = new SchemaDMessageArgs(SchemaDMessengerAction.SetSelection)
                        {
                            DentsNumeros = LDentsSelection,
                            ZonesSelection = zones,
                            FullZoneSelection = fullSelect,
                            SelectionMode = SchemaDentaireVectoriel.ViewModel.SelectionMode.Multi
                        };
                        MessengerInstance.Send(s, _context.ContextName);
                    }
                }
                else if (x.Action == SchemaDMessengerAction.AddActeAbs || x.Action == SchemaDMessengerAction.AddActeLact)
                {
                    if (x.Action == SchemaDMessengerAction.AddActeAbs)
                    {
                        var colorStr = DecryptColor(ActePourDentsABS.Color);
                        var elem = new ElementRechercheActe(_context)
                        {
                            Color = colorStr,
                            Libelle = ActePourDentsABS.Libelle,
                            LibelleCourt = ActePourDentsABS.Libelle,
                            ActeDirect = ActePourDentsABS.RefActe,
                            FamilleName = ActePourDentsABS.Libelle,
                            ActeID = -1,
                            FromCyvelixParam = true,
                            FromCyvelixParamNGAPOrHN = true,
                            ActeHN = ActePourDentsABS,
                            ActeColor = ActePourDentsABS.Color,
                            CodeActeParam = ActePourDentsABS.RefActe,
                            PositionCyvelix = ActePourDentsABS.Position
                        };
                        MessengerInstance.Send(new ChoixPraticienNotificationMessageAction<SuccessCallbackArgs>(MvvmMessengerHelper.ADDACTE, (SuccessCallbackArgs response) => { })
                        {
                            ChoixBase = elem,
                            DateSoin = DateSoin
                        }, _context.ContextName);
                    }
                    else if (x.Action == SchemaDMessengerAction.AddActeLact)
                    {
                        var colorStr = DecryptColor(ActePourDentsLACT.Color);
                        var elem = new ElementRechercheActe(_context)
                        {
                            Color = colorStr,
                            Libelle = ActePourDentsLACT.Libelle,
                            LibelleCourt = ActePourDentsLACT.Libelle,
                            FamilleName = ActePourDentsLACT.Libelle,
                            ActeDirect = ActePourDentsLACT.RefActe,
                            ActeID = -1,
                            FromCyvelixParam = true,
                            FromCyvelixParamNGAPOrHN = true,
                            ActeHN = ActePourDentsLACT,
                            ActeColor = ActePourDentsLACT.Color,
                            CodeActeParam = ActePourDentsLACT.RefActe,
                            PositionCyvelix = ActePourDentsLACT.Position
                        };
                        MessengerInstance.Send(new ChoixPraticienNotificationMessageAction<SuccessCallbackArgs>(MvvmMessengerHelper.ADDACTE, (SuccessCallbackArgs response) => { })
                        {
                            ChoixBase = elem,
                            DateSoin = DateSoin
                        }, _context.ContextName);
                    }

                    // Unless the ConserveSelectionDents setting is on, the chart selection and the
                    // tooth text are cleared after the add, the same way ResetSelection does.
                    if (_settingsService != null && !_settingsService.ConserveSelectionDents)
                    {
                        LDentsSaisie = "";
                        MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.SetSelection)
                        {
                            DentsNumeros = new List<int>(),
                            FullZoneSelection = false,
                            ZonesSelection = new List<SchemaDentaireZoneSelector.SDZoneSelector.Zone>(),
                            ZonesSelectionString = String.Empty
                        }, _context.ContextName);
                    }
                }
            });

            // Communique avec la vue principale utilisée dans la version Light Full de l'Acctes CCAM
            MessengerInstance.Register(this, _context.ContextName, (NotificationMessageAction<CanEditDentResult> x) =>
            {
                // Only the SetContent request is kept. It is answered later by
                // SearchForDefaultAbsLactAsync during InitBiblioContentAsync, after the next
                // DATACHANGED.
                if (x.Notification == SchemaDMessengerAction.SetContent.ToString())
                {
                    CanEditDentMessageContent = x;
                    WaitingForCanEditDentResponse = true;
                }
            });

            // Favourites handlers are registered in a separate method but in the same constructor
            // pass.
            RegisterFavorisMessages();

            _logger?.Info("Creation du BiblioActesViewModel => OK");
        }

        /// <summary>
        /// Detaches the chart selection handler when the instance is finalised.
        /// </summary>
        ~BiblioActesViewModel()
        {
            if (SchemaDVM != null)
                SchemaDVM.OnDentsSelectionChanged -= SetSchemaDSelection;
        }

        #endregion

        #region Gestion association

        /// <summary>
        /// Running text search and the source that cancels it. Both are replaced on every new
        /// search by FindActesFromSearchText.
        /// </summary>
        private CancellationTokenSource CurrentSearchCancellationTokenSource { get; set; }

        private Task CurrentSearch { get; set; }

        /// <summary>
        /// Takes the associations of the selected act, plus those of the decided code when a
        /// decision was taken, and replaces both association lists with new collections.
        /// </summary>
        private void RechercheActesAssocies(IChoixPraticien Choix)
        {
            if (Choix != null && Choix.ActeSelection != null)
            {
                RechercheActesAssocies(Choix.ActeSelection.RefActe, Choix.DecisionPrise ? Choix.ActeDetermine.Code : null, out List<ElementRechercheActe> LParents, out List<ElementRechercheActe> LEnfants);
                AssociationActesParents = new ObservableCollection<ElementRechercheActe>(LParents);
                AssociationActesEnfants = new ObservableCollection<ElementRechercheActe>(LEnfants);
            }
        }

        /// <summary>
        /// Collects the source act's associations, and, for acts without a direct code, those of
        /// the decision matching CodeDecision. Each association becomes an element valid on
        /// DateSoin, parents and children go to separate lists, and both lists are sorted with the
        /// element type's default ordering. HideAssociation clears the parent and child markers, as
        /// the tooth search requires.
        /// </summary>
        private void RechercheActesAssocies(Acte ActeSource, string CodeDecision, out List<ElementRechercheActe> LParents, out List<ElementRechercheActe> LEnfants, bool HideAssociation = false)
        {
            LParents = new List<ElementRechercheActe>();
            LEnfants = new List<ElementRechercheActe>();

            ElementRechercheActe actR;
            foreach (RefActeAssocie actA in ActeSource.ActesAssocies)
            {
                actR = GetElementRechercheActeFromRefActeAssocie(actA, DateSoin);
                if (actR != null)
                {
                    if (HideAssociation)
                        actR.FromAssociationParent = actR.FromAssociationEnfant = false;
                    if (actA.Type == AssociationType.Parent)
                        LParents.Add(actR);
                    else
                        LEnfants.Add(actR);
                }
            }

            if (!string.IsNullOrEmpty(CodeDecision))
            {
                // Ne pas importer pour les CCAM NASA les associations de type "décision" qui pointent vers le code CCAM principal
                if (ActeSource.ActeDirect == null || string.IsNullOrEmpty(ActeSource.ActeDirect.Code))
                {
                    // Decision codes are compared after MinimalForm on both sides, so differences
                    // removed by that normalisation do not prevent a match.
                    foreach (RefActeAssocie actA in ActeSource.Decisions.Find(d => d.Acte.Code.MinimalForm() == CodeDecision.MinimalForm()).ActesAssocies)
                    {
                        actR = GetElementRechercheActeFromRefActeAssocie(actA, DateSoin);
                        if (actR != null)
                        {
                            if (HideAssociation)
                                actR.FromAssociationParent = actR.FromAssociationEnfant = false;
                            if (actA.Type == AssociationType.Parent)
                                LParents.Add(actR);
                            else
                                LEnfants.Add(actR);
                        }
                    }
                }
            }
            LParents.Sort();
            LEnfants.Sort();
        }

        /// <summary>
        /// Returns null when the association has no act ID or when the act is not valid on
        /// dateReference. For acts without a direct code it narrows the element to one decision: a
        /// single precision code becomes the direct code and its decision's label replaces the act
        /// label; otherwise, when the exclusions leave exactly one decision, for example 3
        /// exclusions among 4 decisions, the remaining decision's code is used.
        /// </summary>
        private ElementRechercheActe GetElementRechercheActeFromRefActeAssocie(RefActeAssocie AA, DateTime dateReference)
        {
            ElementRechercheActe acteR = null;
            if (AA.ActeID.HasValue)
            {
                acteR = GetElementRechercheByActeID(AA.ActeID.Value);
                // Marks where the element came from, so the view can tell parent associations from
                // child ones.
                acteR.FromAssociationEnfant = AA.Type == AssociationType.Enfant;
                acteR.FromAssociationParent = AA.Type == AssociationType.Parent;
                Acte acteN = _dataAccess.GetActeNomenclatureById(AA.ActeID.Value);
                if (acteN != null)
                {
                    if (dateReference < acteN.DateDebut || dateReference > acteN.DateFin)
                    {
                        return null;
                    }

                    if (acteN.ActeDirect == null || string.IsNullOrEmpty(acteN.ActeDirect.Code))
                    {
                        if (AA.PrecisionCodesCCAM.Count == 1)
                        {
                            acteR.ActeDirect = AA.PrecisionCodesCCAM.First();
                            var vd = acteN.Decisions.Find(d => d.Acte.Code.MinimalForm() == acteR.ActeDirect.MinimalForm());
                            if (vd != null)
                            {
                                acteR.Libelle = vd.Acte.Libelle;
                            }
                        }
                        else if (AA.ExclusionCodesCCAM.Count == acteN.Decisions.Count - 1)
                        {
                            var vdir = acteN.Decisions.Find(d => !AA.ExclusionCodesCCAM.Contains(d.Acte.Code));
                            acteR.ActeDirect = vdir.Acte.Code;
                        }
                    }
                }
            }
            return acteR;
        }

        /// <summary>
        /// Scans the nomenclature families in order for the first sub-family listing the ID, then
        /// builds an element with that family's colour and concatenated names. Returns null when no
        /// sub-family lists the ID or the act is not found.
        /// </summary>
        private ElementRechercheActe GetElementRechercheByActeID(int IDrecherche)
        {
            foreach (Famille Fam in _dataAccess.GetFamillesNomenclatures())
            {
                SousFamille SFam = Fam.SousFamilles.Find(SF => SF.ActesIDs.Contains(IDrecherche));
                if (SFam != null)
                {
                    Acte acte = _dataAccess.GetActeNomenclatureById(IDrecherche);
                    if (acte != null)
                    {
                        return new ElementRechercheActe(_context)
                        {
                            Color = Fam.Color,
                            Libelle = acte.Libelle,
                            LibelleCourt = !string.IsNullOrEmpty(acte.LibelleCourt) ? acte.LibelleCourt : acte.Libelle,
                            FamilleName = Fam.ConcatLibelle(),
                            ParentFamID = Fam.ID.Value,
                            SFamilleName = SFam.ConcatLibelle(),
                            ParentSFamID = SFam.ID.Value,
                            ActeID = acte.ID
                        };
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Running tooth association search and its cancellation source, handled like the text
        /// search pair.
        /// </summary>
        private CancellationTokenSource CurrentAssoDentSearchCancellationTokenSource { get; set; }

        private Task CurrentAssoDentSearch { get; set; }

        /// <summary>
        /// Cancels the previous tooth search only when it is still running and not already
        /// cancelled, then starts a new one. The new source is stored after the task has been
        /// started.
        /// </summary>
        private void RechercheActesAssociesDent(List<int> DentsNums)
        {
            try
            {
                if (CurrentAssoDentSearchCancellationTokenSource != null && !CurrentAssoDentSearchCancellationTokenSource.IsCancellationRequested)
                {
                    if (CurrentAssoDentSearch != null && !CurrentAssoDentSearch.IsCompleted)
                    {
                        CurrentAssoDentSearchCancellationTokenSource.Cancel();
                    }
                }
                var cancellationTokenSource = new CancellationTokenSource();
                CurrentAssoDentSearch = RechercheActesAssociesDentAsync(DentsNums, cancellationTokenSource.Token);
                CurrentAssoDentSearchCancellationTokenSource = cancellationTokenSource;
            }
            catch (Exception ex)
            {
                if (!(ex is TaskCanceledException))
                {
                    _logger?.Error("BiblioActesViewModel - RechercheActesAssociesDent", ex, false);
                }
            }
        }

        /// <summary>
        /// Runs on the thread pool and only for a single selected tooth. That tooth's care records
        /// are walked from the end of the list, stopping after MAX_PROFONDEUR_RECHERCHE_CODE
        /// records, at the first record that no longer includes the tooth, or at the first whose
        /// code yields child associations. Cancellation is checked between steps and raised as a
        /// TaskCanceledException, which the catch below logs.
        /// </summary>
        private Task RechercheActesAssociesDentAsync(List<int> DentsNums, CancellationToken cancellationToken)
        {
            Task task = null;
            task = Task.Run(async () =>
            {
                try
                {
                    // Emptied on every run, so selecting no tooth or several teeth leaves the
                    // tooth association list empty.
                    AssociationActesDent = new ObservableCollection<ElementRechercheActe>();
                    if (DentsNums.Count == 1)
                    {
                        int dent = DentsNums.First();
                        List<SoinPatient> dentsSoins = await _dataAccess.GetSoinsForDentAsync(dent);

                        if (cancellationToken.IsCancellationRequested)
                            throw new TaskCanceledException(task);

                        if (dentsSoins != null && dentsSoins.Count > 0)
                        {
                            int count = 0;
                            for (int i = dentsSoins.Count - 1; i >= 0; i--)
                            {
                                SoinPatient soin = dentsSoins[i];

                                bool outOfRange = !soin.Dents.Contains(dent);
                                if (count == MAX_PROFONDEUR_RECHERCHE_CODE | outOfRange)
                                    break;

                                // Record codes are compared in MinimalForm; a record without a
                                // code is skipped but still counts towards the limit.
                                string code = soin.CodeCCAM?.MinimalForm();
                                if (!string.IsNullOrWhiteSpace(code))
                                {
                                    // First nomenclature act with a decision code or direct code
                                    // containing the record's code after MinimalForm, so a shorter
                                    // record code can match a longer act code.
                                    Acte acteCCAM = _dataAccess.GetActesNomenclatures()?.Find(a => a.Decisions.Exists(v => v.Acte.Code.MinimalForm().Contains(code))
                                    || (a.ActeDirect != null && a.ActeDirect.Code.MinimalForm().Contains(code)));

                                    if (cancellationToken.IsCancellationRequested)
                                        throw new TaskCanceledException(task);

                                    if (acteCCAM != null)
                                    {
                                        RechercheActesAssocies(acteCCAM, code, out List<ElementRechercheActe> LParents, out List<ElementRechercheActe> LEnfants, true);

                                        if (cancellationToken.IsCancellationRequested)
                                            throw new TaskCanceledException(task);

                                        if (LEnfants != null && LEnfants.Count > 0)
                                        {
                                            // The children are published through DispatcherHelper,
                                            // and an ADDACTE message carrying them as an
                                            // association choice is sent with the care date.
                                            await DispatcherHelper.RunAsync(() =>
                                            {
                                                AssociationActesDent = new ObservableCollection<ElementRechercheActe>(LEnfants);
                                                // une fois l'association trouvée, on positionne la BiblioActes à la bonne position
                                                MessengerInstance.Send(new ChoixPraticienNotificationMessageAction<SuccessCallbackArgs>(MvvmMessengerHelper.ADDACTE, (SuccessCallbackArgs response) =>
                                                { })
                                                {
                                                    ChoixBase = new ChoixBaseAssociation(LEnfants, true),
                                                    DateSoin = DateSoin
                                                }, _context.ContextName);
                                            });
                                            // Stops at the first record that yields children;
                                            // older records are not examined.
                                            break;
                                        }
                                    }
                                }

                                count++;
                            }
                        }

                        // In light mode, when the smart tab is showing and no association was
                        // found, the view falls back to BaseStartIndex.
                        if (LightMode && ActiveTabIndex == SmartTabIndex && AssociationActesDent.Count == 0)
                        {
                            ActiveTabIndex = BaseStartIndex;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger?.Error("BiblioActesViewModel - RechercheActesAssociesDentAsync", ex, false);
                }
            });
            return task;
        }
        #endregion

        #region Gestion recherche
        /// <summary>
        /// Ordonne la recherche de correspondance dans les actes NASA et les actes V3, en fonction de la saisie utilisateur
        /// </summary>
        private void FindActesFromSearchText()
        {
            // Blank text cancels any running search and empties the results in place.
            if (string.IsNullOrWhiteSpace(SRecherche))
            {
                CurrentSearchCancellationTokenSource?.Cancel();
                ResultatRechercheActes.Clear();
                return;
            }

            try
            {
                // Cancels the previous search only when it is still running; a finished task
                // leaves its source untouched.
                if (CurrentSearchCancellationTokenSource != null && !CurrentSearchCancellationTokenSource.IsCancellationRequested)
                {
                    if (CurrentSearch != null && !CurrentSearch.IsCompleted)
                    {
                        CurrentSearchCancellationTokenSource.Cancel();
                    }
                }
                var cancellationTokenSource = new CancellationTokenSource();
                CurrentSearch = FindInActes(SRecherche, cancellationTokenSource.Token);
                CurrentSearchCancellationTokenSource = cancellationTokenSource;

            }
            catch (Exception ex)
            {
                _logger?.Error("BiblioActesViewModel - FindActesFromSearchText", ex, false);
            }
        }

        /// <summary>
        /// Clears the results at once, then on the thread pool gathers matches from three sources
        /// in order: nomenclature elements (only for queries of three characters or more),
        /// favourites, and the parametrised acts of every V3 family. Cancellation returns null
        /// between sources; the continuation sorts, focuses the first result and publishes the
        /// list.
        /// </summary>
        private Task FindInActes(string recherche, CancellationToken cancellationToken)
        {
            ResultatRechercheActes = new ObservableCollection<ElementRechercheActe>();
            return Task.Run(async () =>
            {
                var liste = new List<ElementRechercheActe>();

                if (string.IsNullOrWhiteSpace(recherche))
                {
                    Searching = false;
                    return null;
                }
                var StartTime = DateTime.Now;
                Searching = true;
                int resCount = 0;
                bool rechercheCourte;
                try
                {
                    _logger?.Info("BiblioActesViewModel - FindInActes - Démarrage de la recherche pour -" + recherche + "-");

                    // Queries of one or two characters skip the nomenclature pass and make
                    // favourites match by label prefix. The length is measured before
                    // normalisation.
                    rechercheCourte = recherche.Length < 3;
                    // The query is normalised the same way as the codes and labels it is compared
                    // with.
                    recherche = recherche.MinimalForm().RemoveDiacritics();

                    // Nomenclature elements for the care date. They also serve further down as the
                    // cache of replacement acts.
                    var RElems = _dataAccess.GetNomenclatureRElements(DateSoin);
                    if (!rechercheCourte)
                    {
                        _logger?.Info("BiblioActesViewModel - FindInActes (" + recherche + ")- recherche dans la nomenclature CCAM NASA => START");
                        RElems?.ForEach(r =>
                        {
                            // TestActeRecherche fills r by reference. A nomenclature element is
                            // added only once per ActeID among the non-parametrised results.
                            if (_dataAccess.GetActeNomenclatureById(r.ActeID.Value).TestActeRecherche(recherche, ref r, true, true, true, true) && !liste.Exists(e => !e.FromCyvelixParam && e.ActeID == r.ActeID))
                                liste.Add(r);
                        });
                        resCount = liste.Count();
                        _logger?.Info($"{LogPrefix} - FindInActes ({recherche})- recherche dans la nomenclature CCAM NASA => {resCount} résultats");
                    }

                    if (cancellationToken.IsCancellationRequested) { return null; }

                    _logger?.Info("BiblioActesViewModel - FindInActes (" + recherche + ")- recherche parmi les favoris => START");
                    liste.AddRange(FindInFavs(recherche, rechercheCourte));
                    _logger?.Info($"{LogPrefix} - FindInActes ({recherche})- recherche parmi les favoris => {liste.Count() - resCount} résultats");
                    resCount = liste.Count();


                    if (cancellationToken.IsCancellationRequested) { return null; }

                    _logger?.Info("BiblioActesViewModel - FindInActes (" + recherche + ")- recherche d'un code d'acte Cyvelix => START");

                    // Every V3 family is scanned, with one GetActesParamAsync call per family;
                    // cancellation is checked after each call.
                    var Fams = await _dataAccess.GetFamillesParamV3Async();
                    // Records of CCAM codes that are no longer valid on the care date together
                    // with their alternatives.
                    var formerActes = await _dataAccess.GetFormerActesAsync(DateSoin);

                    foreach (var fam in Fams)
                    {
                        var actesCyvelix = await _dataAccess.GetActesParamAsync(fam.NumeroFamille.ToString(), DateSoin);
                        if (cancellationToken.IsCancellationRequested) { return null; }
                        if (actesCyvelix != null)
                        {
                            actesCyvelix.ForEach(act =>
                            {
                                var refStr = act.RefActe.MinimalForm().RemoveDiacritics();
                                var nomStr = act.Libelle.MinimalForm().RemoveDiacritics();
                                // Parametrised acts are tested on reference, label and code; the
                                // NGAP code stands in when the CCAM code is blank.
                                TestActeParamRecherche(recherche, act.RefActe, act.Libelle, string.IsNullOrWhiteSpace(act.CodeCCAM) ? act.CodeNGAP : act.CodeCCAM, out bool nomMatch, out bool codeMatch, out bool nomMatchExact, out bool codeMatchExact, out bool ccamMatch);
                                if (codeMatch | nomMatch | ccamMatch)
                                {
                                    // Acts without a CCAM code are out-of-nomenclature elements
                                    // carrying the parametrised act in ActeHN, with the reference
                                    // as direct code.
                                    var elem = new ElementRechercheActe(_context)
                                    {
                                        Color = fam.NomFamille.ToHtmlColor(),
                                        LibelleCourt = act.Libelle,
                                        FamilleName = fam.NomFamille,
                                        ParentFamID = fam.NumeroFamille,
                                        ActeID = -1,
                                        FromCyvelixParam = true,
                                        FromCyvelixParamNGAPOrHN = string.IsNullOrWhiteSpace(act.CodeCCAM),
                                        ActeHN = string.IsNullOrWhiteSpace(act.CodeCCAM) ? act : null,
                                        ActeDirect = string.IsNullOrWhiteSpace(act.CodeCCAM) ? act.RefActe : act.CodeCCAM,
                                        ActeColor = act.Color,
                                        CodeActeParam = act.RefActe
                                    };

                                    if (!elem.FromCyvelixParamNGAPOrHN)
                                    {
                                        // For acts with a CCAM code, the nomenclature act valid on
                                        // the care date supplies the ID, the end date and the
                                        // basket, taken from the direct code or else from the
                                        // matching decision, with a CSS override from the price
                                        // ceiling.
                                        bool acteValide = _dataAccess.GetActeNomenclatureByCode(act.CodeCCAM, DateSoin, out Acte acteN);
                                        // FEATURE 13979: les actes pour lesquels on passe par la modale de config Bridge (Bridge ou implant) sont traités comme des actes hors nomenclature
                                        if (acteValide && acteN.SpecialAction != SpecialActionType.ConfigurerBridge)
                                        {
                                            elem.ActeID = acteN.ID;
                                            elem.DatePeremption = acteN.DateFin;
                                            elem.PrefsActesCyvelix = new List<string> { act.RefActe };
                                            if (acteN.ActeDirect != null && string.Compare(acteN.ActeDirect.Code.MinimalForm(), act.CodeCCAM.MinimalForm()) == 0)
                                                elem.PanierCourant = acteN.ActeDirect.PanierDeSoin;
                                            else
                                            {
                                                var vd = acteN.Decisions.Find(d => string.Compare(d.Acte.Code.MinimalForm(), act.CodeCCAM.MinimalForm()) == 0);
                                                if (vd != null)
                                                    elem.PanierCourant = vd.Acte.PanierDeSoin;
                                            }

                                            if (!string.IsNullOrWhiteSpace(act.CodeCCAM))
                                            {
                                                var code = _dataAccess.GetPlafondConventionActe(act.CodeCCAM, _context.PatientStatus, DateSoin);
                                                if (code != null && code.Panier == PeltaTro.ElviMex.AMCPyx.PanierDeSoinPlafond.CSS)
                                                    elem.PanierCourant = PanierDeSoin.CSS;
                                            }
                                        }
                                        else if (!acteValide && acteN != null)
                                        {
                                            // le code n'est plus valide à la date de soins : on recherche l'acte de remplacement
                                            try
                                            {
                                                // A code that resolves to an act no longer valid on
                                                // the care date is not listed itself. When a
                                                // former-act record gives an alternative valid on
                                                // that date, the cached element of the replacement
                                                // act is added instead, once per act.
                                                if (!string.IsNullOrWhiteSpace(elem.ActeDirect))
                                                {
                                                    var formerActe = formerActes.FirstOrDefault(x => x.NoMoreValidCcamCode == elem.ActeDirect);
                                                    if (formerActe != null
                                                        && _dataAccess.GetActeNomenclatureByCode(formerActe.Alternatives.First(), DateSoin, out Acte replacementActe)
                                                        && !liste.Any(x => x.ActeID == replacementActe.ID))
                                                    {
                                                        var cachedReplacementActe = RElems.FirstOrDefault(x => x.ActeID == replacementActe.ID);
                                                        if (cachedReplacementActe != null)
                                                        {
                                                            liste.Add(cachedReplacementActe);
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                _logger?.Error("BiblioActesViewModel - FindInActes - gestion des FormerActes", ex, false);
                                            }
                                            // Ends this act's lambda, so the invalid code itself
                                            // never reaches the list.
                                            return;
                                        }
                                        else
                                        {
                                            // Code unknown to the nomenclature, or an act needing
                                            // the bridge configuration: shown as out of
                                            // nomenclature with the CCAM code as direct code,
                                            // expiring at the act's end date when an act exists.
                                            elem.PrefsActesCyvelix = new List<string> { act.RefActe };
                                            elem.FromCyvelixParamNGAPOrHN = true;
                                            elem.ActeHN = act;
                                            elem.ActeDirect = act.CodeCCAM;
                                            elem.DatePeremption = acteN == null ? DateTime.MaxValue : acteN.DateFin;
                                        }
                                    }

                                    if (codeMatch | nomMatch | ccamMatch)
                                    {
                                        elem.Libelle = act.Libelle ?? "";
                                        // Only nomenclature-backed elements get the code and
                                        // basket line.
                                        if (!elem.FromCyvelixParamNGAPOrHN)
                                            elem.CompLibelle = $"Code CCAM : {act.CodeCCAM} - Panier : {PanierNomConverter.GetNomFromPanier(elem.PanierCourant)}";
                                        // An exact code or label match skips the word scan and
                                        // leaves MatchCoefficient at its default. Otherwise the
                                        // words of the reference (when the code matched) or of the
                                        // label are scanned: the first word equal to, starting
                                        // with or containing the query scores 1, 2 or 3 plus its
                                        // index. For example, a second word starting with the
                                        // query gives 2 + 1 = 3; with no such word the coefficient
                                        // is -1.
                                        var match = -1;
                                        // si le code ou le nom de l'acte est le même que le terme recherché, coefficient de match à 0
                                        if (codeMatchExact | nomMatchExact)
                                        {
                                            match = 0;
                                        }
                                        else // sinon, on recherche le début de correspondance
                                        {
                                            List<string> matchList = codeMatch ? refStr.Split(' ').ToList() : nomStr.Split(' ').ToList();

                                            foreach (string s in matchList)
                                            {
                                                if (string.Compare(s, recherche) == 0)
                                                {
                                                    match = 1;
                                                }
                                                else if (s.StartsWith(recherche))
                                                {
                                                    match = 2;
                                                }
                                                else if (s.Contains(recherche))
                                                {
                                                    match = 3;
                                                }
                                                if (match > 0)
                                                {
                                                    match += matchList.IndexOf(s);
                                                    break;
                                                }
                                            }
                                            elem.MatchCoefficient = match;
                                        }

                                        // Same three-month rule as in GetActesAsync:
                                        // DatePeremption keeps the act's end date only for codes
                                        // that will not be valid three months after the care date.
                                        if (_dataAccess.GetActeNomenclatureByCode(act.CodeCCAM, DateSoin.AddMonths(3), out Acte acte) || acte == null)
                                        {
                                            elem.DatePeremption = DateTime.MaxValue;
                                        }

                                        liste.Add(elem);
                                    }
                                }
                            });
                        }
                    }
                    _logger?.Info($"{LogPrefix} - FindInActes ({recherche})- recherche d'un code d'acte Cyvelix => {liste.Count() - resCount} résultats");
                    resCount = liste.Count();
                    if (cancellationToken.IsCancellationRequested) { return null; }
                }
                catch (Exception f)
                {
                    _logger?.Error(LogPrefix, f, false);
                }
                finally
                {
                    // Searching is cleared in finally, after a short delay when the search
                    // finished quickly.
                    var now = DateTime.Now;
                    var delta = now - StartTime;
                    if (delta.Milliseconds < 500)
                    {
                        await Task.Delay((500 - delta.Milliseconds));
                    }
                    Searching = false;
                }

                return liste;
            }, cancellationToken).ContinueWith((antecedent) =>
            {
                _logger?.Info("BiblioActesViewModel - FindInActes - Continue pour -" + recherche + "-");
                // Null on cancellation or blank text. Nothing is published then or for an empty
                // list, so the list cleared at the start stays empty.
                var liste = antecedent.Result;
                if (liste != null && liste.Count > 0)
                {
                    _logger?.Info($"{LogPrefix} - FindInActes - Affichage du résultat pour -{recherche}- ({liste.Count} résultats)");
                    // Sorted with the element type's default ordering before the first result is
                    // focused for keyboard navigation.
                    liste.Sort();
                    liste.First().IsFocused = true;
                    // The new collection is assigned on the UI thread, which also refreshes
                    // NumResultatRecherche.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        ResultatRechercheActes = new ObservableCollection<ElementRechercheActe>(liste);
                    });
                }
                else
                {
                    _logger?.Info("BiblioActesViewModel - FindInActes - Aucun résultat trouvé pour -" + recherche + "-");
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Normalises code and label the same way as the query, then reports exact and partial
        /// matches. With startsWith, code and label must begin with the query; otherwise the code
        /// must contain it and the label must hold the query's words in order, each starting at a
        /// word boundary. CCAMMatch is a prefix test on the CCAM code in MinimalForm.
        /// </summary>
        private void TestActeParamRecherche(string recherche, string CodeActe, string NomActe, string CodeCCAM, out bool NomMatch, out bool CodeMatch, out bool NomMatchExact, out bool CodeMatchExact, out bool CCAMMatch, bool startsWith = false)
        {
            CodeActe = CodeActe.MinimalForm().RemoveDiacritics();
            NomActe = NomActe.MinimalForm().RemoveDiacritics();
            CodeMatchExact = string.Compare(CodeActe, recherche) == 0;
            CodeMatch = startsWith ? CodeActe.StartsWith(recherche) : CodeActe.Contains(recherche);
            NomMatchExact = string.Compare(NomActe, recherche) == 0;
            CCAMMatch = !string.IsNullOrEmpty(CodeCCAM) && CodeCCAM.MinimalForm().StartsWith(recherche);
            NomMatch = false;

            // FEATURE 13830
            if (startsWith)
            {
                NomMatch = NomActe.StartsWith(recherche);
            }
            else
            {
                var listeMots = recherche.Split(' ').ToList();
                listeMots.ForEach(s => s.Trim());

                string reg = string.Empty;

                // The query "a b" builds the pattern \ba(.*)\bb(.*), so "a" must start a word and
                // a later word must start with "b".
                listeMots.ForEach(s => reg += $@"\b{s}(.*)");
                var m = Regex.Match(NomActe, reg);
                NomMatch = m.Success;
            }
        }

        #endregion

        #region gestion commandes
        /// <summary>
        /// Reinitialise la page de Association
        /// </summary>
        private void ResetAssociation()
        {
            AssociationActesEnfants = new ObservableCollection<ElementRechercheActe>();
            AssociationActesParents = new ObservableCollection<ElementRechercheActe>();
        }

        /// <summary>
        /// Clearing SRecherche through its setter also cancels the running search.
        /// </summary>
        private void ResetRecherche()
        {
            SRecherche = string.Empty;
            ResultatRechercheActes = new ObservableCollection<ElementRechercheActe>();
        }
        /// <summary>
        /// Reinitialisation de la fenêtre
        /// </summary>
        /// <param name="ModuleAppelant">Module de l'assistant appelant (Schéma Dentaire/Biblio/Identification)</param>
        private void Reset(ModuleAppelantNotificationMessage.ModuleAppelantType ModuleAppelant)
        {
            ResetAssociation();
            ResetRecherche();
            // Light mode always lands on LightModeStartIndex; otherwise a reset coming from the
            // dental chart opens the library tab and any other caller BaseStartIndex.
            ActiveTabIndex =
                LightMode
                ? LightModeStartIndex
                : (ModuleAppelant == ModuleAppelantNotificationMessage.ModuleAppelantType.SchemaDentaire
                    ? BiblioTabIndex
                    : BaseStartIndex);
        }

        /// <summary>
        /// Answers the pending CanEditDent request. For each kind, a single act returned by
        /// GetActesFromRepGraphAsync is used as is; with several acts, the first whose reference or
        /// label contains "ABS" is used for the first kind, and "LAIT" or "LACT" for the second.
        /// The flags tell the requester which acts were found, errors are logged, and the waiting
        /// flag is cleared either way.
        /// </summary>
        private async Task SearchForDefaultAbsLactAsync(bool deepSearch = true)
        {
            try
            {
                if (!WaitingForCanEditDentResponse || CanEditDentMessageContent == null)
                {
                    return;
                }

                // CanEditDentResult is a value type, so default gives a zeroed result whose two
                // flags are then set explicitly.
                var res = default(CanEditDentResult);
                res.canTransfoAbs = res.canTransfoLact = false;

                var actesAbs = await _dataAccess.GetActesFromRepGraphAsync(2, true);
                if (actesAbs != null && actesAbs.Count > 0)
                {
                    var acteAbs = actesAbs.Count == 1 ? actesAbs[0] : actesAbs.Find(a => a.RefActe.Contains("ABS") || a.Libelle.Contains("ABS"));
                    if (acteAbs != null)
                    {
                        ActePourDentsABS = acteAbs;
                        res.canTransfoAbs = true;
                    }
                }

                var actesLact = await _dataAccess.GetActesFromRepGraphAsync(1, true);
                if (actesLact != null && actesLact.Count > 0)
                {
                    var acteLact = actesLact.Count == 1 ? actesLact[0] : actesLact.Find(a => a.RefActe.Contains("LAIT") || a.RefActe.Contains("LACT") || a.Libelle.Contains("LAIT") || a.Libelle.Contains("LACT"));
                    if (acteLact != null)
                    {
                        ActePourDentsLACT = acteLact;
                        res.canTransfoLact = true;
                    }
                }

                // Answered even when neither act was found, with both flags false.
                CanEditDentMessageContent.Execute(res);
            }
            catch (Exception ex)
            {
                _logger?.Error("BiblioActesViewModel - SearchForDefaultAbsLactAsync", ex, false);
            }
            finally
            {
                WaitingForCanEditDentResponse = false;
            }
        }

        /// <summary>
        /// Applies a multi-selection coming from the chart: the selected teeth, their formatted
        /// text and the association teeth are set, then the tooth search restarts. Other selection
        /// modes are ignored.
        /// </summary>
        private void SetSchemaDSelection(SchemaDMessageArgs x)
        {
            try
            {
                if (x.SelectionMode == SchemaDentaireVectoriel.ViewModel.SelectionMode.Multi)
                {
                    SettingSchemaDSelection = true;
                    LDentsSelection = x.DentsNumeros;
                    LDentsSaisie = DentsToStringConverter.GetFormatedDentsStrFromList(x.DentsNumeros);
                    LDentsAssociations = x.DentsNumeros;
                    RechercheActesAssociesDent(LDentsAssociations);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error("BiblioActesViewModel - SetSchemaDSelection", ex, false);
            }
            finally
            {
                // Cleared in finally so that an exception does not leave SendDentsSelection
                // blocked.
                SettingSchemaDSelection = false;
            }
        }

        /// <summary>
        /// Denser layout for the light view: 4×3 family grid, 4 NGAP columns and the light-mode
        /// start tab.
        /// </summary>
        private void ChargeLightMode()
        {
            LightMode = true;
            NbColumnsFam = 4;
            NbRowsFam = 3;
            NbColumnsNGAP = 4;
            ActiveTabIndex = LightModeStartIndex;
        }

        /// <summary>
        /// Asks the chart to take the current selection, unless that selection is itself being
        /// applied from the chart.
        /// </summary>
        public void SendDentsSelection()
        {
            if (!SettingSchemaDSelection)
                MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.AskSelection)
                {
                    DentsNumeros = LDentsSelection,
                    SelectionMode = SchemaDentaireVectoriel.ViewModel.SelectionMode.Multi
                }, _context.ContextName);
        }

        /// <summary>
        /// Clears the chart selection and the tooth text unless the ConserveSelectionDents setting
        /// is on.
        /// </summary>
        private void ResetSelection()
        {
            if (_settingsService != null && !_settingsService.ConserveSelectionDents)
            {
                LDentsSaisie = "";
                MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.SetSelection)
                {
                    DentsNumeros = new List<int>(),
                    FullZoneSelection = false,
                    ZonesSelection = new List<SchemaDentaireZoneSelector.SDZoneSelector.Zone>(),
                    ZonesSelectionString = String.Empty
                }, _context.ContextName);
            }
        }
        private RelayCommand<TextChangedEventArgs> _SchemaDSelectionFromTextCommand = null;

        /// <summary>
        /// Parses the typed teeth. Text that does not parse does nothing. A parsed set that differs
        /// from the selection updates it, sends it with its zones to the chart and asks the chart
        /// for its selection; the association search restarts on every successful parse unless a
        /// chart selection is being applied.
        /// </summary>
        public RelayCommand<TextChangedEventArgs> SchemaDSelectionFromTextCommand
        {
            get
            {
                return _SchemaDSelectionFromTextCommand ?? (_SchemaDSelectionFromTextCommand = new RelayCommand<TextChangedEventArgs>((T) =>
                {
                    if (SchemaDentaireVectoriel.SchemaDBase.GetDentsFullList(LDentsSaisie, out List<int> newDentsSelection))
                    {
                        var li1 = LDentsSelection.Except(newDentsSelection).ToList();
                        var li2 = newDentsSelection.Except(LDentsSelection).ToList();
                        if (li1.Any() || li2.Any())
                        {
                            LDentsSelection = newDentsSelection;
                            var zones = new List<SchemaDentaireZoneSelector.SDZoneSelector.Zone>();
                            var fullSelect = SchemaDentaireVectoriel.SchemaDBase.GetZonesFromSelection(LDentsSelection, ref zones);
                            var s = new SchemaDMessageArgs(SchemaDMessengerAction.SetSelection)
                            {
                                DentsNumeros = LDentsSelection,
                                ZonesSelection = zones,
                                FullZoneSelection = fullSelect,
                                SelectionMode = SchemaDentaireVectoriel.ViewModel.SelectionMode.Multi
                            };
                            MessengerInstance.Send(s, _context.ContextName);
                            SendDentsSelection();

                        }
                        LDentsAssociations = newDentsSelection;
                        if (!SettingSchemaDSelection)
                            RechercheActesAssociesDent(LDentsAssociations);
                    }
                }));
            }
        }

        private RelayCommand<FamilleViewModel> _familleSelectionCommand = null;

        /// <summary>
        /// Setting the family rebuilds its sub-families and opens sub-family 1.
        /// </summary>
        public RelayCommand<FamilleViewModel> FamilleSelectionCommand
        {
            get
            {
                return _familleSelectionCommand
                    ?? (_familleSelectionCommand = new RelayCommand<FamilleViewModel>((Famille) =>
                    {
                        FamilleActive = Famille;
                    }));
            }
        }
        private RelayCommand<int> _sFamilleSelectionCommand = null;

        public RelayCommand<int> SFamilleSelectionCommand
        {
            get
            {
                return _sFamilleSelectionCommand
                    ?? (_sFamilleSelectionCommand = new RelayCommand<int>((IDSFamille) =>
                    {
                        IDSFamilleActive = IDSFamille;
                    }));
            }
        }

        private RelayCommand<object> _ajoutActeCommand = null;

        /// <summary>
        /// Favourite results carry the favourite's container ID in ActeID, set by
        /// FavMatchRecherche; it is used to find the favourite and send LOADFAVORI. Anything else
        /// is sent as ADDACTE. On success the callback clears the chart selection (depending on
        /// settings) and the search.
        /// </summary>
        public RelayCommand<object> AjoutActeCommand
        {
            get
            {
                return _ajoutActeCommand
                    ?? (_ajoutActeCommand = new RelayCommand<object>((Param) =>
                    {
                        if (Param is ElementRechercheActe element && element.IsFavori)
                        {
                            // A favourite ID found in no loaded container sends nothing.
                            var fav = GetFavById(element.ActeID.Value);
                            if (fav != null)
                                MessengerInstance.Send(new FavoriNotificationMessageAction<SuccessCallbackArgs>(MvvmMessengerHelper.LOADFAVORI, (SuccessCallbackArgs response) =>
                                {
                                    if (response.Success)
                                    {
                                        ResetSelection();
                                        ResetRecherche();
                                    }
                                })
                                {
                                    Favori = fav,
                                    DateSoin = DateSoin
                                }, _context.ContextName);
                        }
                        else
                        {
                            MessengerInstance.Send(new ChoixPraticienNotificationMessageAction<SuccessCallbackArgs>(MvvmMessengerHelper.ADDACTE, (SuccessCallbackArgs response) =>
                            {
                                if (response.Success)
                                {
                                    ResetSelection();
                                    ResetRecherche();
                                }
                            })
                            {
                                ChoixBase = Param, // le choix de la vue sera null au premier appel. L'appel suivant ne peut se faire qu'a partir de la callback La Date doit avoir été saisie. 
                                DateSoin = DateSoin
                            }, _context.ContextName);
                        }
                    }));
            }
        }

        private RelayCommand<object> _backToBiblioCommand = null;

        /// <summary>
        /// -1 is the ID of the Retour entry, and with it the setter skips reloading acts.
        /// </summary>
        public RelayCommand<object> BackToBiblioCommand
        {
            get
            {
                return _backToBiblioCommand
                    ?? (_backToBiblioCommand = new RelayCommand<object>((Param) =>
                    {
                        IDSFamilleActive = -1;
                    }));
            }
        }

        private RelayCommand _SelectUpResultCommand = null;

        /// <summary>
        /// Moves the focus one result up; nothing happens at the top or when no result is focused.
        /// </summary>
        public RelayCommand SelectUpResultCommand
        {
            get
            {
                return _SelectUpResultCommand
                    ?? (_SelectUpResultCommand = new RelayCommand(() =>
                    {
                        if (ResultatRechercheActes.Count > 0)
                        {
                            ElementRechercheActe ActiveElement = ResultatRechercheActes.ToList().Find(r => r.IsFocused);
                            if (ActiveElement != null)
                            {
                                int position = ResultatRechercheActes.IndexOf(ActiveElement);
                                if (position > 0)
                                {
                                    ResultatRechercheActes[position - 1].IsFocused = true;
                                    ActiveElement.IsFocused = false;
                                    RaisePropertyChanged(() => FocusedElementRecherche);
                                }
                            }
                        }
                    }));
            }
        }

        private RelayCommand _SelectDownResultCommand = null;

        /// <summary>
        /// Moves the focus one result down; nothing happens at the bottom or when no result is
        /// focused.
        /// </summary>
        public RelayCommand SelectDownResultCommand
        {
            get
            {
                return _SelectDownResultCommand
                    ?? (_SelectDownResultCommand = new RelayCommand(() =>
                    {
                        if (ResultatRechercheActes.Count > 0)
                        {
                            ElementRechercheActe ActiveElement = ResultatRechercheActes.ToList().Find(r => r.IsFocused);
                            if (ActiveElement != null)
                            {
                                int position = ResultatRechercheActes.IndexOf(ActiveElement);
                                if (position < ResultatRechercheActes.Count - 1)
                                {
                                    ResultatRechercheActes[position + 1].IsFocused = true;
                                    ActiveElement.IsFocused = false;
                                    RaisePropertyChanged(() => FocusedElementRecherche);
                                }
                            }
                        }
                    }));
            }
        }

        private RelayCommand _SelectResultCommand = null;

        /// <summary>
        /// Keyboard validation: adds the focused result and sends END_ADD_ACTE_BY_KEYBOARD; with no
        /// results and an empty search it sends VALIDATION instead. Both go through
        /// Messenger.Default with the context token.
        /// </summary>
        public RelayCommand SelectResultCommand
        {
            get
            {
                return _SelectResultCommand
                    ?? (_SelectResultCommand = new RelayCommand(() =>
                    {
                        if (ResultatRechercheActes.Count > 0)
                        {
                            ElementRechercheActe ActiveElement = ResultatRechercheActes.ToList().Find(r => r.IsFocused);
                            if (ActiveElement != null)
                            {
                                AjoutActeCommand.Execute(ActiveElement);
                                Messenger.Default.Send(new NotificationMessage(MvvmMessengerHelper.END_ADD_ACTE_BY_KEYBOARD), _context.ContextName);
                            }
                        }
                        else if (string.IsNullOrEmpty(SRecherche))
                            Messenger.Default.Send(new NotificationMessage(MvvmMessengerHelper.VALIDATION), _context.ContextName);
                    }));
            }
        }

        private RelayCommand _OpenSchemaDRequestedCommand = null;

        /// <summary>
        /// Sends the current tooth selection to the chart when the chart is requested.
        /// </summary>
        public RelayCommand OpenSchemaDRequestedCommand
        {
            get
            {
                return _OpenSchemaDRequestedCommand
                    ?? (_OpenSchemaDRequestedCommand = new RelayCommand(() =>
                    {
                        SendDentsSelection();
                    }));
            }
        }

        #endregion

        /// <summary>
        /// Gestion Favoris
        /// </summary>

        #region Gestion binding

        private ObservableCollection<FavorisContainerViewModel> _FavorisHorsGroupes = new ObservableCollection<FavorisContainerViewModel>();
        /// <summary>
        /// Favourites outside any group, replaced by ReadPraticienFavorisAsync and searched by
        /// FindInFavs.
        /// </summary>
        public ObservableCollection<FavorisContainerViewModel> FavorisHorsGroupes
        {
            get { return _FavorisHorsGroupes; }
            set { Set(ref _FavorisHorsGroupes, value, false); }
        }

        private ObservableCollection<FavorisGroupViewModel> _FavorisGroupes = new ObservableCollection<FavorisGroupViewModel>();
        /// <summary>
        /// Assigning groups selects the first group when no tab is selected yet.
        /// </summary>
        public ObservableCollection<FavorisGroupViewModel> FavorisGroupes
        {
            get { return _FavorisGroupes; }
            set
            {
                Set(ref _FavorisGroupes, value, false);
                if (SelectedGroupTab == null && _FavorisGroupes.Count > 0)
                {
                    SelectedGroupTab = _FavorisGroupes.First();
                }
            }
        }

        private FavorisGroupViewModel _SelectedGroupTab;

        public FavorisGroupViewModel SelectedGroupTab
        {
            get { return _SelectedGroupTab; }
            set { Set(ref _SelectedGroupTab, value, false); }
        }

        /// <summary>
        /// Untokened REFRESHDATA or REFRESH_FAVORIS rereads the favourites. The tokened favourite
        /// message routes add, remove, move and extract requests, and REMINDME_FAVORISGROUPS
        /// answers with a copy of the groups.
        /// </summary>
        private void RegisterFavorisMessages()
        {
            MessengerInstance.Register(this, (NotificationMessage x) =>
            {
                if (x.Notification == MvvmMessengerHelper.REFRESHDATA || x.Notification == MvvmMessengerHelper.REFRESH_FAVORIS)
                    ReadPraticienFavorisAsync();
            });

            // Ajout d'un Favori
            MessengerInstance.Register(this, _context.ContextName, (FavoriNotificationMessageAction<SuccessCallbackArgs> x) =>
            {
                // Adding a favourite only switches to the favourites tab; the data itself comes
                // back with the next refresh.
                if (x.Notification == MvvmMessengerHelper.ADD_FAVORICONTAINER)
                {
                    ActiveTabIndex = FavTabIndex;
                }

                if (x.Notification == MvvmMessengerHelper.REMOVE_FAVORIGROUP)
                    SuppFavoriGroup(x.Group);

                if (x.Notification == MvvmMessengerHelper.REMOVE_FAVORICONTAINER)
                    SuppFavori(x.Favori);

                if (x.Notification == MvvmMessengerHelper.MOVE_FAVORICONTAINER)
                    MoveFavori(x.Favori, x.GroupId);

                // Extracting is a move to no group.
                if (x.Notification == MvvmMessengerHelper.EXTRACT_FAVORICONTAINER)
                    MoveFavori(x.Favori, null);
            });

            MessengerInstance.Register(this, _context.ContextName, (NotificationMessageAction<List<FavorisGroupViewModel>> x) =>
            {
                if (x.Notification == MvvmMessengerHelper.REMINDME_FAVORISGROUPS)
                {
                    x.Execute(FavorisGroupes.ToList());
                }
            });
        }

        /// <summary>
        /// Group to show after the next reread. MoveFavori sets it and ReadPraticienFavorisAsync
        /// uses it once, then clears it.
        /// </summary>
        private int? GroupTabNeeded
        {
            get; set;
        }

        /// <summary>
        /// Skips when the user ID is 0. Reads the ungrouped favourites and the groups, drops acts
        /// and favourites not valid on DateSoin, gives each container the context, then on the UI
        /// thread replaces both collections and picks the tab: a pending GroupTabNeeded first, then
        /// the previously displayed group if it still exists, else the first group.
        /// </summary>
        private async Task<bool> ReadPraticienFavorisAsync()
        {
            if (_context.IDUtilisateur == 0)
            {
                return false;
            }
            try
            {
                _logger?.Info($"Lecture des favoris du praticien {_context.IDUtilisateur}");
                // Remembered before the collections are replaced, because replacing them can
                // change SelectedGroupTab.
                int? DisplayedGroupTabId = null;
                if (SelectedGroupTab != null)
                {
                    DisplayedGroupTabId = SelectedGroupTab.GroupId;
                }

                var lonelyFav = await _dataAccess.GetLonelyFavorisAsync();

                await FilterFavorisDateSoinAsync(lonelyFav, DateSoin);

                var LFavorisHorsGroupes = new List<FavorisContainerViewModel>();
                // Each FavoriContainer is added as a FavorisContainerViewModel.
                lonelyFav.ForEach(f => LFavorisHorsGroupes.Add(f));
                LFavorisHorsGroupes.ForEach(container =>
                {
                    container.SetContext(_context);
                });

                var favGroups = await _dataAccess.GetFavoriGroupsAsync();

                foreach (var group in favGroups)
                {
                    await FilterFavorisDateSoinAsync(group.Favoris, DateSoin);
                }

                var LFavorisGroupes = new List<FavorisGroupViewModel>();
                favGroups.ForEach(g => LFavorisGroupes.Add(g));
                LFavorisGroupes.ForEach(group =>
                {
                    group.SetContext(_context);
                }); 

                await DispatcherHelper.RunAsync(() =>
                {
                    FavorisHorsGroupes = new ObservableCollection<FavorisContainerViewModel>(LFavorisHorsGroupes);
                    FavorisGroupes = new ObservableCollection<FavorisGroupViewModel>(LFavorisGroupes);

                    if (FavorisGroupes.Count > 0)
                    {
                        if (GroupTabNeeded.HasValue)
                        {
                            // Null when the requested group no longer exists.
                            SelectedGroupTab = FavorisGroupes.ToList().Find(group => group.GroupId == GroupTabNeeded.Value);
                            GroupTabNeeded = null;
                        }
                        else if (DisplayedGroupTabId != null)
                        {
                            if (FavorisGroupes.ToList().Exists(group => group.GroupId == DisplayedGroupTabId.Value))
                            {
                                SelectedGroupTab = FavorisGroupes.ToList().Find(group => group.GroupId == DisplayedGroupTabId.Value);
                            }
                            else
                            {
                                SelectedGroupTab = FavorisGroupes.First();
                            }
                        }
                        else
                        {
                            SelectedGroupTab = FavorisGroupes.First();
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                _logger?.Error("FavorisViewModel - ReadPraticienFavoris : Erreur dans la lecture des favoris depuis la base de donnée." + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Changes the given list and its favourites in place. Nomenclature acts are dropped when
        /// not valid on DateSoin, and parametrised acts when no act is found for their reference on
        /// dateSoin. A favourite that lost acts either gets a numbered description of what remains
        /// or is removed when nothing remains; favourites that lost nothing keep their description.
        /// </summary>
        private async Task FilterFavorisDateSoinAsync(List<FavoriContainer> listeFavs, DateTime dateSoin)
        {
            // Liste des id d'actes Nasa sauvegardés en favoris n'étant plus disponibles pour la date de soins passée en paramètre
            var removeFav = new List<FavoriContainer>();
            foreach (var fav in listeFavs)
            {
                var sb = new System.Text.StringBuilder();
                var i = 1;
                
                // Liste des favoris actes n'ont plus de correspondance dans les actes Nasa pour la date de soins passée en paramètre
                var removeActes = new List<FavoriElement>();
                foreach (var act in fav.Actes)
                {
                    // A nomenclature act not found by ID is kept but left out of the description
                    // numbering.
                    if (act.BiblioActeId > 0)
                    {
                        var acteBiblio = _dataAccess.GetActeNomenclatureById(act.BiblioActeId);
                        if (acteBiblio != null)
                        {
                            if (acteBiblio.DateDebut > DateSoin || DateSoin > acteBiblio.DateFin)
                            {
                                removeActes.Add(act);
                            }
                            else
                            {
                                sb.AppendLine(i.ToString() + " - " + acteBiblio.Libelle);
                                i++;
                            }
                        }
                    }
                    else
                    {
                        var acteCyvelixSearchList = await _dataAccess.GetActesFromCyvelixCodeAsync(act.RefActeCyvelix, dateSoin, false);
                        var acteCyvelixSearch = acteCyvelixSearchList?.FirstOrDefault();
                        if (acteCyvelixSearch != null)
                        {
                            sb.AppendLine(i.ToString() + " - " + acteCyvelixSearch.Libelle);
                            i++;
                        }
                        else
                        {
                            removeActes.Add(act);
                        }
                    }

                }

                // Acts are removed only after the loop, so the enumeration of fav.Actes is not
                // modified while it runs.
                if (removeActes.Count > 0)
                {
                    // Suppression des actes qui n'ont plus de correspondance
                    foreach (var actToRemove in removeActes)
                    {
                        fav.Actes.Remove(actToRemove);
                    }
                    // Suppresion du favori s'il ne contient plus d'acte
                    // Sinon Mise à jour sa description en conséquence
                    if (fav.Actes.Count == 0)
                    {
                        removeFav.Add(fav);
                    }
                    else
                    {
                        // Drops the trailing line break, so acts A, B (expired) and C give the
                        // description "1 - A", newline, "2 - C".
                        if (!string.IsNullOrEmpty(sb.ToString()) && sb.Length > Environment.NewLine.Length)
                        {
                            sb = sb.Remove(sb.Length - Environment.NewLine.Length, Environment.NewLine.Length);
                        }
                        fav.Description = sb.ToString();
                    }
                }
            }

            // Suppresion des favoris qui ne contiennent plus d'acte
            foreach (var favToRemove in removeFav)
            {
                listeFavs.Remove(favToRemove);
            }
        }

        /// <summary>
        /// Retourne des FavorisElement dont le nom contient la chaîne soumise.<br />
        /// Si la recherche est courte, commence par le texte soumis.
        /// </summary>
        /// <param name="recherche">Texte soumis à la recherche</param>
        /// <param name="startsWith"><code>true</code> si la recherche est courte, sinon <code>false</code></param>
        /// <returns>Une liste vide si aucun résultat</returns>

        private List<ElementRechercheActe> FindInFavs(string recherche, bool startsWith = true)
        {
            var elements = new List<ElementRechercheActe>();
            ElementRechercheActe elem = null;

            FavorisHorsGroupes.ToList().ForEach(container =>
            {
                elem = new ElementRechercheActe(_context);
                if (FavMatchRecherche(container, recherche, ref elem, startsWith))
                {
                    elements.Add(elem);
                }
            });

            FavorisGroupes.ToList().ForEach(g =>
            {
                g.Favoris.ToList().ForEach(container =>
                {
                    elem = new ElementRechercheActe(_context);
                    if (FavMatchRecherche(container, recherche, ref elem, startsWith))
                    {
                        elem.SFamilleName = g.Libelle;
                        elements.Add(elem);
                    }
                });
            });

            return elements;
        }

        /// <summary>
        /// Tests the container label first, by prefix or by ordered words as in
        /// TestActeParamRecherche. Failing that, each act inside is tested: nomenclature acts, and
        /// the nomenclature act matching a parametrised act's CCAM code, go through
        /// TestActeRecherche, while a parametrised act without a CCAM code is tested on its own
        /// reference and label. On a match the element is overwritten with the favourite's data and
        /// marked as a favourite.
        /// </summary>
        private bool FavMatchRecherche(FavorisContainerViewModel container, string recherche, ref ElementRechercheActe rActe, bool startsWith = true)
        {
            bool match = false;

            // On regarde dans le Label du container
            string labelTest = container.Libelle.MinimalForm().RemoveDiacritics();
            if (startsWith)
            {
                match = labelTest.StartsWith(recherche);
            }
            else
            {
                var listeMots = recherche.Split(' ').ToList();
                listeMots.ForEach(s => s.Trim());

                string reg = string.Empty;

                listeMots.ForEach(s => reg += $@"\b{s}(.*)");
                var m = Regex.Match(labelTest, reg);
                match = m.Success;
            }

            // Sinon, on regarde les enfants
            if (!match)
            {
                foreach (var fe in container.Actes.ToList())
                {
                    Acte act = null;
                    if (fe.BiblioActeId > 0)
                        act = _dataAccess?.GetActeNomenclatureById(fe.BiblioActeId);
                    else
                    {
                        // Parametrised acts are found by reference in the data access's loaded
                        // list.
                        var acteCyvelix = _dataAccess.DataActes.FirstOrDefault(x => x.RefActe == fe.RefActeCyvelix);
                        if (acteCyvelix != null)
                        {
                            if (!string.IsNullOrEmpty(acteCyvelix.CodeCCAM))
                            {
                                act = _dataAccess.GetActesNomenclatures()?.Find(acteN => acteN.ActeDirect?.Code == acteCyvelix.CodeCCAM
                                || acteN.Decisions.Exists(vd => vd.Acte.Code == acteCyvelix.CodeCCAM));
                            }
                            else
                            {
                                // Always uses the contains mode, whatever startsWith says for the
                                // label.
                                TestActeParamRecherche(recherche, acteCyvelix.RefActe, acteCyvelix.Libelle, acteCyvelix.CodeCCAM, out bool nomMatch, out bool codeMatch, out bool nomMatchExact, out bool codeMatchExact, out bool ccamMatch);
                                if (codeMatch | nomMatch | ccamMatch)
                                {
                                    match = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (act != null)
                    {
                        match = act.TestActeRecherche(recherche, ref rActe, true, true, true, true);
                        if (match) break;
                    }
                }
            }

            // 20331 : mise à jour du label du favori recherché
            if (match)
            {
                if (rActe == null)
                {
                    rActe = new ElementRechercheActe(_context);
                }
                rActe.FamilleName = "Favoris";
                rActe.Libelle = container.Libelle;
                rActe.CompLibelle = container.Description;
                // The container ID stands in ActeID so that AjoutActeCommand can find the
                // favourite again through GetFavById.
                rActe.ActeID = container.ContainerId;
                rActe.Color = container.Couleur;
                rActe.IsFavori = true;
            }
            return match;
        }

        /// <summary>
        /// Looks in the ungrouped favourites first, then in each group in order, and returns the
        /// first container with the ID, or null.
        /// </summary>
        private FavorisContainerViewModel GetFavById(int favId)
        {
            FavorisContainerViewModel fav = null;
            fav = FavorisHorsGroupes.ToList().Find(container => container.ContainerId == favId);
            if (fav == null)
            {
                FavorisGroupes.ToList().ForEach(g =>
                {
                    if (fav == null)
                        fav = g.Favoris.ToList().Find(container => container.ContainerId == favId);
                });
            }

            return fav;
        }

        /// <summary>
        /// Asks for confirmation with ASKFOR_REMOVE_FAVORICONTAINER; the removal runs only when the
        /// receiver invokes the action. The result is reported as OK or KO with the context token,
        /// and a successful removal also sends an untokened REFRESH_FAVORIS.
        /// </summary>
        private void SuppFavori(FavorisContainerViewModel fav)
        {
            MessengerInstance.Send(new NotificationMessageAction(MvvmMessengerHelper.ASKFOR_REMOVE_FAVORICONTAINER, () =>
            {
                _dataAccess.RemoveFavoriAsync(fav.ContainerId)
                .ContinueWith(t =>
                {
                    if (t.Result == true)
                    {
                        MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.REMOVE_FAVORICONTAINER_OK), _context.ContextName);
                        MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.REFRESH_FAVORIS));
                    }
                    else
                    {
                        MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.REMOVE_FAVORICONTAINER_KO), _context.ContextName);
                    }
                });
            }),
            _context.ContextName);
        }

        /// <summary>
        /// An empty group is deleted after confirmation. A non-empty group is emptied first: each
        /// favourite is detached and saved, stopping at the first save that does not come back
        /// without a group, and the group is deleted only when every save succeeded. Favourites
        /// detached before a failure stay detached.
        /// </summary>
        private void SuppFavoriGroup(FavorisGroupViewModel group)
        {
            try
            {
                if (group.Favoris == null || group.Favoris.Count() == 0)
                {
                    MessengerInstance.Send(new NotificationMessageAction(MvvmMessengerHelper.ASKFOR_REMOVE_FAVORIGROUP, () =>
                    {
                        _dataAccess.RemoveFavoriGroupAsync(group.GroupId)
                        .ContinueWith(t =>
                        {
                            if (t.Result == true)
                            {
                                MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.REMOVE_FAVORIGROUP_OK), _context.ContextName);
                                MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.REFRESH_FAVORIS));
                            }
                            else
                            {
                                MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.REMOVE_FAVORIGROUP_KO), _context.ContextName);
                            }
                        });
                    }),
                    _context.ContextName);
                }
                else
                {
                    MessengerInstance.Send(new NotificationMessageAction(MvvmMessengerHelper.ASKFOR_REMOVE_FAVORIGROUP_AND_EXTRACT_FAVORICONTAINERS, async () =>
                    {
                        try
                        {
                            bool res = true;
                            foreach (var c in group.Favoris)
                            {
                                c.GroupId = null;
                                var favoriSauve = await _dataAccess.SaveFavoriAsync(c);
                                // A save counts as successful only when a favourite is returned
                                // and it no longer has a group.
                                res &= favoriSauve != null && !favoriSauve.GroupId.HasValue;
                                if (!res) break;
                            }

                            if (res)
                                res = await _dataAccess.RemoveFavoriGroupAsync(group.GroupId);
                            if (res)
                            {
                                MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.REMOVE_FAVORIGROUP_OK), _context.ContextName);
                                MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.REFRESH_FAVORIS));
                            }
                            else
                            {
                                MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.REMOVE_FAVORIGROUP_KO), _context.ContextName);
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger?.Error("BiblioActesViewModel - SuppFavoriGroup - ASKFOR_REMOVE_FAVORIGROUP_AND_EXTRACT_FAVORICONTAINERS", ex, false);
                        }
                    }),
                        _context.ContextName);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error("BiblioActesViewModel - SuppFavoriGroup", ex, false);
            }
        }

        /// <summary>
        /// Sets the group on the view model before saving and remembers it so the next reread shows
        /// that tab. Success requires the saved favourite to report the requested group; null means
        /// outside any group.
        /// </summary>
        private void MoveFavori(FavorisContainerViewModel fav, int? destGroup)
        {
            fav.GroupId = destGroup;
            GroupTabNeeded = destGroup;

            _dataAccess.SaveFavoriAsync(fav)
                .ContinueWith(t =>
                {
                    if (t.Result != null && t.Result.GroupId == destGroup)
                    {
                        MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.MOVE_FAVORICONTAINER_OK), _context.ContextName);
                        MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.REFRESH_FAVORIS));
                    }
                    else
                    {
                        MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.MOVE_FAVORICONTAINER_KO), _context.ContextName);
                    }
                });
        }

        private RelayCommand<FavorisContainerViewModel> _LoadFavoriCommand = null;

        /// <summary>
        /// Sends the favourite with the care date. On success only the chart selection is reset,
        /// unlike AjoutActeCommand which also clears the search.
        /// </summary>
        public RelayCommand<FavorisContainerViewModel> LoadFavoriCommand
        {
            get
            {
                return _LoadFavoriCommand
                    ??
                    (_LoadFavoriCommand = new RelayCommand<FavorisContainerViewModel>((Param) =>
                    {
                        // callback utilise pour s'assurer que la date a été selectionnée
                        MessengerInstance.Send(new FavoriNotificationMessageAction<SuccessCallbackArgs>(MvvmMessengerHelper.LOADFAVORI, (SuccessCallbackArgs response) =>
                        {
                            if (response.Success)
                            {
                                ResetSelection();
                            }
                        })
                        {
                            Favori = Param,
                            DateSoin = DateSoin
                        },
                        _context.ContextName);
                    }));
            }
        }

        private RelayCommand<FavorisContainerViewModel> _SuppFavoriCommand = null;

        /// <summary>
        /// Same confirmation and removal flow as the REMOVE_FAVORICONTAINER message.
        /// </summary>
        public RelayCommand<FavorisContainerViewModel> SuppFavoriCommand
        {
            get
            {
                return _SuppFavoriCommand
                    ??
                    (_SuppFavoriCommand = new RelayCommand<FavorisContainerViewModel>((Param) => { SuppFavori(Param); }));
            }
        }

        private RelayCommand _FakeCommand;

        /// <summary>
        /// Command whose action returns immediately and changes nothing.
        /// </summary>
        public RelayCommand FakeCommand
        {
            get
            {
                return _FakeCommand ?? (_FakeCommand = new RelayCommand(() =>
                {
                    return;
                }));
            }
        }

        #endregion
    }
}
