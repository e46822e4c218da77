/*
 * Keeps the practitioner's ordered list of chosen acts (ActesChoisis) in the light assistant,
 * together with one active index, and builds each new choice from a sub-family, a search result, a
 * favourite element or an association group. The current tooth and zone selection is applied to
 * every new choice. Handlers registered on the messenger feed the view model with adds, removals,
 * favourite loads, tooth selections and Cyvelix data refreshes, and a semaphore serialises the
 * adds. After each change CheckValidation recomputes CanValidate, which gates
 * EnvoiSelectionCommand. That command turns every choice and every checked complementary act into
 * DataEnvoiActe records and raises OnActesValidation. InitAssistant sets the teeth, cabinet and
 * patient and empties the list, and every later add reuses the teeth it stores.
 */
using AssistantBiblioCCAMLib;
using AssistantBiblioCCAMLib.Datas;
using AssistantBiblioCCAMLib.Extensions;
using AssistantBiblioCCAMLib.Models;
using AssistantBiblioCCAMLib.ViewModel;
using AssistantContext;
using CaldelixNetLib.Converter;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo.Diagnostic;
using PeltaTro.AssistantCCAM.Favoris;
using SchemaDentaireVectoriel;
using SchemaDentaireVectoriel.ViewModel;
using SchemaDentaireZoneSelector;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using static AssistantBiblioCCAMLib.ViewModel.ABCLibMainVM;

namespace AssistantBiblioCCAMLight.ViewModel
{
    /// <summary>
    /// ABCLightMainVM
    /// </summary>
    public class ABCLightMainVM : ViewModelBase
    {
        #region Membres privées

        /// <summary>
        /// Every call on this logger goes through ?. except those in OpenParamCommand, which call
        /// it directly and therefore need a non-null logger.
        /// </summary>
        private readonly ILogManager _logger;
        /// <summary>
        /// Supplies families, sub-families, nomenclature actes and Cyvelix actes by code.
        /// UpdateActesCyvelixForCodeAsync is the only method here that checks it for null before
        /// use.
        /// </summary>
        private readonly IDataAccess _dataAccess;
        /// <summary>
        /// Provides ContextName, which is the messenger token for most registrations and sends, as
        /// well as the user and patient IDs and the current user preferences. The constructor
        /// registrations read ContextName without a null check.
        /// </summary>
        private readonly IContext _context;
        /// <summary>
        /// Backing field of CanValidate. CheckValidation recomputes it, and ResetAssistant and
        /// EnvoiSelectionCommand set it to false.
        /// </summary>
        private bool _CanValidate;
        /// <summary>
        /// Backing field of CanDisable, which mirrors CurrentUserPrefs.CanDisableAssistant until
        /// DesactivationCommand sets both to false.
        /// </summary>
        private bool _CanDisable;
        /// <summary>
        /// CheckValidation assigns this message to RaisonNonValidation only when ActesChoisis is
        /// empty, and in no other case.
        /// </summary>
        private const string RNonValidationDefaultMsg = "Aucun acte en attente pour le patient.";
        private string _RaisonNonValidation;

        #endregion

        #region Events

        /// <summary>
        /// OpenParamCommand raises this with the DataEnvoiActe it filled and true. With no handler
        /// attached, the command only logs.
        /// </summary>
        public event ParamActeEventHandler OnOpenActeParamAction;
        /// <summary>
        /// EnvoiSelectionCommand raises this with every record built from the current choices, once
        /// per send.
        /// </summary>
        public event EnvoiDataActesEventHandler OnActesValidation;

        #endregion

        #region Constructeur

        /// <summary>
        /// Stores the three services, registers all message handlers, then reads CanDisable. In the
        /// MvvmLight messenger, a handler registered with ContextName receives only messages sent
        /// with that same token. The DATACHANGED and REFRESHFORCODE handlers are registered without
        /// a token, so they receive only messages sent without one.
        /// </summary>
        public ABCLightMainVM(ILogManager logger, IDataAccess dataAccess, IContext context)
        {
            _logger = logger;
            _logger?.Info($"Creation du DataContext");
            _dataAccess = dataAccess;
            _context = context;

            // The search, the library and the choices send ADDACTE with a callback, answered once
            // the act is added; concurrent adds are ordered by semaphoreActesChoisis.
            MessengerInstance.Register<ChoixPraticienNotificationMessageAction<SuccessCallbackArgs>>(this, _context.ContextName, async x =>
            {
                if (x.Notification == MvvmMessengerHelper.ADDACTE)
                {
                    // AddActeAsync catches and logs its own errors, so the sender's callback
                    // receives true whenever the add has finished, whatever its outcome.
                    await AddActeAsync(x.ChoixBase, x.DateSoin);
                    x.Execute(new SuccessCallbackArgs(true));
                }
            });

            // A removal disposes the choice before dropping it from the list, and is ignored for
            // a choice not in ActesChoisis.
            MessengerInstance.Register<ChoixPraticienNotificationMessage>(this, _context.ContextName, x =>
            {
                if (x.Notification == MvvmMessengerHelper.CHOIXPRATICIEN_SUPPRESSION &&
                         x.Choix != null &&
                         ActesChoisis.Contains(x.Choix))
                {
                    // Only a ChoixPraticienViewModel is disposed and removed. RemoveActe then
                    // moves the active index and rechecks validation.
                    if (x.Choix is ChoixPraticienViewModel chx)
                    {
                        chx.Dispose();
                        RemoveActe(ActesChoisis.IndexOf(chx));
                    }
                }
            });

            // Lets other parts ask for CanValidate to be recomputed after their own state has
            // changed.
            MessengerInstance.Register<NotificationMessage>(this, _context.ContextName, x =>
            {
                if (x.Notification == MvvmMessengerHelper.CONTROLVALIDATION)
                    CheckValidation();
            });

            MessengerInstance.Register<ContextMessage>(this, _context.ContextName, x =>
            {
                // Keeps CanDisable in step with the preference when the context announces a new
                // assistant status.
                if (x.Type == ContextNotificationType.ASSISTANT_STATUS)
                    CanDisable = _context.CurrentUserPrefs.CanDisableAssistant;
            });

            MessengerInstance.Register<FavoriNotificationMessageAction<SuccessCallbackArgs>>(this, _context.ContextName, x =>
            {
                // The load is started and not awaited, so this handler returns before the
                // favourite's actes are in the list. The message's callback is never invoked here.
                if (x.Notification == MvvmMessengerHelper.LOADFAVORI)
                    LoadFavoriAsync(x.Favori, x.DateSoin);
            });

            MessengerInstance.Register<DentsSelectionNotificationMessage>(this, _context.ContextName, x =>
            {
                // Tooth selections for any choice other than the active one are ignored. Assigning
                // LDentsSelection also rebuilds SelectionStr.
                if (x.Notification == MvvmMessengerHelper.AFFICHEDENTSELECTION && ChoixActif == x.ChoixParent)
                {
                    LDentsSelection = x.Dents;
                    ZonesSelection = x.ZonesSelectionString;
                    FullZoneSelection = x.FullZoneSelection;
                }
            });

            MessengerInstance.Register<SchemaDMessageArgs>(this, _context.ContextName, x =>
            {
                switch (x.Action)
                {
                    default: break;
                }
            });

            MessengerInstance.Register<NotificationMessage>(this, async (x) =>
            {
                // The Cyvelix lists are reloaded first, so the validation check that follows sees
                // the reloaded lists.
                if (x.Notification == MvvmMessengerHelper.DATACHANGED)
                {
                    await ResetCyvelixV3ChoixSelectionAsync();
                    CheckValidation();
                }
            });

            MessengerInstance.Register<ActeCyvelixNotificationMessage>(this, async (x) =>
            {
                if (x.Notification == MvvmMessengerHelper.REFRESHFORCODE)
                {
                    // Fills the choices that wait on this code, then recomputes CanValidate. The
                    // count returned by the update is not used.
                    await UpdateActesCyvelixForCodeAsync(x.CodeCCAM);
                    CheckValidation();
                }
            });

            if (_context != null)
            {
                // CanDisable starts from the user preference. Later changes arrive through
                // ASSISTANT_STATUS or DesactivationCommand.
                CanDisable = _context.CurrentUserPrefs.CanDisableAssistant;
            }
        }

