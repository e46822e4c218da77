using System;

using GalaSoft.MvvmLight.Messaging;

namespace AssistantBiblioCCAMLib
{
    /// <summary>
    /// Classe helper pour la gestion des cha.nes de [GlobalNotificationMessage] et [DataNotificationMessage]
    /// </summary>
    public static class MvvmMessengerHelper
    {
        #region Enum
        /// <summary>
        /// Notices about the window itself: open, close, sizing and light mode. Only a member's
        /// name reaches the messenger, because the properties below turn it into text with
        /// ToString. Renaming a member therefore changes the notification that receivers match on,
        /// while reordering members changes nothing.
        /// </summary>
        public enum GlobalNotificationMessage
        {
            OPEN,
            CLOSE,
            MINIMIZE,
            MAXIMIZE,
            PSEUDOMINIMIZE,
            PSEUDOMAXIMIZE,
            LIGHTMODE,
            LIGHTMODE_DESACTIVATION,
            ASSISTANTLIGHTCLOSING
        }

        /// <summary>
        /// Notices that data changed or must be reloaded. Keep member names distinct from those of
        /// the other two enums, since a receiver sees only the text, not which enum it came from.
        /// </summary>
        public enum DataNotificationMessage
        {
            CABCHANGED,
            REFRESH,
            REFRESH_FAVORIS,
            DATACHANGED,
            ENDOFVALIDATION,
            REFRESH_PATIENT
        }

        /// <summary>
        /// Notices exchanged between view models. The members ending in _OK and _KO are the replies
        /// to the request with the same stem, so a sender of such a request should expect one of
        /// the two back.
        /// </summary>
        public enum VMNotificationMessage
        {
            BIBLIOADDACTE, // ajout d'acte depuis la Biblio fenetre
            ADDACTE, // ajout d'acte cot. "manuel" par existant
            CHOIXPRATICIEN_SUPPRESSION, // choix r.entr. au panier
            CONTROLVALIDATION, // validation des zones dent. d.un soin et gestion des actes d.pendants
            REFRESHASSOCIATION, // notification de modification des asso pour ceux du mod.le courant
            RESETASSOCIATION, // notification de r.tablissement des asso pour ceux du mod.le courant
            RESET, // notification de r.init. de l'argument d'ouverture pour les vm parent, pas pour les places
            REFRESHFORCODE, // recharcher les actes depuis un nouveau pour code
            ADD_FAVORICONTAINER, // demande de creation d'un favorisGroup
            ADD_FAVORICONTAINER_OK, // r.ponse OK pour la demade de cr.ation de favorisGroup
            ADD_FAVORICONTAINER_KO, // r.ponse KO pour la demade de cr.ation de favorisGroup
            MOVE_FAVORICONTAINER_OK,
            MOVE_FAVORICONTAINER_KO,
            REMOVE_FAVORIGROUP, // demande de suppression d'un FavorisGroup
            ASKFOR_REMOVE_FAVORIGROUP, // demande de confirmation de supression de FavorisGroup
            ASKFOR_REMOVE_FAVORIGROUP_AND_EXTRACT_FAVORICONTAINERS, // demande de confitmation de supression de FavorisGroup et extraction de ses cont.
            REMOVE_FAVORICONTAINER, // demande de suppresioon d'un FavorisContainer
            MOVE_FAVORICONTAINER, // demande de deplacement d'un FavorisContainer
            EXTRACT_FAVORICONTAINER, // demande d'extraction d'un FavorisContainer 
            ASKFOR_REMOVE_FAVORICONTAINER, // demande de confirmation de suppression de Favoricontainer
            REMOVE_FAVORICONTAINER_OK, // r.ponse OK pour la demade de suppression du Favoricontainer
            REMOVE_FAVORICONTAINER_KO, // r.ponse KO pour la demade de suppression du Favoricontainer
            REMOVE_FAVORIGROUP_OK, // r.ponse OK pour la demade de suppression de FavorisGroup
            REMOVE_FAVORIGROUP_KO, // r.ponse KO pour la demade de suppression de FavorisGroup
            LOADFAVORI,
            REMINDME_FAVORISGROUPS,
            AFFICHEDENTSELECTION, // demande d'affichage des dents s.lectionn.es pour le soin courant
            FORCECRITERE,
            KEYPRESSED, // le clavier a .t. press. dans l'application et retourne la touche press.e
            OPENSMARTCCAMDENT, // ouverture du smartccamdent depuis ModeleVM (bouton li. au spin sma)
            OPEN_BRIDGETOOL, // ouverture du bridge tool depuis ModleVM
            BRIDGETOOL_CLOSED, // fermeture du bridge tool depuis BTVM
            DISPLAY_SCHEMADESTSELECTION, // affiche le shemaviewer de selection de dented
            CHANGE_SCHEMADESTSELECTION, // demande de changement de sch.ma de selection de dents (faire hab./non hab.)
            UPDATE_PANIERSOIN, // le panier de soin a .t. mis . jour
            END_ADD_ACTE_BY_KEYBOARD, // la fenetre choix praticien a .t. ferm. via un acte par clavier
            VALIDATION, // demande de validation pour ajout au panier de soin
            GET_BASE_SECU_ACTE_CCAM, // Recuperation les tarifs Praticien
            ADD_ACTE_PANIERSOIN, // notif pour ajouter l'acte depuis rappel au panier de soin apr.s les v.rifications d'ajout
            DUPLICATE_ACTE_UNITAIRE, // notif pour duplication d'un acte unitaire class. CL ou CM
            SELECTION_EXTERNE_START, // demande de selection externe de critere
            SELECTION_EXTERNE_END, // fin de selection externe , retour des criteres
            SELECTION_DEVIS_PROPO, // message pour afficher un devis/proposition
            TOTAL_TARIF_BRIDGE_CHANGE, //notification pour indiquer une modification du tarif de TotalBridge dans le Bridgetool et retourner cette valeur
            SET_TARIF_OPPOSABLE, // demande modification tarif praticien correspondant au tarif opposable

        }
        #endregion

