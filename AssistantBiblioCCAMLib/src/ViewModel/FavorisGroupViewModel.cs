/*
 * Represents a group of favorite containers as a bindable view model. SetContext hands the context
 * to the group and to every container it holds, so each container's commands send on the same
 * channel. SuppFavoriGroupCommand asks for the group's removal by publishing a message with this
 * instance, and whichever recipient handles REMOVE_FAVORIGROUP removes it. Implicit conversions
 * map the group and, through the container conversions, each of its favorites to and from the
 * FavoriGroup entity. Each conversion returns null if any step throws.
 */
using AssistantBiblioCCAMLib.Datas;
using AssistantContext;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo.Diagnostic;
using PeltaTro.AssistantCCAM.Favoris;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace AssistantBiblioCCAMLib.ViewModel
{
    public class FavorisGroupViewModel : ViewModelBase
    {
        #region Properties
        private int _GroupID;
        public int GroupId
        {
            get { return _GroupID; }
            set { Set<int>(() => GroupId, ref _GroupID, value); }
        }
        public int _PraticienId;
        public int PraticienId
        {
            get { return _PraticienId; }
            set { Set<int>(() => PraticienId, ref _PraticienId, value); }
        }

        private string _Libelle;
        public string Libelle
        {
            get { return _Libelle; }
            set { Set<string>(() => Libelle, ref _Libelle, value); }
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
        /// Containers in this group; the conversion from FavoriGroup also points each one's FGroup
        /// back at this group.
        /// </summary>
        private ObservableCollection<FavorisContainerViewModel> _Favoris;
        public ObservableCollection<FavorisContainerViewModel> Favoris
        {
            get { return _Favoris; }
            set { Set<ObservableCollection<FavorisContainerViewModel>>(() => Favoris, ref _Favoris, value); }
        }

        #endregion

        #region AssistantContext
        private IContext Context
        {
            get;
            set;
        }

        /// <summary>
        /// Favoris must be non-null, since every contained container receives the same context.
        /// </summary>
        public void SetContext(IContext context)
        {
            Context = context;
            foreach (var favori in Favoris)
            {
                favori.SetContext(context);
            }
        }
        #endregion

        #region Commands

        private RelayCommand _SuppFavoriGroupCommand;
        public RelayCommand SuppFavoriGroupCommand
        {
            get
            {
                // Built on first access; the empty callback means any reply is ignored here, and
                // Context?. gives a null token until SetContext has run.
                return _SuppFavoriGroupCommand
                    ?? (_SuppFavoriGroupCommand = new RelayCommand(() =>
                    {
                        MessengerInstance.Send<FavoriNotificationMessageAction<SuccessCallbackArgs>>(
                            new FavoriNotificationMessageAction<SuccessCallbackArgs>(
                                MvvmMessengerHelper.REMOVE_FAVORIGROUP,
                                response =>
                                {

                                })
                            {
                                Group = this
                            }, Context?.ContextName);
                    }));
            }
        }

        #endregion

        #region Conversions

        /// <summary>
        /// Copies the group fields and converts each container through FavorisContainerViewModel's
        /// implicit operator. A container whose conversion fails is added as null. A null fgVM or
        /// null Favoris makes this conversion return null.
        /// </summary>
        public static implicit operator FavoriGroup(FavorisGroupViewModel fgVM)
        {
            try
            {
                FavoriGroup c = new FavoriGroup()
                {
                    GroupId = fgVM.GroupId,
                    PraticienId = fgVM.PraticienId,
                    Libelle = fgVM.Libelle,
                    Couleur = fgVM.Couleur,
                    IconRef = fgVM.IconRef,
                    IconCouleur = fgVM.IconCouleur,
                    Favoris = new List<FavoriContainer>()
                };
                foreach (var item in fgVM.Favoris)
                {
                    c.Favoris.Add((FavoriContainer)item);
                }
                return c;
            }
            catch 
            {
                return null;
            }
            
        }

        /// <summary>
        /// Rebuilds the view model from the entity; a null fg or null fg.Favoris makes the
        /// conversion return null.
        /// </summary>
        public static implicit operator FavorisGroupViewModel(FavoriGroup fg)
        {
            try
            {
                FavorisGroupViewModel fgroupVM = new FavorisGroupViewModel()
                {
                    GroupId = fg.GroupId,
                    PraticienId = fg.PraticienId,
                    Libelle = fg.Libelle,
                    Couleur = fg.Couleur,
                    IconRef = fg.IconRef,
                    IconCouleur = fg.IconCouleur,
                };
                List<FavorisContainerViewModel> cvmList = new List<FavorisContainerViewModel>();
                foreach (var fav in fg.Favoris)
                {
                    cvmList.Add((FavorisContainerViewModel)fav);
                }
                // Links every converted container back to this group, which MoveFavoriCommand
                // needs when comparing group IDs.
                cvmList.ForEach(cont =>
                {
                    cont.FGroup = fgroupVM;
                });
                // Favoris is assigned after the links are set, as a new collection holding the
                // converted containers.
                fgroupVM.Favoris = new ObservableCollection<FavorisContainerViewModel>(cvmList);
                return fgroupVM;
            }
            catch 
            {
                return null;
            }
        }
        #endregion

        
    }
}
