/*
 * Listens on the messenger, using the context name as the token, for two kinds of notification.
 * Requests to remove a favori or a favori group show a question dialog in the message control
 * chosen for the context. The action carried by the request runs only if the user answers OK.
 * Result notifications from adding, removing and moving favoris are turned into a popup text and
 * icon type, and ShowPopup is raised. ShowPopup resets itself when read, so each notification
 * shows the popup once.
 */
using AssistantBiblioCCAMLib.Datas;
using CalbeVo.Diagnostic;
using Cyvelix.Presentation.Controls;
using Cyvelix.Presentation.Managers;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;

namespace AssistantBiblioCCAMLib.ViewModel
{
    public class MessengerViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Icon shown with the popup: success for the *_OK notifications, failure for the *_KO
        /// ones.
        /// </summary>
        public enum PopupInfoType
        {
            SuccessThumbUp,
            FailThumbDown
        }

        private readonly ILogManager _logger;
        private readonly AssistantContext.IContext _context;

        /// <summary>
        /// Message control names; the constructor picks one according to the context.
        /// </summary>
        private const string MCLightName = "AssistantLightMessageControl";
        private const string MCLibName = "MainAssistantMessageControl";
        /// <summary>
        /// Stays null when the context name does not parse, or parses to a value other than Lib or
        /// Light.
        /// </summary>
        private readonly string MessageControlName;

        /// <summary>
        /// Identifiers passed to DisplayMessage, one per kind of confirmation question.
        /// </summary>
        private readonly string MsgSuppFavIdf = "SuppressionFavori";
        private readonly string MsgSuppGroupIdf = "SuppressionGroupe";
        private readonly string MsgSuppGroupFullIdf = "SuppressionGroupeNonVide";


        public MessengerViewModel(ILogManager logger, AssistantContext.IContext context)
        {
            _logger = logger;
            _context = context;

            AssistantContext.ContextNames contextType;
            // If TryParse fails, the switch is skipped and no control name is chosen.
            if (Enum.TryParse<AssistantContext.ContextNames>(_context.ContextName, out contextType))
            {
                switch (contextType)
                {
                    case AssistantContext.ContextNames.Lib:
                        MessageControlName = MCLibName;
                        break;
                    case AssistantContext.ContextNames.Light:
                        MessageControlName = MCLightName;
                        break;
                    default:
                        break;
                }
            }

            // Because the context name is the registration token, only messages sent with the same
            // token reach this handler, so instances for other contexts do not react.
            // NotificationMessageAction carries the sender's action, which is run only after
            // confirmation.
            MessengerInstance.Register<GalaSoft.MvvmLight.Messaging.NotificationMessageAction>(this, _context.ContextName, x =>
            {
                if (x.Notification == MvvmMessengerHelper.ASKFOR_REMOVE_FAVORICONTAINER)
                {
                        // Any answer other than OK, such as Cancel, drops the request without
                        // calling x.Execute, so the removal is not performed.
                        Action<MsgResponse> callBack = R =>
                        {
                            if (R == MsgResponse.OK)
                            {
                                x.Execute();
                            }
                        };

                        // Arguments are the owner, the question identifier, the target control,
                        // the message type, the title, the text, the answer callback and the two
                        // offered buttons, OK and Cancel.
                        MessageControlManager.GetInstance.DisplayMessage(this, MsgSuppFavIdf, MessageControlName, MsgType.Question, "Suppression du favori", "Etes-vous sûr de vouloir supprimer ce favori ?", new DisplayMessageCallbackAction(callBack), MsgResponse.OK, MsgResponse.Cancel);
                }
                else if (x.Notification == MvvmMessengerHelper.ASKFOR_REMOVE_FAVORIGROUP)
                {
                    Action<MsgResponse> callBack = R =>
                    {
                        if (R == MsgResponse.OK)
                        {
                            x.Execute();
                        }
                    };

                    MessageControlManager.GetInstance.DisplayMessage(this, MsgSuppGroupIdf, MessageControlName, MsgType.Question, "Suppression du groupe de favoris", "Etes-vous sûr de vouloir supprimer ce groupe ?", new DisplayMessageCallbackAction(callBack), MsgResponse.OK, MsgResponse.Cancel);
                }
                else if (x.Notification == MvvmMessengerHelper.ASKFOR_REMOVE_FAVORIGROUP_AND_EXTRACT_FAVORICONTAINERS)
                {
                    Action<MsgResponse> callBack = R =>
                    {
                        if (R == MsgResponse.OK)
                        {
                            x.Execute();
                        }
                    };

                    // Used when the group still holds favoris; the text warns that they will be
                    // moved to the "Hors groupe" area rather than deleted.
                    MessageControlManager.GetInstance.DisplayMessage(this, MsgSuppGroupFullIdf, MessageControlName, MsgType.Question, "Suppression du groupe de favoris", "Ce groupe contient des favoris.\rEtes-vous sûr de vouloir supprimer ce groupe ?\r\nTous les favoris seront transférés dans la zone \"Hors groupe\".", new DisplayMessageCallbackAction(callBack), MsgResponse.OK, MsgResponse.Cancel);
                }
            });

            // Second registration with the same token; notifications outside the eight listed
            // results are ignored.
            MessengerInstance.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage>(this, _context.ContextName, x =>
            {
                if (x.Notification == MvvmMessengerHelper.ADD_FAVORICONTAINER_OK ||
                    x.Notification == MvvmMessengerHelper.ADD_FAVORICONTAINER_KO ||
                    x.Notification == MvvmMessengerHelper.REMOVE_FAVORICONTAINER_OK ||
                    x.Notification == MvvmMessengerHelper.REMOVE_FAVORICONTAINER_KO ||
                    x.Notification == MvvmMessengerHelper.MOVE_FAVORICONTAINER_OK ||
                    x.Notification == MvvmMessengerHelper.MOVE_FAVORICONTAINER_KO ||
                    x.Notification == MvvmMessengerHelper.REMOVE_FAVORIGROUP_OK ||
                    x.Notification == MvvmMessengerHelper.REMOVE_FAVORIGROUP_KO)
                {
                    SetPopupMessage(x.Notification);
                }
            });

        }