        #endregion

        #region Propriétés

        /// <summary>
        /// With a count of 1, only one AddActeAsync at a time reads and changes ActesChoisis and
        /// the selection fields. A second add waits until the first releases the semaphore in its
        /// finally block.
        /// </summary>
        private SemaphoreSlim semaphoreActesChoisis = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The choices in the order they are shown. ResetAssistant replaces the whole collection,
        /// so consumers should go through the property rather than keep an old instance.
        /// </summary>
        private ObservableCollection<ChoixPraticienViewModel> _actesChoisis = new ObservableCollection<ChoixPraticienViewModel>();
        public ObservableCollection<ChoixPraticienViewModel> ActesChoisis
        {
            get => _actesChoisis;
            set => Set(ref _actesChoisis, value, false);
        }

        /// <summary>
        /// -1 means no choice is active. RemoveActe keeps it in step with removals. AddActeAsync
        /// sets it only when it inserts an association group.
        /// </summary>
        private int _IndexChoixActif = -1;
        public int IndexChoixActif
        {
            get => _IndexChoixActif;
            set => Set(ref _IndexChoixActif, value, false);
        }

        /// <summary>
        /// Returns null for -1 or for an index past the end, for example index 3 in a list of 3.
        /// The value is recomputed on each read and raises no change notification of its own.
        /// </summary>
        public ChoixPraticienViewModel ChoixActif =>
            (-1 != _IndexChoixActif && _IndexChoixActif < ActesChoisis.Count) ? ActesChoisis[_IndexChoixActif] : null;

        /// <summary>
        /// Zone text for the current teeth. It comes from SchemaDBase.GetZonesSelectionString or
        /// from a DentsSelectionNotificationMessage.
        /// </summary>
        public string ZonesSelection { get; set; } = string.Empty;
        /// <summary>
        /// Holds the tooth list given to InitAssistant. When AddActeAsync swaps LDentsSelection for
        /// zone-based teeth, this field keeps the original so the next add can restore it.
        /// </summary>
        public List<int> LDentsSelectionBase { get; set; }

        private List<int> _LDentsSelection = new List<int>();
        /// <summary>
        /// Les dents sélectionnées
        /// </summary>
        public List<int> LDentsSelection
        {
            get => _LDentsSelection;
            set
            {
                // Set returns false when the same list instance is assigned again, for example a
                // list changed in place. The change is then raised by hand so bindings still
                // refresh. SelectionStr is rebuilt in both cases.
                if (!Set(ref _LDentsSelection, value, false))
                    RaisePropertyChanged(nameof(LDentsSelection));
                FillDentsStr();
            }
        }

        private string _SelectionStr = string.Empty;
        public string SelectionStr
        {
            get => _SelectionStr;
            set => Set(ref _SelectionStr, value, false);
        }
        /// <summary>
        /// Each number is appended after a space and the leading space is trimmed at the end. For
        /// example, [11, 12, 21] gives "11 12 21", and an empty list gives an empty string.
        /// </summary>
        private void FillDentsStr()
        {
            string dentsStr = "";

            foreach (int nDent in LDentsSelection)
            {
                dentsStr = $"{dentsStr} {nDent}";
            }

            SelectionStr = dentsStr.TrimStart();
        }

        /// <summary>
        /// True when the teeth form full zones, as computed by SchemaDBase. It is passed to each
        /// choice with the teeth and decides whether EnvoiSelectionCommand sends zones or teeth.
        /// </summary>
        public bool FullZoneSelection { get; set; }

        /// <summary>
        /// The can-execute delegate of EnvoiSelectionCommand returns this value, so the send button
        /// follows it.
        /// </summary>
        public bool CanValidate
        {
            get => _CanValidate;
            set => Set(ref _CanValidate, value, false);
        }

        /// <summary>
        /// False when there is no choice or when any choice comes from Cyvelix parameters.
        /// </summary>
        public bool CanSaveFav => ActesChoisis.Count > 0 &&
                                  !ActesChoisis.ToList().Exists(a => a.FromCyvelixParam); // On interdit les favoris sur les actes paramétrés Cyvelix
        /// <summary>
        /// Bound to the option that disables the assistant. The constructor, ASSISTANT_STATUS and
        /// DesactivationCommand are the only writers.
        /// </summary>
        public bool CanDisable
        {
            get => _CanDisable;
            set => Set(ref _CanDisable, value, false);
        }

        public string RaisonNonValidation
        {
            get => _RaisonNonValidation;
            set => Set(ref _RaisonNonValidation, value, false);
        }
        #endregion

        #region Méthodes

        /// <summary>
        /// Chargement du favoris sur la veu Assistant 
        /// </summary>
        private async void LoadFavoriAsync(FavorisContainerViewModel FavACharger, DateTime dateSoin)
        {
            // Each favourite acte is awaited before the next one starts, so the actes enter
            // ActesChoisis in the favourite's order.
            foreach (FavoriElement favAct in FavACharger.Actes)
            {
                await AddActeAsync(favAct, dateSoin);
            }
        }

