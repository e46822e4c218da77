/*
 * Holds one favorite container as a bindable view model: a named, colored set of FavoriElement
 * acts for a practitioner, optionally placed in a group. Each property setter goes through
 * ViewModelBase.Set, which raises PropertyChanged only when the value actually changes. The three
 * commands change no state themselves. They publish a FavoriNotificationMessageAction carrying
 * this instance, tokened with the context name given to SetContext, and whichever recipient
 * handles that notification does the work. Implicit conversions copy the fields to and from the
 * FavoriContainer entity and return null if anything throws during the copy.
 */
using AssistantBiblioCCAMLib.Datas;
using AssistantContext;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo.Diagnostic;
using PeltaTro.AssistantCCAM.Favoris;
using System.Collections.ObjectModel;
using System.Linq;

namespace AssistantBiblioCCAMLib.ViewModel
{
    public class FavorisContainerViewModel : ViewModelBase
    {
        #region Properties

        private int _ContainerId;
        public int ContainerId
        {
            get { return _ContainerId; }
            set { Set<int>(() => ContainerId, ref _ContainerId, value); }
        }

        private int _PratId;
        public int PraticienId
        {
            get { return _PratId; }
            set { Set<int>(() => PraticienId, ref _PratId, value); }
        }

        private string _Libelle;
        public string Libelle
        {
            get { return _Libelle; }
            set { Set<string>(() => Libelle, ref _Libelle, value); }
        }

        private string _Description;
        public string Description
        {
            get { return _Description; }
            set { Set<string>(() => Description, ref _Description, value); }
        }

        private string _Couleur;
        public string Couleur
        {
            get { return _Couleur; }
            set { Set<string>(() => Couleur, ref _Couleur, value); }
        }

        private string _IconRef;
        public string IconRef
        {
            get { return _IconRef; }
            set { Set<string>(() => IconRef, ref _IconRef, value); }
        }

        private string _IconCouleur;
        public string IconCouleur
        {
            get { return _IconCouleur; }
            set { Set<string>(() => IconCouleur, ref _IconCouleur, value); }
        }

        /// <summary>
        /// Elements of this favorite; the conversion operators rebuild it from, or flatten it into,
        /// the entity's Actes list.
        /// </summary>
        private ObservableCollection<FavoriElement> _Actes;
        public ObservableCollection<FavoriElement> Actes
        {
            get { return _Actes; }
            set { Set<ObservableCollection<FavoriElement>>(() => Actes, ref _Actes, value); }
        }
        /// <summary>
        /// Null when the container is in no group; ExtractFavoriCommand can execute only while this
        /// has a value.
        /// </summary>
        private int? _GroupId;
        public int? GroupId
        {
            get { return _GroupId; }
            set { Set<int?>(() => GroupId, ref _GroupId, value); }
        }

        /// <summary>
        /// Link to the owning group view model, filled in by FavorisGroupViewModel's conversion
        /// from FavoriGroup; MoveFavoriCommand compares its GroupId with the requested target.
        /// </summary>
        private FavorisGroupViewModel _FGroup;
        public FavorisGroupViewModel FGroup
        {
            get { return _FGroup; }
            set { Set<FavorisGroupViewModel>(() => FGroup, ref _FGroup, value); }
        }

        #endregion

        #region AssistantContext
        /// <summary>
        /// Stays null until SetContext is called, and every command reads it with ?. so a missing
        /// context sends the message with a null token.
        /// </summary>
        private IContext Context
        {
            get;
            set;
        }

        public void SetContext(IContext context)
        {
            Context = context;
        }
        #endregion

        #region Commands

        private RelayCommand _SuppFavoriCommand;
        public RelayCommand SuppFavoriCommand
        {
            get
            {
                // Built on first access and then reused; the empty callback means no reply from
                // the REMOVE_FAVORICONTAINER handler is acted on here.
                return _SuppFavoriCommand
                    ?? (_SuppFavoriCommand = new RelayCommand (() =>
                        {
                            MessengerInstance.Send<FavoriNotificationMessageAction<SuccessCallbackArgs>>(
                                new FavoriNotificationMessageAction<SuccessCallbackArgs>(
                                    MvvmMessengerHelper.REMOVE_FAVORICONTAINER, 
                                    response =>
                                    {

                                    })
                                {
                                    Favori = this
                                }, Context?.ContextName);
                        }));
            }
        }

