/*
 * Supplies the notification strings that windows and view models place in
 * NotificationMessage.Notification and compare against, grouped by window. Each string comes from
 * calling ToString on an enum member, so it equals that member's name. Renaming a member therefore
 * changes the string for every sender and receiver that goes through these getters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using PeltaTro.EntitiesV3;
using PeltaTro.Helpers;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Threading;

namespace LordaLin
{
    public static class MvvmMessengerHelper
    {
        #region Global window
        /// <summary>
        /// CarteVitaleWindow closes itself when it receives CLOSE_CARTEVITALEWINDOW, and it sends
        /// CARTEVITALEWINDOW_CLOSING, with itself as sender, while it is closing.
        /// </summary>
        public enum GenericMessage { 
            CLOSE_CARTEVITALEWINDOW, 
            CARTEVITALEWINDOW_CLOSING, 
            RESET_CARTEVITALEWINDOW,
            LOAD_IN_CYVELIX
        };
        /// <summary>
        /// Returns the text CLOSE_CARTEVITALEWINDOW; the window compares it with ==, which compares
        /// string content.
        /// </summary>
        public static String CLOSE_CARTEVITALEWINDOW
        {
            get { return GenericMessage.CLOSE_CARTEVITALEWINDOW.ToString(); }
        }
        public static String CARTEVITALEWINDOW_CLOSING
        {
            get { return GenericMessage.CARTEVITALEWINDOW_CLOSING.ToString(); }
        }

        public static String RESET_CARTEVITALEWINDOW
        {
            get { return GenericMessage.RESET_CARTEVITALEWINDOW.ToString(); }
        }

        public static String LOAD_IN_CYVELIX
        {
            get { return GenericMessage.LOAD_IN_CYVELIX.ToString(); }
        }
        #endregion

        #region Window manage data
        
        /// <summary>
        /// Message names for loading, selecting, saving and sending ADRi data and for the API
        /// state; each getter below returns its member's name unchanged.
        /// </summary>
        public enum CarteVitaleADRiMessage { GET_ADRIDATAS, DATASELECTION, DATASELECTIONCHANGED, SAVE_SELECTEDDATA, SAVE_SELECTEDDATA_ABORTED, SEND_DATA, REFRESH_ADRI, API_STATE, TEST_APISTATE };
        public static String GET_ADRIDATAS
        {
            get { return CarteVitaleADRiMessage.GET_ADRIDATAS.ToString(); }
        }
        public static String DATASELECTION
        {
            get { return CarteVitaleADRiMessage.DATASELECTION.ToString(); }
        }
        public static String DATASELECTIONCHANGED
        {
            get { return CarteVitaleADRiMessage.DATASELECTIONCHANGED.ToString(); }
        }
        public static String SAVE_SELECTEDDATA
        {
            get { return CarteVitaleADRiMessage.SAVE_SELECTEDDATA.ToString(); }
        }
        public static String SAVE_SELECTEDDATA_ABORTED
        {
            get { return CarteVitaleADRiMessage.SAVE_SELECTEDDATA_ABORTED.ToString(); }
        }
        public static String SEND_DATA
        {
            get { return CarteVitaleADRiMessage.SEND_DATA.ToString(); }
        }
        public static String REFRESH_ADRI
        {
            get { return CarteVitaleADRiMessage.REFRESH_ADRI.ToString(); }
        }

        public static String API_STATE
        {
            get { return CarteVitaleADRiMessage.API_STATE.ToString(); }
        }

        public static String TEST_APISTATE
        {
            get { return CarteVitaleADRiMessage.TEST_APISTATE.ToString(); }
        }

        #endregion

        #region Window message
        /// <summary>
        /// The MSG_ getters drop their prefix in the value: MSG_CHOOSE_HOMONYM returns
        /// CHOOSE_HOMONYM, not MSG_CHOOSE_HOMONYM. NONE is the first member, so it is the enum's
        /// default value, 0.
        /// </summary>
        public enum CarteVitaleMessageWindow { NONE, CHOOSE_HOMONYM, CHOOSE_PAYEUR, DMP_MANAGE }
        public static String MSG_DMP_MANAGE
        {
            get { return CarteVitaleMessageWindow.DMP_MANAGE.ToString(); }
        }
        public static String MSG_CHOOSE_HOMONYM
        {
            get { return CarteVitaleMessageWindow.CHOOSE_HOMONYM.ToString(); }
        }
        public static String MSG_CHOOSE_PAYEUR
        {
            get { return CarteVitaleMessageWindow.CHOOSE_PAYEUR.ToString(); }
        }
        public static String MSG_NONE
        {
            get { return CarteVitaleMessageWindow.NONE.ToString(); }
        }
        #endregion

        #region Saisie PEC message
        /// <summary>
        /// The only message name here, returned as UPDATE_MONTANT_TOTAL.
        /// </summary>
        public enum SaisiePECMessage { UPDATE_MONTANT_TOTAL };
        public static String UPDATE_MONTANT_TOTAL
        {
            get { return SaisiePECMessage.UPDATE_MONTANT_TOTAL.ToString(); }
        }
        #endregion
    }
}