        public void NotifyCabinetChange(int cabID)
        {
            // The ID is written only when it differs, so an unchanged cabinet causes no write on
            // the context.
            if (_context.IDUtilisateur != cabID)
                _context.IDUtilisateur = cabID;
        }
        /// <summary>
        /// Ajoute un nouveau choix dans le viewer du praticien
        /// </summary>
        /// <param name="Source">Recherche / Favoris ou Acte</param>
        private async Task AddActeAsync(object Source, DateTime dateSoin)
        {
            // A null source returns before the semaphore is taken, so there is nothing to release.
            if (Source == null)
                return;

            // Taken before any state is read. The finally below releases it on every path,
            // including the early return when no sub-family is known and any exception caught
            // inside.
            await semaphoreActesChoisis.WaitAsync();
            try
            {
                try
                {
                    // -1 marks an ID as not supplied. If IDSousFamille is still -1 after the
                    // source is read, the method ends at the check below. If IDSelectionActe is
                    // still -1, the first acte of the choice is selected.
                    int IDSousFamille = -1;
                    int IDFamille = -1;
                    int IDSelectionActe = -1;
                    bool IsAsso = false;
                    bool fromCyvelixParam = false;
                    int pos = -1;
                    Famille Fam;
                    SousFamille SFam;

                    ElementRechercheActe RActe = null;
                    FavoriElement FActe = null;

                    #region Préparation ajout
                    // A previous zone-based add may have replaced LDentsSelection with zone teeth.
                    // When the two lists differ, the base teeth are restored and the zones and
                    // FullZoneSelection are recomputed, so every add starts from the selection
                    // given to InitAssistant.
                    if (LDentsSelectionBase != null && !LDentsSelection.SequenceEqual(LDentsSelectionBase))
                    {
                        LDentsSelection = LDentsSelectionBase;
                        List<SDZoneSelector.Zone> Zones = new List<SDZoneSelector.Zone>();
                        FullZoneSelection = SchemaDBase.GetZonesFromSelection(LDentsSelection, ref Zones);
                        ZonesSelection = SchemaDBase.GetZonesSelectionString(Zones);
                    }

                    // Each kind of source supplies different data. A sub-family gives only the
                    // family and sub-family IDs. A search result also gives the acte, the
                    // association flag and the Cyvelix flag. A favourite gives the acte but no
                    // flags.
                    if (Source is SousFamilleViewModel)
                    {
                        SousFamilleViewModel SFamVM = Source as SousFamilleViewModel;
                        IDFamille = SFamVM.IDFamille ?? -1;
                        IDSousFamille = SFamVM.ID ?? -1;
                    }
                    else if (Source is ElementRechercheActe)
                    {
                        RActe = Source as ElementRechercheActe;
                        IDSousFamille = RActe.ParentSFamID;
                        IDFamille = RActe.ParentFamID;
                        IDSelectionActe = RActe.ActeID.Value;
                        IsAsso = RActe.FromAssociation;
                        fromCyvelixParam = RActe.FromCyvelixParam;
                    }
                    else if (Source is FavoriElement)
                    {
                        FActe = Source as FavoriElement;
                        IDSousFamille = FActe.SousFamilleId ?? -1;
                        IDFamille = FActe.FamilleId ?? -1;
                        IDSelectionActe = FActe.BiblioActeId;
                    }
                    else if (Source is List<ElementRechercheActe>)
                    {
                        // A list of search results is an association group. It becomes one
                        // undetermined choice inserted at once. Because IDSousFamille stays -1,
                        // the method then returns without building a second choice.
                        if (Source is List<ElementRechercheActe> AssoActes)
                        {
                            if (AssoActes.Count > 0)
                            {
                                ChoixPraticienViewModel choix = new ChoixPraticienViewModel(_logger, _dataAccess, _context, null)
                                {
                                    Indetermine = true,
                                    // Dans ABC-Light les actes ne sont pas déterminé de toute façon 
                                    ShowEmbeddedSmartCCAM = true,
                                    ActesAssoSelection = new ObservableCollection<ElementRechercheActe>(AssoActes)
                                };
                                await choix.ApplyDentSelectionAsync(LDentsSelection, ZonesSelection, FullZoneSelection);
                                // The position is relative to the active choice: a parent
                                // association goes at the active index and a child goes right
                                // after it. With no active choice (-1), both rules give 0. With
                                // active index 2, a parent goes to 2 and a child to 3. The
                                // inserted choice becomes the active one.
                                pos = IndexChoixActif;
                                if (AssoActes[0].FromAssociationParent)
                                    pos = -1 == pos ? 0 : pos;
                                else
                                    pos++;
                                choix.EstActif = true;
                                ActesChoisis.Insert(pos, choix);
                                IndexChoixActif = pos;
                            }
                        }
                    }

                    if (-1 == IDSousFamille)
                        return; //On quitte immédiatement si la sous-famille n'est pas définie
                    #endregion

                    // The actes, content and teeth of this choice are filled in before it enters
                    // ActesChoisis. Criteria preselection runs after it is in the list.
                    ChoixPraticienViewModel chx = new ChoixPraticienViewModel(_logger, _dataAccess, _context, null)
                    {
                        ShowEmbeddedSmartCCAM = true,
                        DateSoin = dateSoin
                    };

                    #region Préparation paramètres du contrôle des actes
                    // Generic actes list every acte of the sous-famille from the nomenclature;
                    // Cyvelix-parameterised actes add only the one acte they refer to.
                    if (!fromCyvelixParam)
                    {// On utilise la nomenclature pour les actes génériques Bibliocam
                        // The family and sub-family come from the nomenclature. If either is
                        // missing, no acte is added, and the choice gets the non-validity reason
                        // below.
                        Fam = _dataAccess.GetFamilleNomenclatureById(IDFamille);
                        if (Fam != null)
                        {
                            chx.FillFamBase(Fam);
                            SFam = Fam.SousFamilles.Find(F => F.ID == IDSousFamille);
                            if (SFam != null)
                            {
                                chx.FillSFamBase(SFam);
                                foreach (int acte in SFam.ActesIDs)
                                {
                                    Acte boActe = _dataAccess.GetActeNomenclatureById(acte);
                                    if (boActe != null)
                                    {
                                        // Each acte of the sub-family goes through the preliminary
                                        // control against the current selection. Incompatible
                                        // actes are still listed, with EstCompatible set to false.
                                        bool isCompatible = chx.ActeControlePreliminaire(boActe, out string msg, true);
                                        chx.Actes.Add(new ActeViewModel(boActe) { EstCompatible = isCompatible });
                                    }
                                }
                            }
                        }
                    }
                    else
                    {//Acte Cyvelix
                        // Once this choice is in the list, CanSaveFav is false, because a choice
                        // flagged as Cyvelix-parameterised blocks favourites.
                        chx.FromCyvelixParam = true;
                        if (RActe != null)
                        {
                            chx.FromCyvelixParamHN = RActe.FromCyvelixParamNGAPOrHN;
                            chx.SFColor = RActe.Color;
                            chx.LibelleFamille = RActe.FamilleName;
                        }
                        // An out-of-nomenclature acte is not looked up. An Acte is built from the
                        // search result, and the Cyvelix list holds only ActeHN, cast to
                        // ActeParamViewModel.
                        if (chx.FromCyvelixParamHN)
                        {// Spécialité de Cyvelix Hors Nomenclature
                            Acte boActe = new Acte()
                            {
                                Libelle = RActe.Libelle,
                                EstNGAP = RActe.FromCyvelixParamNGAPOrHN,
                                ActeDirect = new Decision()
                                {
                                    Code = RActe.ActeDirect,
                                    Libelle = RActe.LibelleCourt
                                },
                                RelationDents = RActe.ActeHN != null && RActe.ActeHN.NombreDents > 0
                            };
                            // A tooth-count criterion with equal minimum and maximum is added only
                            // when ActeHN requires teeth. For example, NombreDents 2 gives a
                            // minimum of 2 and a maximum of 2.
                            if (boActe.RelationDents)
                                boActe.Criteres = new List<CritereDecisionnel>()
                                {
                                    new CritereDecisionnel()
                                    {
                                        ID = 1,
                                        Type = CritereType.Dents_Nombre,
                                        ValeurMin = RActe.ActeHN.NombreDents,
                                        ValeurMax = RActe.ActeHN.NombreDents
                                    }
                                };
                            chx.Actes.Add(new ActeViewModel(boActe));
                            ActeParam actJ = RActe.ActeHN;
                            List<ActeParamViewModel> lActJVM = new List<ActeParamViewModel>() { (ActeParamViewModel)actJ };
                            chx.ActesCyvelix = new ObservableCollection<ActeParamViewModel>(lActJVM);
                        }
                        else
                        {
                            // The nomenclature acte named by the search result. The result of its
                            // preliminary control is not stored on the ActeViewModel.
                            Acte boActe = _dataAccess.GetActeNomenclatureById(IDSelectionActe);
                            if (boActe != null)
                            {
                                chx.ActeControlePreliminaire(boActe, out string msg, true);
                                chx.Actes.Add(new ActeViewModel(boActe));
                            }
                        }
                    }
                    #endregion

                    // The reason is set when the choice has no acte or when no acte is flagged
                    // EstCompatible.
                    if (chx.Actes.Count == 0 || chx.Actes.Where(a => a.EstCompatible).Count() == 0)
                        chx.RaisonNonValidite = "Aucun n'acte n'est compatible avec la sélection de dents";
                    // With no acte ID, the first acte is selected; otherwise, the index of the
                    // acte with that ID. If no acte has that ID, First throws, the catch below
                    // logs it, and the choice is not added.
                    chx.IndexActeSelection = IDSelectionActe == -1 ? 0 : chx.Actes.IndexOf(chx.Actes.First(a => a.ID == IDSelectionActe));

                    // The content is loaded first. The current teeth, zones and full-zone flag are
                    // then applied to the choice.
                    await chx.LoadChoixPratContentAsync();

                    await chx.ApplyDentSelectionAsync(LDentsSelection, ZonesSelection, FullZoneSelection);

                    #region Acte déterminé
                    // A search result with a direct acte code fixes the determined acte at once,
                    // with the search result's label.
                    if (!string.IsNullOrWhiteSpace(RActe?.ActeDirect))
                        chx.ActeDetermine = new DecisionViewModel()
                        {
                            Code = RActe.ActeDirect,
                            Libelle = RActe.Libelle
                        };
                    #endregion

                    #region Selection sur zone
                    // Zone conversion applies only when the selected acte is marked SurZone, the
                    // teeth do not already form full zones, and either their count exceeds
                    // SeuilMinAvantZone or that threshold is null. With a threshold of 3, four
                    // teeth trigger the conversion and three do not.
                    if (chx.ActeSelection != null && chx.ActeSelection.RefActe.SurZone &&
                        !FullZoneSelection && (LDentsSelection.Count > chx.ActeSelection.RefActe.SeuilMinAvantZone ||
                                               chx.ActeSelection.RefActe.SeuilMinAvantZone == null))
                    {// Les sélections de dents peuvent correspondre à des zones
                        List<int> LDentTmp;
                        // The zone type is arcade when SurArcade is set, otherwise sextant when
                        // SurSextant is set, otherwise quadrant. The teeth covered by those zones
                        // come back in LDentTmp and are applied with the full-zone flag set.
                        string zones = SchemaDBase.GetZonesFromDentsSelection(LDentsSelection, out LDentTmp,
                                       chx.ActeSelection.RefActe.SurArcade ? SchemaDBase.ZoneType.Arcade :
                                       (chx.ActeSelection.RefActe.SurSextant ? SchemaDBase.ZoneType.Sextant :
                                       SchemaDBase.ZoneType.Quadrant));
                        await chx.ApplyDentSelectionAsync(LDentTmp, zones, true, true);
                        // The original teeth are kept before LDentsSelection takes the zone teeth,
                        // so the restore step at the start of the next add can bring them back.
                        LDentsSelectionBase = LDentsSelection;
                        LDentsSelection = LDentTmp;
                    }
                    #endregion

                    // An association search result is inserted next to the active choice, using
                    // the same parent-before, child-after rule as association groups; everything
                    // else is appended. IndexChoixActif is not moved here. Only non-association
                    // choices are marked active.
                    pos = IndexChoixActif;
                    if (IsAsso && ChoixActif != null)
                    {
                        if (RActe.FromAssociationParent)
                            pos = -1 == pos ? 0 : pos;
                        else
                            pos++;
                        ActesChoisis.Insert(pos, chx);
                    }
                    else
                        ActesChoisis.Add(chx);
                    chx.EstActif = !IsAsso;

                    #region Preselection des actes et criteres
                    // Preselection runs only when an acte is selected. A search result with a
                    // direct code preselects the condition values of the matching decision. A
                    // search result without a direct code uses its stored criteria preferences. A
                    // favourite uses its saved criteria values.
                    if (-1 != chx.IndexActeSelection)
                    {
                        if (RActe != null && !RActe.FromCyvelixParamNGAPOrHN) // Actes hors nomenclature n'ont pas d'association
                        {
                            if (!string.IsNullOrEmpty(RActe.ActeDirect))
                            {
                                // Finds the decision whose acte code equals the direct code. Each
                                // of its conditions selects values on the criterion with the same
                                // ID, and conditions whose criterion is absent from the choice are
                                // skipped through ?..
                                ValeurDecisionnelle act = chx.ActeSelection.RefActe.Decisions.Find(d => d.Acte.Code == RActe.ActeDirect);

                                if (act != null)
                                    foreach (Condition cond in act.Conditions)
                                    {
                                        chx.CriteresActeSelection.ToList().Find(c => c.ID == cond.CritereID)
                                            ?.SelectValues(cond.Valeurs);
                                    }
                            }
                            else if (RActe.PrefsCriteres.Count > 0)
                            {
                                foreach (CritereViewModel crit in chx.CriteresActeSelection)
                                {
                                    // A preference is applied only when exactly one entry exists
                                    // for the criterion. Zero entries or several entries leave the
                                    // criterion untouched.
                                    List<KeyValuePair<int, List<string>>> filteredPrefsCritere = RActe.PrefsCriteres.Where(d => d.Key == crit.ID).ToList();
                                    if (filteredPrefsCritere != null && filteredPrefsCritere.Count == 1)
                                        crit.SelectValues(filteredPrefsCritere.First().Value);
                                }
                            }
                        }
                        else if (FActe != null)
                        {
                            // Saved values are stored as one string per criterion and split on
                            // ';'. For example, "3;7" selects "3" and "7". Criteria absent from
                            // the choice are skipped.
                            foreach (FavoriActeCritere crit in FActe.ValeursCriteres)
                            {
                                chx.CriteresActeSelection.ToList().Find(c => c.ID == crit.CritereId)
                                    ?.SelectValues(crit.ValeurId.Split(';').ToList());
                            }
                        }
                        #region Prefs Cyvelix
                        if (RActe != null)
                        {
                            // The search result's Cyvelix preferences are passed to the choice
                            // before its conditions are checked.
                            chx.PrefsActesCyvelix = RActe.PrefsActesCyvelix;
                        }

                        // Runs once all preselected values are set; the Cyvelix acte matching below
                        // reads DecisionPrise and ActesCyvelix only after this call.
                        await chx.CheckValeursConditionsAsync(!IsAsso);

                        // Restores the Cyvelix acte saved in the favourite when it differs from the
                        // current one, comparing references through MinimalForm. When no acte
                        // matches, the current selection stays.
                        if (FActe != null && chx.DecisionPrise && chx.NbActesCyvelix > 0 &&
                            String.Compare(chx.ActesCyvelix[chx.IndexActeCyvelixSelection].RefActe.MinimalForm(), FActe.RefActeCyvelix.MinimalForm()) != 0)
                        {
                            ActeParamViewModel act = chx.ActesCyvelix.ToList().Find(a => a.RefActe.MinimalForm() == FActe.RefActeCyvelix.MinimalForm());
                            if (act != null)
                                chx.IndexActeCyvelixSelection = chx.ActesCyvelix.IndexOf(act);
                        }
                        #endregion
                        #region Favoris
                        // Complementary actes from the favourite are ticked and their criteria
                        // filled first. Conditions are then checked a second time, so their
                        // decisions exist before the Cyvelix acte matching that follows.
                        if (FActe != null && chx.DecisionPrise && FActe.ElementsComplementaires != null)
                        {
                            foreach (ChoixPratActeComplementaire comp in chx.ActesComplementaires)
                            {
                                // Complementary actes are matched to favourite elements by
                                // comparing BiblioActeId with the selected acte ID. A complement
                                // without a match keeps its current state.
                                FavoriElement fav = FActe.ElementsComplementaires.Find(c => c.BiblioActeId == comp.ActeSelection?.ID);
                                if (fav != null)
                                {
                                    comp.IsChecked = true;
                                    foreach (FavoriActeCritere crit in fav.ValeursCriteres)
                                        comp.CriteresActeSelection.ToList().Find(c => c.ID == crit.CritereId)
                                            ?.SelectValues(crit.ValeurId.Split(';').ToList());
                                }
                            }
                            await chx.CheckValeursConditionsAsync(!IsAsso, true);

                            foreach (ChoixPratActeComplementaire comp in chx.ActesComplementaires)
                            {
                                FavoriElement favComp = FActe.ElementsComplementaires.Find(c => c.BiblioActeId == comp.ActeSelection?.ID);
                                // The same MinimalForm matching as for the main choice, done per
                                // complement. A complement whose saved reference is not found
                                // keeps its current Cyvelix selection.
                                if (favComp != null && comp.DecisionPrise && comp.NbActesCyvelix > 0 &&
                                    String.Compare(comp.ActesCyvelix[comp.IndexActeCyvelixSelection].RefActe.MinimalForm(), favComp.RefActeCyvelix.MinimalForm()) != 0)
                                {
                                    ActeParamViewModel act = comp.ActesCyvelix.ToList().Find(a => a.RefActe.MinimalForm() == favComp.RefActeCyvelix.MinimalForm());
                                    if (act != null)
                                        comp.IndexActeCyvelixSelection = comp.ActesCyvelix.IndexOf(act);
                                }
                            }
                        }
                        #endregion
                    }
                    #endregion

                    // CanSaveFav is computed, so its change is raised by hand after an add. This
                    // step does not run on the early return or when the catch runs.
                    RaisePropertyChanged(() => CanSaveFav);
                }
                catch (Exception ex) { _logger?.Error("Erreur dans AddActeAsync", ex); }
            }
            finally
            {
                semaphoreActesChoisis.Release();
            }
        }