        /// <summary>
        /// One-shot flag that SetPopupMessage sets to true.
        /// </summary>
        private bool _showPopup;
        /// <summary>
        /// The getter returns the current value and, if it was true, resets it to false through the
        /// setter. The reset raises PropertyChanged from inside the getter, so the first read after
        /// a notification returns true and a bound view that rereads gets false.
        /// </summary>
        public bool ShowPopup
        {
            get
            {
                var etaitAffiche = _showPopup;
                if (etaitAffiche)
                {
                    ShowPopup = false;
                }
                return etaitAffiche;
            }
            set
            {
                // The third argument is broadcast set to false: PropertyChanged is raised, but no
                // PropertyChangedMessage is sent through the messenger.
                Set<bool>(ref _showPopup, value, false);
            }
        }

        private PopupInfoType _popupType;
        public PopupInfoType PopupType
        {
            get { return _popupType; }
            set { Set<PopupInfoType>(ref _popupType, value); }
        }

        private string _popupMessage;
        public string PopupMessage
        {
            get { return _popupMessage; }
            set { Set<string>(ref _popupMessage, value); }
        }

        /// <summary>
        /// Sets the message and type before ShowPopup, so a view reacting to ShowPopup already sees
        /// the matching text and icon. An empty message, as returned for unknown notifications,
        /// leaves ShowPopup false.
        /// </summary>
        private void SetPopupMessage(string notification)
        {
            PopupMessage = GetPopupMessage(notification);
            PopupType = GetPopupType(notification);
            ShowPopup = string.IsNullOrEmpty(PopupMessage) ? false : true;
        }

        /// <summary>
        /// Maps each of the eight result notifications to its French text. Any other notification
        /// yields an empty string, which SetPopupMessage treats as "show nothing".
        /// </summary>
        private string GetPopupMessage(string notification)
        {
            if (notification == MvvmMessengerHelper.REMOVE_FAVORIGROUP_OK)
            {
                return "Le groupe de favoris a été supprimé.";
            }
            if (notification == MvvmMessengerHelper.REMOVE_FAVORIGROUP_KO)
            {
                return "Echec lors du suppression du groupe de favoris.";
            }
            if (notification == MvvmMessengerHelper.MOVE_FAVORICONTAINER_OK)
            {
                return "Favori déplacé avec succés.";
            }
            if (notification == MvvmMessengerHelper.MOVE_FAVORICONTAINER_KO)
            {
                return "Echec lors du déplacement du favori.";
            }
            if (notification == MvvmMessengerHelper.ADD_FAVORICONTAINER_OK)
            {
                return "Favori enregistré avec succés.";
            }
            if (notification == MvvmMessengerHelper.ADD_FAVORICONTAINER_KO)
            {
                return "Echec lors de l'enregistrement du favori.";
            }
            if (notification == MvvmMessengerHelper.REMOVE_FAVORICONTAINER_OK)
            {
                return "Le favori a été supprimé.";
            }
            if (notification == MvvmMessengerHelper.REMOVE_FAVORICONTAINER_KO)
            {
                return "Echec lors de la suppression du favori.";
            }
            return string.Empty;
        }

        /// <summary>
        /// Unknown notifications default to SuccessThumbUp, but they never reach the screen because
        /// their message is empty.
        /// </summary>
        private PopupInfoType GetPopupType(string notification)
        {
            if (notification == MvvmMessengerHelper.ADD_FAVORICONTAINER_OK ||
                notification == MvvmMessengerHelper.REMOVE_FAVORICONTAINER_OK ||
                notification == MvvmMessengerHelper.MOVE_FAVORICONTAINER_OK ||
                notification == MvvmMessengerHelper.REMOVE_FAVORIGROUP_OK)
            {
                return PopupInfoType.SuccessThumbUp;
            }
            if (notification == MvvmMessengerHelper.ADD_FAVORICONTAINER_KO ||
                notification == MvvmMessengerHelper.REMOVE_FAVORICONTAINER_KO ||
                notification == MvvmMessengerHelper.MOVE_FAVORICONTAINER_KO ||
                notification == MvvmMessengerHelper.REMOVE_FAVORIGROUP_KO)
            {
                return PopupInfoType.FailThumbDown;
            }
            return PopupInfoType.SuccessThumbUp;
        }



    }
}