        #region Properties
        /// <summary>
        /// Each property returns its enum member's name, for example CLOSE gives "CLOSE". ToString
        /// builds a new string on every call, so compare notifications with == or string.Equals,
        /// never by reference.
        /// </summary>
        public static String CLOSE
        {
            get { return GlobalNotificationMessage.CLOSE.ToString(); }
        }
        public static String OPEN
        {
            get { return GlobalNotificationMessage.OPEN.ToString(); }
        }
        public static String MINIMIZE
        {
            get { return GlobalNotificationMessage.MINIMIZE.ToString(); }
        }
        public static String MAXIMIZE
        {
            get { return GlobalNotificationMessage.MAXIMIZE.ToString(); }
        }
        public static String PSEUDOMINIMIZE
        {
            get { return GlobalNotificationMessage.PSEUDOMINIMIZE.ToString(); }
        }
        public static String PSEUDOMAXIMIZE
        {
            get { return GlobalNotificationMessage.PSEUDOMAXIMIZE.ToString(); }
        }
        public static String LIGHTMODE
        {
            get { return GlobalNotificationMessage.LIGHTMODE.ToString(); }
        }
        public static String LIGHTMODE_DESACTIVATION
        {
            get { return GlobalNotificationMessage.LIGHTMODE_DESACTIVATION.ToString(); }
        }

        /// <summary>
        /// Data notices, read by screens that reload acts, favourites or patient details.
        /// </summary>
        public static String CABCHANGED
        {
            get { return DataNotificationMessage.CABCHANGED.ToString(); }
        }
        /// <summary>
        /// The property name differs from the text it returns: REFRESHDATA gives "REFRESH". A
        /// receiver matching on the literal "REFRESHDATA" will never fire.
        /// </summary>
        public static String REFRESHDATA
        {
            get { return DataNotificationMessage.REFRESH.ToString(); }
        }