        /// <summary>
        /// Annule toutes les sélections tout en conservant la sélection de dent(s) et les variables associées.
        /// </summary>
        public void ResetAssistant()
        {
            // A new collection replaces the old one, so views bound to ActesChoisis switch to an
            // empty list. The teeth and zone fields stay as they are.
            ActesChoisis = new ObservableCollection<ChoixPraticienViewModel>();

            IndexChoixActif = -1;

            CanValidate = false;

            // RESET is sent with the context token, so only handlers of this context receive it.
            MessengerInstance.Send(new NotificationMessage(this, MvvmMessengerHelper.RESET), _context.ContextName);
        }

        public void InitAssistant(int cabID, int patientID, List<int> dentsSelection)
        {
            List<SDZoneSelector.Zone> Zones = new List<SDZoneSelector.Zone>();
            // The zones and the full-zone flag are computed from the given teeth before the teeth
            // are stored.
            FullZoneSelection = SchemaDBase.GetZonesFromSelection(dentsSelection, ref Zones);
            ZonesSelection = SchemaDBase.GetZonesSelectionString(Zones);
            // Both fields receive the same list instance. The first AddActeAsync therefore sees
            // them as equal and does not recompute the zones.
            LDentsSelection = dentsSelection; // Utilisé pour l'association
            LDentsSelectionBase = dentsSelection;

            if (_context.IDUtilisateur != cabID)
                _context.IDUtilisateur = cabID;
            if (_context.IDPatient != patientID)
                _context.IDPatient = patientID;

            // The reset runs after the teeth are stored, so the list is emptied while the teeth
            // are kept. REFRESHASSOCIATION then passes those teeth on.
            ResetAssistant();

            MessengerInstance.Send(new DentsSelectionNotificationMessage(this, MvvmMessengerHelper.REFRESHASSOCIATION, LDentsSelection), _context.ContextName);
        }

