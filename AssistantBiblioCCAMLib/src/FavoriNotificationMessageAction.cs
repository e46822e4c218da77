/*
 * Callback-bearing notification message for favourites requests: the sender fills whichever
 * payload the request needs, such as choices for a new favourite, a container and its id, or a
 * group and its id, and the receiver replies through the TCallbackParameter callback. No
 * constructor sets any payload, so unused members stay null, zero or DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

using GalaSoft.MvvmLight.Messaging;

using AssistantBiblioCCAMLib.ViewModel;

namespace AssistantBiblioCCAMLib
{
    public class FavoriNotificationMessageAction<TCallbackParameter> : NotificationMessageAction<TCallbackParameter>
    {
        #region Constructeur
        public FavoriNotificationMessageAction(string notification, Action<TCallbackParameter> callback) : base(notification, callback)
        {

        }

        public FavoriNotificationMessageAction(object sender, string notification, Action<TCallbackParameter> callback) : base(sender, notification, callback)
        {

        }

        public FavoriNotificationMessageAction(object sender, object target, string notification, Action<TCallbackParameter> callback) : base(sender, target, notification, callback)
        {

        }
        #endregion

        #region Proprietes
        public List<ChoixPraticienViewModel> PourFavoris { get; set; } // pour la cr.ation d'un nouveau Favoris

        public FavorisContainerViewModel Favori { get; set; } // le favoris duquel il faut retirer le choix py classe

        public int FavoriId { get; set; } // l'ID de ce Favoris

        public FavorisGroupViewModel Group { get; set; } // le FavorisGroup d.truire

        public int GroupId { get; set; } // l'Id du FavorisGroup

        /// <summary>
        /// Keeps DateTime.MinValue when the sender supplies no care date.
        /// </summary>
        public DateTime DateSoin { get; set; } = DateTime.MinValue;
        #endregion
    }
}