        public static String REFRESH_FAVORIS
        {
            get { return DataNotificationMessage.REFRESH_FAVORIS.ToString(); }
        }

        public static String DATACHANGED
        {
            get { return DataNotificationMessage.DATACHANGED.ToString(); }
        }

        public static String ENDOFVALIDATION
        {
            get { return DataNotificationMessage.ENDOFVALIDATION.ToString(); }
        }

        public static String REFRESH_PATIENT
        {
            get { return DataNotificationMessage.REFRESH_PATIENT.ToString(); }
        }


        /// <summary>
        /// From here the properties wrap VMNotificationMessage members. A member added to that enum
        /// gets no property automatically, so callers would have to use the enum's ToString
        /// directly.
        /// </summary>
        public static String SELECTION_EXTERNE_START
        {
            get { return VMNotificationMessage.SELECTION_EXTERNE_START.ToString(); }
        }

        public static String SELECTION_EXTERNE_END
        {
            get { return VMNotificationMessage.SELECTION_EXTERNE_END.ToString(); }
        }

        public static String DISPLAY_SCHEMADESTSELECTION
        {
            get { return VMNotificationMessage.DISPLAY_SCHEMADESTSELECTION.ToString(); }
        }
        public static String CHANGE_SCHEMADESTSELECTION
        {
            get { return VMNotificationMessage.CHANGE_SCHEMADESTSELECTION.ToString(); }
        }

        public static String OPENSMARTCCAMDENT
        {
            get { return VMNotificationMessage.OPENSMARTCCAMDENT.ToString(); }
        }

        public static String OPEN_BRIDGETOOL
        {
            get { return VMNotificationMessage.OPEN_BRIDGETOOL.ToString(); }
        }

        public static String KEYPRESSED
        {
            get { return VMNotificationMessage.KEYPRESSED.ToString(); }
        }

        public static String BIBLIOADDACTE
        {
            get { return VMNotificationMessage.BIBLIOADDACTE.ToString(); }
        }

        public static String ADDACTE
        {
            get { return VMNotificationMessage.ADDACTE.ToString(); }
        }

        public static String CHOIXPRATICIEN_SUPPRESSION
        {
            get { return VMNotificationMessage.CHOIXPRATICIEN_SUPPRESSION.ToString(); }
        }

        public static String CONTROLVALIDATION
        {
            get { return VMNotificationMessage.CONTROLVALIDATION.ToString(); }
        }

        public static String REFRESHASSOCIATION
        {
            get { return VMNotificationMessage.REFRESHASSOCIATION.ToString(); }
        }

        public static String RESETASSOCIATION
        {
            get { return VMNotificationMessage.RESETASSOCIATION.ToString(); }
        }

        public static String RESET
        {
            get { return VMNotificationMessage.RESET.ToString(); }
        }

        public static String REFRESHFORCODE
        {
            get { return VMNotificationMessage.REFRESHFORCODE.ToString(); }
        }

        public static String ADD_FAVORICONTAINER
        {
            get { return VMNotificationMessage.ADD_FAVORICONTAINER.ToString(); }
        }

        public static String ADD_FAVORICONTAINER_OK
        {
            get { return VMNotificationMessage.ADD_FAVORICONTAINER_OK.ToString(); }
        }

        public static String ADD_FAVORICONTAINER_KO
        {
            get { return VMNotificationMessage.ADD_FAVORICONTAINER_KO.ToString(); }
        }

        public static String MOVE_FAVORICONTAINER_OK
        {
            get { return VMNotificationMessage.MOVE_FAVORICONTAINER_OK.ToString(); }
        }

        public static String MOVE_FAVORICONTAINER_KO
        {
            get { return VMNotificationMessage.MOVE_FAVORICONTAINER_KO.ToString(); }
        }

        public static String REMOVE_FAVORICONTAINER
        {
            get { return VMNotificationMessage.REMOVE_FAVORICONTAINER.ToString(); }
        }