        private void CheckValidation()
        {
            _logger?.Info("     Contrôle de la validation.");
            // Starts as valid. It becomes false for an empty list, or at the first choice whose
            // ChoixValide is false or that has a checked complement whose ChoixValide is false.
            // Unchecked complements are ignored.
            bool CanValid = true;

            if (ActesChoisis.Count == 0)
            {
                CanValid = false;
                RaisonNonValidation = RNonValidationDefaultMsg;
            }
            else
                foreach (ChoixPraticienViewModel chx in ActesChoisis)
                {
                    if (!chx.ChoixValide)
                    { CanValid = false; break; }
                    else
                        foreach (ChoixPratActeComplementaire comp in chx.ActesComplementaires)
                            if (comp.IsChecked && !comp.ChoixValide)
                            { CanValid = false; break; }

                    // The break in the complement loop leaves only that loop, so this break is
                    // what stops the loop over choices.
                    if (!CanValid) break;
                }

            CanValidate = CanValid;

            _logger?.Info($"     => Actes validables : {(CanValidate ? "Oui" : "Non")}");
        }

        /// <summary>
        /// For each decided choice and each active decided complementary acte, the Cyvelix actes are
        /// reloaded for the determined code as of now. The previous selection is kept when its
        /// reference is found again through MinimalForm; otherwise the first acte is selected.
        /// Errors are logged and not rethrown.
        /// </summary>
        private async Task ResetCyvelixV3ChoixSelectionAsync()
        {
            StringBuilder log;
            try
            {
                _logger?.Info($"ResetCyvelixV3ChoixSelection ==> Rafraîchissement des actes Cyvelix dans la liste des choix praticiens");
                if (ActesChoisis.Count == 0)
                {
                    _logger?.Info($"ResetCyvelixV3ChoixSelection ==>  Aucun acte à mettre à jour");

                    return;
                }
                foreach (ChoixPraticienViewModel chx in ActesChoisis)
                {
                    if (chx.DecisionPrise)
                    {
                        string refAct = string.Empty;
                        // Cyvelix actes are fetched for the determined code as of now. The third
                        // argument is false on every such call in this class.
                        List<ActeParam> acts = await _dataAccess.GetActesFromCodeAsync(chx.ActeDetermine.Code, DateTime.Now, false);
                        if (chx.ActesCyvelix.Count > 0)
                            refAct = chx.ActesCyvelix[chx.IndexActeCyvelixSelection].RefActe;
                        chx.ActesCyvelix = new ObservableCollection<ActeParamViewModel>(
                                acts.ConvertAll(new Converter<ActeParam, ActeParamViewModel>(ActeParamViewModel.ActeParamToActeParamViewModel)));
                        if (!string.IsNullOrEmpty(refAct))
                        {
                            // Both references are reduced through MinimalForm and compared with
                            // string.Compare. Equal forms restore the old selection.
                            ActeParamViewModel acteCyvelix = chx.ActesCyvelix.FirstOrDefault(act => string.Compare(act.RefActe.MinimalForm(), refAct.MinimalForm()) == 0);
                            if (acteCyvelix != null)
                                chx.IndexActeCyvelixSelection = chx.ActesCyvelix.IndexOf(acteCyvelix);
                            else
                                chx.IndexActeCyvelixSelection = 0;
                        }
                        else
                            chx.IndexActeCyvelixSelection = 0;

                        // Actes complémentaires
                        foreach (ChoixPratActeComplementaire chxComp in chx.ActesComplementaires)
                        {
                            // Only complements that are active and have a decision are refreshed.
                            // Others keep their current Cyvelix list.
                            if (chxComp.EstActif && chxComp.DecisionPrise)
                            {
                                acts = await _dataAccess.GetActesFromCodeAsync(chxComp.ActeDetermine.Code, DateTime.Now, false);
                                if (chxComp.ActesCyvelix.Count > 0)
                                    refAct = chxComp.ActesCyvelix[chxComp.IndexActeCyvelixSelection].RefActe;
                                chxComp.ActesCyvelix = new ObservableCollection<ActeParamViewModel>(
                                        acts.ConvertAll(new Converter<ActeParam, ActeParamViewModel>(ActeParamViewModel.ActeParamToActeParamViewModel)));
                                if (!string.IsNullOrEmpty(refAct))
                                {
                                    ActeParamViewModel acteCyvelix = chxComp.ActesCyvelix.FirstOrDefault(act => string.Compare(act.RefActe.MinimalForm(), refAct.MinimalForm()) == 0);
                                    if (acteCyvelix != null)
                                        chxComp.IndexActeCyvelixSelection = chxComp.ActesCyvelix.IndexOf(acteCyvelix);
                                    else
                                        chxComp.IndexActeCyvelixSelection = 0;
                                }
                                else
                                    chxComp.IndexActeCyvelixSelection = 0;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log = new StringBuilder();
                log.AppendLine("Erreur dans ResetCyvelixV3ChoixSelection.");
                log.Append(ex.Message);
                _logger?.Error(log.ToString(), ex, false);
            }

            _logger?.Info("ResetCyvelixV3ChoixSelection ==> OK");
        }

        /// <summary>
        /// Mise à jour des actes Cyvelix pour acte selectionné
        /// </summary>
        /// <returns>le nombre d'actes mis à jour</returns>
        private async Task<int> UpdateActesCyvelixForCodeAsync(string CodeCCAM)
        {
            // Returns -1 when there is no data access or no Cyvelix acte exists for the code. Only
            // choices and complementary actes decided on that code and still without Cyvelix actes
            // are filled, and a main choice also has RaisonNonValidite cleared.
            int nbMaj = 0;
            List<ActeParam> acts;

            if (_dataAccess != null)
            {
                // The actes are fetched once per call. Each target then receives its own
                // collection, built from them by ConvertAll.
                acts = await _dataAccess.GetActesFromCodeAsync(CodeCCAM, DateTime.Now, false);
                if (acts == null || acts.Count == 0)
                    return -1;
            }
            else
                return -1;

            foreach (ChoixPraticienViewModel chx in ActesChoisis)
            {
                // string.Compare here is case-sensitive. The count adds one per filled choice and
                // one per filled complement, and complements are checked even when their choice is
                // not filled. For example, a choice and two of its complements give 3.
                if (chx.DecisionPrise && string.Compare(CodeCCAM, chx.ActeDetermine.Code) == 0 && chx.ActesCyvelix.Count == 0)
                {
                    chx.ActesCyvelix = new ObservableCollection<ActeParamViewModel>(
                                         acts.ConvertAll(new Converter<ActeParam, ActeParamViewModel>(ActeParamViewModel.ActeParamToActeParamViewModel)));
                    chx.RaisonNonValidite = string.Empty;
                    nbMaj++;
                }
                foreach (ChoixPratActeComplementaire comp in chx.ActesComplementaires)
                {
                    if (comp.DecisionPrise && string.Compare(CodeCCAM, comp.ActeDetermine.Code) == 0 && comp.ActesCyvelix.Count == 0)
                    {
                        comp.ActesCyvelix = new ObservableCollection<ActeParamViewModel>(
                                         acts.ConvertAll(new Converter<ActeParam, ActeParamViewModel>(ActeParamViewModel.ActeParamToActeParamViewModel)));
                        nbMaj++;
                    }
                }
            }

            return nbMaj;
        }

        /// <summary>
        /// Suppression de l'acte index de la liste des actes 'favoris'
        /// </summary>
        /// <param name="index">index de l'acte a supprimer</param>
        private void RemoveActe(int index)
        {
            // Removing the active choice keeps the same index when possible, so the next choice
            // becomes active; if the removed choice was the last, the new last one does. With
            // three choices and active index 2, removal leaves two choices and index 1. With
            // active index 0, the index stays 0.
            if (index == this.IndexChoixActif)
            {
                int indexSupprime = this.IndexChoixActif;
                if (indexSupprime >= 0 && indexSupprime < ActesChoisis.Count)
                    ActesChoisis.RemoveAt(indexSupprime);
                if (ActesChoisis.Count == 0)
                    IndexChoixActif = -1;
                else if (indexSupprime > ActesChoisis.Count - 1)
                    IndexChoixActif = ActesChoisis.Count - 1;
                else
                {
                    IndexChoixActif = indexSupprime;
                    // Set does not notify when the index is unchanged, so the change is raised by
                    // hand to signal that a different choice now sits at that index.
                    RaisePropertyChanged(nameof(IndexChoixActif));
                }
            }
            else
            {
                // Removing a choice before the active one shifts the active index down by one, so
                // it still points to the same choice. For example, removing index 0 with active
                // index 2 gives active index 1.
                ActesChoisis.RemoveAt(index);
                if (index < IndexChoixActif)
                    IndexChoixActif--;
            }

            // RESETASSOCIATION is sent whenever no choice is active after the removal, including
            // when the list is now empty.
            if (-1 == IndexChoixActif)
                MessengerInstance.Send(new NotificationMessage(this, MvvmMessengerHelper.RESETASSOCIATION), _context.ContextName);

            CheckValidation();
        }
        #endregion

        #region Commandes
        private RelayCommand _AddFavCommand;
        /// <summary>
        /// Commande pour enregistrer les actes choisis en favori
        /// </summary>
        public RelayCommand AddFavCommand
        {
            get
            {
                // Created on first read and reused afterwards, like every command in this class.
                return _AddFavCommand
                    ?? (_AddFavCommand = new RelayCommand(
                    () =>
                    {
                        // Sends a copy of the chosen actes in ADD_FAVORICONTAINER with a callback
                        // that does nothing. The can-execute delegate disables the command while
                        // the list is empty.
                        if (ActesChoisis.Count > 0)
                            MessengerInstance.Send(
                                new FavoriNotificationMessageAction<SuccessCallbackArgs>(
                                    MvvmMessengerHelper.ADD_FAVORICONTAINER,
                                    (response) =>
                                    {// Interdiction dans ABC-Light pour des raisons de fonctionnalités (onglet pratique indisponible)
                                    })
                                {
                                    PourFavoris = ActesChoisis.ToList()
                                }, _context.ContextName);
                    },
                    () => ActesChoisis.Count > 0));
            }
        }

        private RelayCommand _sendCloseCommand;
        /// <summary>
        /// Commande pour fermer l'assistant
        /// </summary>
        public RelayCommand SendCloseCommand
        {
            get
            {
                return _sendCloseCommand
                    ?? (_sendCloseCommand = new RelayCommand(
                    () =>
                        {
                            // Sent on Messenger.Default with the context token, so only handlers
                            // registered with that token receive CLOSE.
                            Messenger.Default.Send(
                                new NotificationMessage(this, MvvmMessengerHelper.CLOSE), _context.ContextName);
                        }));
            }
        }

        private RelayCommand _DesactivationCommand;
        /// <summary>
        /// Commande pour désactver l'Assistant light
        /// </summary>
        public RelayCommand DesactivationCommand
        {
            get
            {
                return _DesactivationCommand
                    ?? (_DesactivationCommand = new RelayCommand(
                    () =>
                    {
                        // LIGHTMODE_DESACTIVATION is sent without a token. Then the chained
                        // assignment sets CanDisable and the user preference to false.
                        Messenger.Default.Send(
                            new NotificationMessage(this, MvvmMessengerHelper.LIGHTMODE_DESACTIVATION));
                        _context.CurrentUserPrefs.CanDisableAssistant
                        = CanDisable
                        = false;
                    }));
            }
        }

        private RelayCommand _NotifyAssistantLightCommand;
        /// <summary>
        /// Commande pour notifier la vue ABC-Light de l'action en cours
        /// </summary>
        public RelayCommand NotifyAssistantLightCommand 
        {
            get
            {
                return _NotifyAssistantLightCommand 
                    ?? (_NotifyAssistantLightCommand = new RelayCommand(
                    () =>
                    {
                        // LIGHTMODE is sent with the context token, like CLOSE.
                        Messenger.Default.Send(
                            new NotificationMessage(this, MvvmMessengerHelper.LIGHTMODE),
                            _context.ContextName);
                    }));
            }
        }

        private RelayCommand<object[]> _OpenParamCommand;
        /// <summary>
        /// Commande pour ouvrir les paramètres Cyvelix
        /// </summary>
        public RelayCommand<object[]> OpenParamCommand
        {
            get
            {
                return _OpenParamCommand
                    ?? (_OpenParamCommand = new RelayCommand<object[]>(
                    (object[] param) => {// Les paramètres sont rangés dans ce tableau : Object[] param = {refAct,codeCCAM,libelleCCAM,actID};

                        // Expects exactly four elements: Cyvelix reference, CCAM code, CCAM label
                        // and acte ID; any other length does nothing. Each element is copied only
                        // when it has the expected type.
                        if (param.Length == 4)
                        {
                            DataEnvoiActe DE = new DataEnvoiActe();

                        // The command stops here when there is no active choice, before any
                        // element of the array is read.
                        _logger.Info("Demande d'ouverture du paramétrage d'acte de Cyvelix pour : ");

                            if (ChoixActif == null)
                            {
                                _logger.Info($"Echec ! ChoixActif est null ");
                                return;
                            }
                            // GetType is called on each element, so every element must be
                            // non-null. Types are compared exactly, so an ID boxed as another
                            // numeric type is ignored.
                            if (param[0].GetType() == typeof(string))
                            {
                                _logger.Info($"Acte Cyvelix: {(string)param[0]}");
                        DE.RefActe = (string)param[0]; // RefActe Cyvelix
                            }
                            if (param[1].GetType() == typeof(string))
                            {
                                _logger.Info($"Code CCAM: {(string)param[1]}");
                        DE.CodeCCAM = (string)param[1];// codeCCAM
                    }
                            if (param[2].GetType() == typeof(string))
                            {
                                _logger.Info($"Libelle CCAM: {(string)param[2]}"); // Libellé CCAM
                        DE.LibelleCCAM = (string)param[2];
                    }
                            if (param[3].GetType() == typeof(int))
                            {
                                int actID = (int)param[3];
                                // The family is the first nomenclature family with a sub-family
                                // that lists the acte ID. Its name is BBA, then the family ID, an
                                // underscore and Libelle1; for example, ID 4 with label "X" gives
                                // "BBA4_X". Without a match, FamilleName is left unset.
                                Famille Fam = _dataAccess.GetFamillesNomenclatures().Find(
                                        F => F.SousFamilles.Exists(SF => SF.ActesIDs.Contains(actID)));
                                if (!(Fam is null))
                                {
                                    string fName = $"BBA{Fam.ID}_{Fam.Libelle1}";
                                    _logger.Info($"Famille: {fName}");
                                    DE.FamilleName = fName; // Nom de la famille dans Biblio
                                }
                            }

                            // Fields whose array element had another type keep their default
                            // values in DE.
                            OnOpenActeParamAction?.Invoke(this, DE, true);
                        }
                    }));
            }
        }

        private RelayCommand _EnvoiSelectionCommand;
        /// <summary>
        /// Commande pour envoyer la selection a la gestion des actes
        /// </summary>
        public RelayCommand EnvoiSelectionCommand
        {
            get
            {
                return _EnvoiSelectionCommand
                  ?? (_EnvoiSelectionCommand = new RelayCommand(
                    () =>
                    {
                        // One choice whose ChoixValide is false stops the whole send, whatever
                        // CanValidate says.
                        if (ActesChoisis.ToList().Exists(a => !a.ChoixValide))
                            return;

                        List<DataEnvoiActe> lst = new List<DataEnvoiActe>();

                        foreach (ChoixPraticienViewModel chx in ActesChoisis)
                        {
                            // The care date is converted once per choice and shared by all records
                            // of that choice.
                            int dateSoin = chx.DateSoin.GetDateLongueV3();
                            string dents = string.Empty;
                            bool multiDents = false;
                            // An acte with a multiplier yields one record per tooth. The criterion
                            // named by the multiplier is found, its selected value is matched to a
                            // multiplier value, and each tooth number of that value becomes a
                            // record. For example, numbers 16 and 17 give two records, "16" and
                            // "17".
                            if (chx.ActeSelection.ActeMultiplicateur != null)
                            {
                                CritereViewModel crit = chx.CriteresActeSelection.ToList().Find(c => c.ID == chx.ActeSelection.ActeMultiplicateur.CritereID);
                                if (crit != null)
                                {
                                    CritereValeurMultiplicateur valeur = chx.ActeSelection.ActeMultiplicateur.Valeurs.Find(v => v.CritereValeur == crit.ValeurSelection);
                                    if (valeur != null)
                                    {
                                        foreach (int numDent in valeur.DentsNumeros)
                                        {
                                            DataEnvoiActe DE1 = new DataEnvoiActe()
                                            {
                                                CodeCCAM = chx.ActeDetermine.Code,
                                                RefActe = chx.ActesCyvelix[chx.IndexActeCyvelixSelection].RefActeJFormat,
                                                Dents = numDent.ToString(),
                                                DateSoin = dateSoin
                                            };
                                            lst.Add(DE1);
                                        }
                                        multiDents = true;
                                    }
                                }
                            }
                            // Without a matching multiplier value, one record is sent for the
                            // choice. It carries the zones string when the choice has a full-zone
                            // selection; otherwise it carries the teeth, passed to ConvertToStr
                            // with ';' as the separator.
                            if (!multiDents)
                            {
                                DataEnvoiActe DE = new DataEnvoiActe()
                                {
                                    CodeCCAM = chx.ActeDetermine.Code,
                                    RefActe = chx.ActesCyvelix[chx.IndexActeCyvelixSelection].RefActeJFormat,
                                    DateSoin = dateSoin
                                };
                                if (chx.FullZoneSelection)
                                {
                                    dents = chx.Zones;
                                }
                                else
                                    chx.Dents.ToList().ConvertToStr(";", ref dents);

                                DE.Dents = dents;
                                lst.Add(DE);
                            }
                            // Each checked complement adds one record with its own code and
                            // Cyvelix reference, plus this choice's dents string and date.
                            foreach (ChoixPratActeComplementaire comp in chx.ActesComplementaires)
                            {
                                if (comp.IsChecked)
                                {
                                    DataEnvoiActe DEComp = new DataEnvoiActe()
                                    {
                                        CodeCCAM = comp.ActeDetermine.Code,
                                        RefActe = comp.ActesCyvelix[comp.IndexActeCyvelixSelection].RefActeJFormat,
                                        Dents = dents,
                                        DateSoin = dateSoin
                                    };
                                    if (comp.ActeSelection.RelationDents)
                                    {
                                        DEComp.Dents = dents;
                                    }
                                    lst.Add(DEComp);
                                }
                            }
                        }
                        // Désactive la possibilité de valider pour ne pas envoyer plusieurs fois les mêmes actes
                        CanValidate = false;

                        // Records reach the handlers in list order: for each choice, its main
                        // record or records come first, followed by its checked complements.
                        OnActesValidation?.Invoke(this, lst, true);
                    },
                    //Critère d'activation du bouton Ok
                    () =>
                    {
                        return CanValidate;
                    }));
            }
        }

        /// <summary>
        /// Transmet les touches appuyées à l'environnement
        /// </summary>
        private RelayCommand<System.Windows.Input.KeyEventArgs> _KeyPressedCommand;
        /// <summary>
        /// Forwards the Key of each key event in a KEYPRESSED message sent with the context token.
        /// </summary>
        public RelayCommand<System.Windows.Input.KeyEventArgs> KeyPressedCommand
        {
            get
            {
                return _KeyPressedCommand
                    ?? (_KeyPressedCommand = new RelayCommand<System.Windows.Input.KeyEventArgs>(
                    (System.Windows.Input.KeyEventArgs args) => 
                    {
                        MessengerInstance.Send(
                            new KeyPressedNotificationMessage(MvvmMessengerHelper.KEYPRESSED)
                            { key = args.Key }, _context.ContextName);
                    }));
            }
        }

        #endregion
    }
}