        private RelayCommand<int> _MoveFavoriCommand;
        public RelayCommand<int> MoveFavoriCommand
        {
            get
            {
                return _MoveFavoriCommand
                    ?? (_MoveFavoriCommand = new RelayCommand<int>((groupId) =>
                    {
                        // Sends nothing when the container already sits in the target group, e.g.
                        // FGroup.GroupId 4 and groupId 4; with FGroup null, any groupId is sent
                        // along with this instance.
                        if(FGroup == null || FGroup.GroupId != groupId)
                        MessengerInstance.Send<FavoriNotificationMessageAction<SuccessCallbackArgs>>(
                            new FavoriNotificationMessageAction<SuccessCallbackArgs>(
                                MvvmMessengerHelper.MOVE_FAVORICONTAINER,
                                    response =>
                                    {

                                    })
                            {
                                Favori = this,
                                GroupId = groupId
                            },
                            Context?.ContextName);
                    }));
            }
        }

        private RelayCommand _ExtractFavoriCommand;
        public RelayCommand ExtractFavoriCommand
        {
            get
            {
                // The second lambda is CanExecute: only a container with a GroupId can be
                // extracted from its group.
                return _ExtractFavoriCommand
                    ?? (_ExtractFavoriCommand = new RelayCommand(() =>
                    {
                            MessengerInstance.Send<FavoriNotificationMessageAction<SuccessCallbackArgs>>(
                                new FavoriNotificationMessageAction<SuccessCallbackArgs>(
                                    MvvmMessengerHelper.EXTRACT_FAVORICONTAINER,
                                        response =>
                                        {

                                        })
                                {
                                    Favori = this
                                },
                            Context?.ContextName); 

                    }, ()=> GroupId.HasValue));
            }
        }
        #endregion
        #region Conversions
        /// <summary>
        /// Builds a new entity from the view model fields. Actes goes through ToList, so fcVM.Actes
        /// must not be null. Any exception, including a null fcVM, is swallowed and the conversion
        /// yields null.
        /// </summary>
        public static implicit operator FavoriContainer(FavorisContainerViewModel fcVM)
        {
            try
            {
                FavoriContainer c = new FavoriContainer()
                {
                    ContainerId = fcVM.ContainerId,
                    GroupId = fcVM.GroupId,
                    PraticienId = fcVM.PraticienId,
                    Libelle = fcVM.Libelle,
                    Description = fcVM.Description,
                    Couleur = fcVM.Couleur,
                    IconRef = fcVM.IconRef,
                    IconCouleur = fcVM.IconCouleur,
                    Actes = fcVM.Actes.ToList()
                };
                // Clears each element's Container link on the entity side; the reverse conversion
                // is the part that points elements back to a container.
                c.Actes.ForEach(acte =>
                {
                    acte.Container = null;
                });
                return c;
            }
            catch 
            {
                return null;
            }
        }
        /// <summary>
        /// Rebuilds a view model from the entity, with Actes wrapped in a new ObservableCollection;
        /// a null fc or null fc.Actes makes the conversion return null. FGroup is not set here,
        /// only by the group conversion.
        /// </summary>
        public static implicit operator FavorisContainerViewModel(FavoriContainer fc)
        {
            try
            {
                FavorisContainerViewModel cvm = new FavorisContainerViewModel()
                {
                    ContainerId = fc.ContainerId,
                    GroupId = fc.GroupId,
                    PraticienId = fc.PraticienId,
                    Libelle = fc.Libelle,
                    Description = fc.Description,
                    Couleur = fc.Couleur,
                    IconRef = fc.IconRef,
                    IconCouleur = fc.IconCouleur,
                    Actes = new ObservableCollection<FavoriElement>(fc.Actes)
                };
                foreach (var acte in cvm.Actes)
                {
                    // Elements point back to the source entity fc, not to the new view model.
                    acte.Container = fc;
                }
                return cvm;
            }
            catch 
            {
                return null;
            }
        }
        #endregion
    }
}