        public static String MOVE_FAVORICONTAINER
        {
            get { return VMNotificationMessage.MOVE_FAVORICONTAINER.ToString(); }
        }

        public static String EXTRACT_FAVORICONTAINER
        {
            get { return VMNotificationMessage.EXTRACT_FAVORICONTAINER.ToString(); }
        }

        public static String ASKFOR_REMOVE_FAVORICONTAINER
        {
            get { return VMNotificationMessage.ASKFOR_REMOVE_FAVORICONTAINER.ToString(); }
        }

        public static String REMOVE_FAVORICONTAINER_OK
        {
            get { return VMNotificationMessage.REMOVE_FAVORICONTAINER_OK.ToString(); }
        }

        public static String REMOVE_FAVORICONTAINER_KO
        {
            get { return VMNotificationMessage.REMOVE_FAVORICONTAINER_KO.ToString(); }
        }

        public static String REMOVE_FAVORIGROUP
        {
            get { return VMNotificationMessage.REMOVE_FAVORIGROUP.ToString(); }
        }

        public static String ASKFOR_REMOVE_FAVORIGROUP
        {
            get { return VMNotificationMessage.ASKFOR_REMOVE_FAVORIGROUP.ToString(); }
        }

        public static String ASKFOR_REMOVE_FAVORIGROUP_AND_EXTRACT_FAVORICONTAINERS
        {
            get { return VMNotificationMessage.ASKFOR_REMOVE_FAVORIGROUP_AND_EXTRACT_FAVORICONTAINERS.ToString(); }
        }

        public static String REMOVE_FAVORIGROUP_OK
        {
            get { return VMNotificationMessage.REMOVE_FAVORIGROUP_OK.ToString(); }
        }

        public static String REMOVE_FAVORIGROUP_KO
        {
            get { return VMNotificationMessage.REMOVE_FAVORIGROUP_KO.ToString(); }
        }
        public static String REMINDME_FAVORISGROUPS
        {
            get { return VMNotificationMessage.REMINDME_FAVORISGROUPS.ToString(); }
        }
        public static String LOADFAVORI
        {
            get { return VMNotificationMessage.LOADFAVORI.ToString(); }
        }

        public static String AFFICHEDENTSELECTION
        {
            get { return VMNotificationMessage.AFFICHEDENTSELECTION.ToString(); }
        }

        public static String UPDATE_PANIERSOIN
        {
            get { return VMNotificationMessage.UPDATE_PANIERSOIN.ToString(); }
        }

        public static String END_ADD_ACTE_BY_KEYBOARD
        {
            get { return VMNotificationMessage.END_ADD_ACTE_BY_KEYBOARD.ToString(); }
        }

        public static String VALIDATION
        {
            get { return VMNotificationMessage.VALIDATION.ToString(); }
        }

        /// <summary>
        /// Same behaviour as the longer properties above, written on a single line.
        /// </summary>
        public static String GET_BASE_SECU_ACTE_CCAM { get { return VMNotificationMessage.GET_BASE_SECU_ACTE_CCAM.ToString(); } }

        public static String ADD_ACTE_PANIERSOIN { get { return VMNotificationMessage.ADD_ACTE_PANIERSOIN.ToString(); } }

        public static String DUPLICATE_ACTE_UNITAIRE { get { return VMNotificationMessage.DUPLICATE_ACTE_UNITAIRE.ToString(); } }

        public static String SELECTION_DEVIS_PROPO { get { return VMNotificationMessage.SELECTION_DEVIS_PROPO.ToString(); } }

        public static String TOTAL_TARIF_BRIDGE_CHANGE { get { return VMNotificationMessage.TOTAL_TARIF_BRIDGE_CHANGE.ToString(); } }
        public static String SET_TARIF_OPPOSABLE { get { return VMNotificationMessage.SET_TARIF_OPPOSABLE.ToString(); } }
        #endregion
    }
}
