/*
 * Drives the dialog that turns a set of pending acts into a new favorite. It listens for
 * ADD_FAVORICONTAINER on its context's channel and, on receipt, loads the pending
 * ChoixPraticienViewModel list. From that list it builds a numbered tooltip, picks the most
 * frequent act color as the default, and asks for the current group list before opening the editor
 * through Editing. The user may pick or locally create a group. ValiderFavoriCommand then turns
 * every pending act and its checked complementary acts into FavoriElement entities, saves them
 * either alone or as part of the selected group, and reports success or failure through
 * ValidateTaskResult messages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using AssistantContext;
using CalbeVo.Diagnostic;
using AssistantBiblioCCAMLib.Datas;
using PeltaTro.AssistantCCAM.Favoris;
using GalaSoft.MvvmLight.Messaging;

namespace AssistantBiblioCCAMLib.ViewModel
{
    public class FavorisEditionViewModel : ViewModelBase
    {
        private ILogManager _logger;
        private IContext _context;
        private IDataAccess _dataAccess;

        /// <summary>
        /// The context must not be null: its ContextName is read without a null check to register
        /// the listener, whereas a null logger is tolerated.
        /// </summary>
        public FavorisEditionViewModel(ILogManager logger, IContext context, IDataAccess dataAccess)
        {
            _logger = logger;
            _logger?.Info("Creation de FavorisEditionViewModel");

            _context = context;
            _dataAccess = dataAccess;

            _logger?.Info("Creation de FavorisEditionViewModel => OK");

            #region Messages Listeners
            // Only messages tokened with this context's name reach this handler, and only the
            // ADD_FAVORICONTAINER notification is acted on.
            MessengerInstance.Register<FavoriNotificationMessageAction<SuccessCallbackArgs>>(this,
                _context.ContextName,
                x =>
            {
                if(x.Notification == MvvmMessengerHelper.ADD_FAVORICONTAINER)
                {
                    
                    // Resets the editor for a fresh favorite: counts the acts, builds the tooltip,
                    // and clears the label and group choice. Clearing NewFavLibelle also sets
                    // CanValidate to false.
                    AttenteFavoris = x.PourFavoris;
                    NumActesPourFavori = AttenteFavoris.Count;
                    CreateFavContentTooltip();
                    NewFavLibelle = string.Empty;
                    SelectedGroup = null;
                    // Counts how many pending acts use each SFColor, e.g. red, blue, red gives red
                    // 2 and blue 1.
                    Dictionary<string, int> ColorDicoCounter = new Dictionary<string, int>();
                    foreach (var item in x.PourFavoris)
                    {
                        if(!ColorDicoCounter.ContainsKey(item.SFColor))
                        {
                            ColorDicoCounter.Add(item.SFColor, 1);
                        }
                        else
                        {
                            ColorDicoCounter[item.SFColor] += 1;
                        }
                    }
                    // Takes the color with the highest count, so red in the example above; on a
                    // tie, the first tied entry the dictionary enumerates wins.
                    NewFavColorName = ColorDicoCounter.Where(c => c.Value == ColorDicoCounter.Values.Max()).FirstOrDefault().Key;
                    // FromHtml accepts hex or named HTML colors; when it throws, the name is
                    // retried through Color.FromName. Assigning NewFavColor then rewrites
                    // NewFavColorName as the WPF #AARRGGBB string and may add the color to
                    // RecentColors.
                    try
                    {
                        System.Drawing.Color sdCol = System.Drawing.ColorTranslator.FromHtml(NewFavColorName);
                        NewFavColor = System.Windows.Media.Color.FromArgb(sdCol.A, sdCol.R, sdCol.G, sdCol.B);
                    }
                    catch
                    {
                        var sdCol = System.Drawing.Color.FromName(NewFavColorName);
                        NewFavColor = System.Windows.Media.Color.FromArgb(sdCol.A, sdCol.R, sdCol.G, sdCol.B);
                    }
                    // Requests the current groups on the same channel; the recipient that answers
                    // invokes the callback, which replaces FavorisGroupes with a new collection
                    // built from the list it returns.
                    MessengerInstance.Send<NotificationMessageAction<List<FavorisGroupViewModel>>>(new NotificationMessageAction<List<FavorisGroupViewModel>>(MvvmMessengerHelper.REMINDME_FAVORISGROUPS, 
                        groups =>
                    {
                        FavorisGroupes = new ObservableCollection<FavorisGroupViewModel>(groups);                                    
                    }), _context.ContextName);

                    // Set last, so the editor opens only once label, color and tooltip are ready.
                    Editing = true;
                }
            });
            #endregion
        }

        #region Properties
        /// <summary>
        /// Numbered list of pending act labels produced by CreateFavContentTooltip; it also becomes
        /// the Description of the saved container.
        /// </summary>
        private string _ActesPourFavoriStr = "";
        public string ActesPourFavoriStr
        {
            get
            {
                return _ActesPourFavoriStr;
            }
            set
            {
                Set<string>(() => ActesPourFavoriStr, ref _ActesPourFavoriStr, value);
            }
        }

        private int _NumActesPourFavori;
        public int NumActesPourFavori
        {
            get 
            { 
                return _NumActesPourFavori;
            }
            set
            {
                Set<int>(() => NumActesPourFavori, ref _NumActesPourFavori, value);
            }
        }

        /// <summary>
        /// Pending acts received with ADD_FAVORICONTAINER; ValiderFavoriCommand builds one
        /// FavoriElement from each.
        /// </summary>
        private List<ChoixPraticienViewModel> _AttenteFavoris;
        private List<ChoixPraticienViewModel> AttenteFavoris
        {
            get
            {
                return _AttenteFavoris;
            }
            set
            {
                _AttenteFavoris = value;
            }
        }

        private bool _Editing = false;
        public bool Editing
        {
            get
            {
                return _Editing;
            }
            set
            {
                Set<bool>(() => Editing, ref _Editing, value);
            }
        }

        private bool _CanValidate;
        public bool CanValidate
        {
            get
            {
                return _CanValidate;
            }
            set
            {
                Set<bool>(() => CanValidate, ref _CanValidate, value);
            }
        }

        private string _newFavLibelle = "";
        /// <summary>
        /// Each assignment recomputes CanValidate, so a blank or whitespace-only label blocks
        /// ValiderFavoriCommand.
        /// </summary>
        public string NewFavLibelle
        {
            get
            {
                return _newFavLibelle;
            }
            set
            {
                Set<string>(() => NewFavLibelle, ref _newFavLibelle, value);
                CanValidate = !string.IsNullOrWhiteSpace(value);
            }
        }

        private Color _newFavColor = Colors.White;
        /// <summary>
        /// Keeps NewFavColorName in step as the WPF Color string, e.g. opaque red gives
        /// "#FFFF0000", and records the color as recent.
        /// </summary>
        public Color NewFavColor
        {
            get
            {
                return _newFavColor;
            }
            set
            {
                Set<Color>(() => NewFavColor, ref _newFavColor, value);
                NewFavColorName = _newFavColor.ToString();
                SetRecent(value);
            }
        }

        private string _newFavColorName = "Transparent";
        public string NewFavColorName
        {
            get
            {
                return _newFavColorName;
            }
            set
            {
                Set<string>(() => NewFavColorName, ref _newFavColorName, value);
            }
        }


        private bool _CanValidateGroup;
        public bool CanValidateGroup
        {
            get
            {
                return _CanValidateGroup;
            }
            set
            {
                Set<bool>(() => CanValidateGroup, ref _CanValidateGroup, value);
            }
        }

        private bool _EditingGroup;
        /// <summary>
        /// Turning this on resets the group form through ReinitGroupEdition; turning it off leaves
        /// the form as it is.
        /// </summary>
        public bool EditingGroup
        {
            get
            {
                return _EditingGroup;
            }
            set
            {
                Set<bool>(() => EditingGroup, ref _EditingGroup, value);
                if (value)
                {
                    ReinitGroupEdition();
                }
            }
        }

        private string _newGroupLibelle = "";
        /// <summary>
        /// Each assignment recomputes CanValidateGroup, which CreateNewGroupCommand checks before
        /// adding a group.
        /// </summary>
        public string NewGroupLibelle
        {
            get
            {
                return _newGroupLibelle;
            }
            set
            {
                Set<string>(() => NewGroupLibelle, ref _newGroupLibelle, value);
                CanValidateGroup = !string.IsNullOrWhiteSpace(value);
            }
        }

        private Color _newGroupColor = Colors.White;
        public Color NewGroupColor
        {
            get
            {
                return _newGroupColor;
            }
            set
            {
                Set<Color>(() => NewGroupColor, ref _newGroupColor, value);
                NewGroupColorName = _newGroupColor.ToString();
                SetRecent(value);
            }
        }

        private string _newGroupColorName = "Transparent";
        public string NewGroupColorName
        {
            get
            {
                return _newGroupColorName;
            }
            set
            {
                Set<string>(() => NewGroupColorName, ref _newGroupColorName, value);
            }
        }

        private ObservableCollection<FavorisGroupViewModel> _FavorisGroupes = new ObservableCollection<FavorisGroupViewModel>();
        public ObservableCollection<FavorisGroupViewModel> FavorisGroupes
        {
            get
            {
                return _FavorisGroupes;
            }
            set
            {
                Set<ObservableCollection<FavorisGroupViewModel>>(() => FavorisGroupes, ref _FavorisGroupes, value);
            }
        }

        private FavorisGroupViewModel _SelectedGroup;
        public FavorisGroupViewModel SelectedGroup
        {
            get
            {
                return _SelectedGroup;
            }
            set
            {
                Set<FavorisGroupViewModel>(() => SelectedGroup, ref _SelectedGroup, value);
            }
        }

        /// <summary>
        /// Starts with three colors and grows to maxColors entries before SetRecent begins
        /// overwriting slots.
        /// </summary>
        private ObservableCollection<Color> _RecentColors = new ObservableCollection<Color>{ Colors.Red, Colors.Blue, Colors.Yellow };
        public ObservableCollection<Color> RecentColors
        {
            get
            {
                return _RecentColors;
            }
            set
            {
                Set<ObservableCollection<Color>>(() => RecentColors, ref _RecentColors, value);
            }
        }

        private int maxColors = 10;
        
        /// <summary>
        /// Ignored while RememberColor is off or when the color is already listed. Below maxColors
        /// entries it appends; at 10 entries it overwrites slot index and advances index, wrapping
        /// from 9 back to 0. Overwriting starts at slot 0, so the 11th distinct color replaces the
        /// first slot.
        /// </summary>
        private void SetRecent(Color col)
        {
            if (!RememberColor||RecentColors.Contains(col)) return;
            if (RecentColors.Count < maxColors)
                RecentColors.Add(col);
            else
            {
                RecentColors[index] = col;
                if(index == (maxColors-1))
                    index = 0;
                else
                    index++;
            }  
        }
        /// <summary>
        /// Next slot SetRecent will overwrite once RecentColors is full; it only matters after the
        /// list reaches maxColors.
        /// </summary>
        private int index = 0;

        private bool _RememberColor = true;
        public bool RememberColor
        {
            get
            {
                return _RememberColor;
            }
            set
            {
                Set<bool>(() => RememberColor, ref _RememberColor, value);

                // Switching remembering back on immediately records the current favorite color.
                if (value)
                {
                    SetRecent(NewFavColor);
                }
                
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Clears the group label, which also sets CanValidateGroup to false, and starts the group
        /// color from the favorite's color; that assignment passes through SetRecent as well.
        /// </summary>
        private void ReinitGroupEdition()
        {
            NewGroupLibelle = string.Empty;
            NewGroupColor = NewFavColor;
        }

        /// <summary>
        /// Produces one "n - label" line per pending act; the last one is appended without a line
        /// break. For two acts A and B the result is "1 - A", a newline, then "2 - B". A null or
        /// empty list gives an empty string.
        /// </summary>
        private void CreateFavContentTooltip()
        {
            if(AttenteFavoris == null || AttenteFavoris.Count == 0)
            {
                ActesPourFavoriStr = string.Empty;
                return;
            }
            StringBuilder sb = new StringBuilder();
            int compteur = 1;
            foreach (var item in AttenteFavoris)
            {
                if( compteur == AttenteFavoris.Count)
                {
                    sb.Append(compteur.ToString() + " - " + item.ActeSelection.Libelle);
                }
                else
                {
                    sb.AppendLine(compteur.ToString() + " - " + item.ActeSelection.Libelle);
                }
                compteur++;
            }
            ActesPourFavoriStr = sb.ToString();
        }

        /// <summary>
        /// Builds one FavoriActeCritere per criterion of the choice, with FavoriId and
        /// ActeCritereId left at 0.
        /// </summary>
        private List<FavoriActeCritere> CreateEntityActeCriteres(IChoixPraticien choix)
        {
            List<FavoriActeCritere> criteres = new List<FavoriActeCritere>();
            foreach (var c in choix.CriteresActeSelection)
            {
                FavoriActeCritere actecrit = new FavoriActeCritere()
                {
                    FavoriId = 0,
                    ActeCritereId = 0,
                    CritereId = c.ID,
                    ValeurId = string.Empty
                };

                // A single selected value is stored through ValeurSelectionStr; otherwise the IDs
                // of every selected possible value are joined with semicolons.
                if (c.ValeurSelection.HasValue)
                {
                    actecrit.ValeurId = c.ValeurSelectionStr;
                }
                else
                {
                    foreach (var vals in c.ValeursPossibles)
                    {
                        actecrit.ValeurId += vals.IsSelected ? vals.IDValeur.ToString() + ";" : "";
                    }
                    if(!string.IsNullOrEmpty(actecrit.ValeurId))
                    {
                        // Removes the trailing separator, e.g. selected IDs 3 and 7 give "3;7;"
                        // and then "3;7". With nothing selected, ValeurId stays an empty string.
                        actecrit.ValeurId = actecrit.ValeurId.TrimEnd(';');
                    }
                }

                criteres.Add(actecrit);
            }
            return criteres;
        }
        #endregion

        #region Commands
        private RelayCommand _CreateNewGroupCommand;
        public RelayCommand CreateNewGroupCommand
        {
            get
            {
                return _CreateNewGroupCommand
                    ?? (_CreateNewGroupCommand = new RelayCommand(
                        () =>
                        {
                            if (!CanValidateGroup)
                            {
                                return;
                            }
                            // The new group gets GroupId 0 and an empty Favoris collection and
                            // exists only in FavorisGroupes. Nothing here saves it at once;
                            // ValiderFavoriCommand saves it through SaveGroupAsync when a favorite
                            // is validated while it is selected.
                            FavorisGroupViewModel newFG = new FavorisGroupViewModel()
                            {
                                GroupId = 0,
                                Libelle = NewGroupLibelle,
                                Couleur = NewGroupColorName,
                                PraticienId = _context.IDUtilisateur,
                                Favoris = new ObservableCollection<FavorisContainerViewModel>()
                            };
                            FavorisGroupes.Add(newFG);
                            this.SelectedGroup = newFG;
                            // Closes the group form and selects the new group, so the next
                            // validated favorite goes into it.
                            EditingGroup = false;
                        }));
            }
        }

        private RelayCommand _AbortGroupCreation;
        public RelayCommand AbortGroupCreation
        {
            get
            {
                return _AbortGroupCreation
                    ?? (_AbortGroupCreation = new RelayCommand(
                        () =>
                        {
                            EditingGroup = false;
                        }));
            }
        }

        private RelayCommand _ValiderFavoriCommand;
        public RelayCommand ValiderFavoriCommand
        {
            get
            {
                return _ValiderFavoriCommand
                    ?? (_ValiderFavoriCommand = new RelayCommand(async () =>
                    {
                        try
                        {
                            if (!CanValidate)
                            {
                                return;
                            }                        
                            // The editor closes before the entities are built and the save is
                            // awaited.
                            Editing = false;
                            FavorisContainerViewModel cvm = new FavorisContainerViewModel()
                            {
                                Libelle = NewFavLibelle,
                                Couleur = NewFavColorName,
                                ContainerId = 0,
                                PraticienId = _context.IDUtilisateur,
                                Description = ActesPourFavoriStr,
                                Actes = new ObservableCollection<FavoriElement>()
                            };
                            foreach (var acteFavori in AttenteFavoris)
                            {
                                FavoriElement fe = new FavoriElement
                                {
                                    FamilleId = acteFavori.IDFamille,
                                    SousFamilleId = acteFavori.IDSousFamille,
                                    BiblioActeId = acteFavori.ActeSelection.ID ?? -1,
                                    RefActeCyvelix = acteFavori.NbActesCyvelix > 0 & acteFavori.IndexActeCyvelixSelection >= 0 ? acteFavori.ActesCyvelix[acteFavori.IndexActeCyvelixSelection].RefActe : string.Empty,
                                    LibelleObservation = acteFavori.IsObservation ? acteFavori.LibelleObservation : string.Empty,
                                    ValeursCriteres = new List<FavoriActeCritere>(),
                                    ElementsComplementaires = new List<FavoriElement>()
                                };
                                
                                fe.ValeursCriteres.AddRange(CreateEntityActeCriteres(acteFavori));

                                foreach (var comp in acteFavori.ActesComplementaires)
                                {
                                    // Only checked complementary acts are saved, each nested under
                                    // its main element with its own criteria.
                                    if (comp.IsChecked)
                                    {
                                        FavoriElement fec = new FavoriElement()
                                        {
                                            BiblioActeId = comp.ActeSelection.ID.GetValueOrDefault(),
                                            RefActeCyvelix = comp.NbActesCyvelix > 0 & comp.IndexActeCyvelixSelection >= 0 ? comp.ActesCyvelix[comp.IndexActeCyvelixSelection].RefActe : string.Empty,
                                            ValeursCriteres = new List<FavoriActeCritere>()
                                        };

                                        fec.ValeursCriteres.AddRange(CreateEntityActeCriteres(comp));
                                        fe.ElementsComplementaires.Add(fec);
                                    }
                                }
                                
                                cvm.Actes.Add(fe);
                            }

                            if (SelectedGroup != null)
                            {
                                // The container is added to the group first so that saving the
                                // whole group, converted to FavoriGroup, includes it.
                                SelectedGroup.Favoris.Add(cvm);
                                ValidateTaskResult(await _dataAccess.SaveGroupAsync((FavoriGroup)SelectedGroup));
                            }
                            else
                            {
                                // Without a group, only the container, converted to
                                // FavoriContainer, is saved.
                                ValidateTaskResult (await _dataAccess.SaveFavoriAsync((FavoriContainer)cvm));
                            }
                            
                        }
                            catch (Exception ex)
                        {
                            _logger?.Error("Erreur dans ValiderFavoriCommand - " + ex.Message);
                            ValidateTaskResult(null);
                        }
                    }));
            }
        }

        /// <summary>
        /// Success means the returned entity is a FavoriContainer with a non-zero ContainerId or a
        /// FavoriGroup with a non-zero GroupId. Anything else, including null, sends
        /// ADD_FAVORICONTAINER_KO.
        /// </summary>
        private void ValidateTaskResult(object res)
        {
            
            if ((res is FavoriContainer && ((FavoriContainer)res).ContainerId != 0) ||
                (res is FavoriGroup && ((FavoriGroup)res).GroupId != 0))
            {
                MessengerInstance.Send<NotificationMessage>(
                new NotificationMessage(MvvmMessengerHelper.ADD_FAVORICONTAINER_OK),
                _context.ContextName);
                // Sent without a token, unlike the other messages, so only recipients registered
                // without a token receive the refresh request.
                MessengerInstance.Send<NotificationMessage>(
                    new NotificationMessage(MvvmMessengerHelper.REFRESH_FAVORIS));
            }
            else
            {
                MessengerInstance.Send<NotificationMessage>(
                new NotificationMessage(MvvmMessengerHelper.ADD_FAVORICONTAINER_KO),
                _context.ContextName);
            }
        }

        private RelayCommand _CloseConfigCommand;
        public RelayCommand CloseConfigCommand
        {
            get
            {
                return _CloseConfigCommand
                    ?? (_CloseConfigCommand = new RelayCommand(() =>
                    {
                        // Empties the pending list in place before closing the editor.
                        AttenteFavoris.Clear();
                        Editing = false;
                    }));
            }
        }
        #endregion
    }
}
