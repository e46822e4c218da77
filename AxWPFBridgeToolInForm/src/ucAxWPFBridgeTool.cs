using BridgeToolLib.ViewModel;
using Logger;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Lifetime;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using BridgeToolLib.Controls;
using Microsoft.Win32;

namespace AxWPFBridgeToolInForm
{
    [ComVisible(true)]
    [Guid("4677c482-0b06-404a-81c4-d38ca9868b11")]
    [ProgId("AxWPFBridgeToolInForm.ucAxWPFBridgeTool")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IAxWpfEvents))]
    public partial class ucAxWPFBridgeTool : System.Windows.Forms.UserControl, IAxWpf
    {
        /// <summary>
        /// bDevis is a short rather than a bool so that COM clients receive 1 or 0.
        /// </summary>
        public delegate void BridgeSelectionEventHandler(IBridgePatient[] bridges, short bDevis);
        public event BridgeSelectionEventHandler OnBridgeValidation; /*! Permet d'informer Cyvelix du résultat de la validation*/
        public event CanCloseBridgeToolEventHandler OnCanCloseBridgeTool; /*! Permet d'informer Cyvelix que le controle WPF peut être supprimé*/

        private bool isAlive;
        /*! Contrôle utilisateur WPF*/
        private BridgeToolLib.Controls.ucBridgeTool _uc;

        /*! Accès à ucBridgeTool après initialisation*/
        public ucBridgeTool ucBridge
        {
            get
            {
                // The control is created on first access, and its view-model events are wired only
                // then, so each handler is subscribed exactly once. The constructor triggers this
                // first access through elementHost1.Child.
                if (_uc == null)
                {
                    //Création du contrôle utilisateur
                    _uc = new ucBridgeTool();
                    _uc.Background = System.Windows.Media.Brushes.White;

                    (_uc.DataContext as BridgeToolViewModel).OnBridgeValidation += new BridgeValidationEventHandler(UcAxWPFBridgeTool_OnBridgeValidation);
                    (_uc.DataContext as BridgeToolViewModel).CanCloseBridgeTool += new CanCloseBridgeToolEventHandler(UcAxWPFBridgeTool_SendCloseAction);
                    isAlive = true;
                    Log.Logger.Debug("ucAxWPFBridgeTool - Création OK de ucBridgeTool");
                }
                return _uc;
            }
        }


        private void UcAxWPFBridgeTool_OnBridgeValidation(object sender, List<BridgeValidationContent> bridges, bool bDevis = false)
        {
            List<BridgePatient> listeBridge = new List<BridgePatient>();
            BridgePatient currentBridge;
            foreach (BridgeValidationContent item in bridges)
            {
                //Récupération des actes correspondants au bridge
                List<ActeBridgeVM> listActes = item.Actes;
                //Si on a des actes pour le bridge alors on créé récup les dents et les actes
                if (listActes.Count > 0)
                {
                    //Création d'un objet bridge
                    currentBridge = new BridgePatient();
                    //Instanciation des actes
                    currentBridge.actes = new ActeBridgePatient[listActes.Count];
                    for (int i = 0; i < listActes.Count; i++)
                    {
                        currentBridge.actes[i] = new ActeBridgePatient
                        {
                            CodeActe = listActes[i].RefActe,
                            Dents = listActes[i].NumerosDents,
                            PrisEnCharge = listActes[i].Depassement == BridgeToolLib.Model.DepassementBridge.Element_pris_en_charge || listActes[i].Depassement == BridgeToolLib.Model.DepassementBridge.Depassement_autorise ? (short)1 : (short)0,
                            CodeMateriaux = listActes[i].CodeMateriaux
                        };
                    }

                    if (currentBridge.actes.Length == 0)
                        continue;

                    //Stockage du bridge dans la liste retournée à Cyvelix
                    listeBridge.Add(currentBridge);
                }
            }
            if (listeBridge.Count > 0)
            {
                //On appelle la méthode de validation si besoin après conversion
                IBridgePatient[] ibridges = listeBridge.ToArray();
                SendSelection(ibridges, bDevis);
            }
        }


        [System.Runtime.InteropServices.ComRegisterFunction]
        public static void RegisterClass(string key)
        {
            // Strip off HKEY_CLASSES_ROOT\ from the passed key as I don't need it
            StringBuilder sb = new StringBuilder(key);
            // This turns the registration path into one relative to ClassesRoot. For example,
            // "HKEY_CLASSES_ROOT\CLSID\{4677c482-...}" becomes "CLSID\{4677c482-...}".
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");

            // Open the CLSID\{guid} key for write access
            RegistryKey k = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);

            //And create the 'Control' key - this allows it to show up in
            // the ActiveX control container 
            RegistryKey ctrl = k.CreateSubKey("Control");
            ctrl.Close();

            // Next create the CodeBase entry - needed if not string named and GACced.
            RegistryKey inprocServer32 = k.OpenSubKey("InprocServer32", true);
            // CodeBase tells COM where to load the assembly file from.
            inprocServer32.SetValue(@"CodeBase", Assembly.GetExecutingAssembly().CodeBase);
            inprocServer32.Close();

            // Finally close the main key
            k.Close();
        }

        [System.Runtime.InteropServices.ComUnregisterFunction]
        public static void UnregisterClass(string key)
        {
            // Strip off HKEY_CLASSES_ROOT\ from the passed key as I don't need it
            StringBuilder sb = new StringBuilder(key);
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");

            // Open HKCR\CLSID\{guid} for write access
            RegistryKey k = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
            // Unregistering returns quietly when the class key is already gone.
            if (k == null)
                return;

            //Delete the 'Control' key, but don't throw an exception if it does not exist
            k.DeleteSubKey("Control", false);

            // Next open up InprocServer32
            RegistryKey inprocServer32 = k.OpenSubKey("InprocServer32", true);
            //And delete the CodeBase value, again not throwing if missing 
            inprocServer32.DeleteValue("CodeBase", false);
            inprocServer32.Close();

            // Finally close the main key 
            k.Close();
        }

        public ucAxWPFBridgeTool()
        {
            InitializeComponent();
            elementHost1.Dock = DockStyle.Fill;
            elementHost1.Child = ucBridge;
        }
        public short InitBridgeToolData(string Dents, string Absentes, UInt16 numCabinet, short CMU, bool bDevisMode, bool bSurImplant)
        {
            Log.Logger.Debug("************************************************************************");
            Log.Logger.Debug("ucAxWPFBridgeTool - InitBridgeToolData - START");
            Log.Logger.Debug("************************************************************************");
            Func<Task> action = async () =>
            {
                // Any CMU value other than 1 is sent as 0; a value of 1 is sent as 10. The current
                // local time is passed as the reference date for the load.
                int intReturn = await (this.ucBridge.DataContext as BridgeToolViewModel).InitBridgeToolAsync(Dents, Absentes, numCabinet, (short)(CMU == 1 ? AssistantContext.PatientStatus.CSS : AssistantContext.PatientStatus.Standard) , bDevisMode, bSurImplant, DateTime.Now);
                // Only a result of -1 marks the screen as not alive, which turns CloseBridgeTool
                // into a no-op. A result of 0 still counts as alive.
                isAlive = !(intReturn == -1);
                Log.Logger.Debug(String.Format("ucAxWPFBridgeTool - Nombre de dents initialisées : {0}", intReturn));
            };
            // The load starts on the calling thread and is not awaited, so this method can return
            // before any teeth are loaded. Its outcome is seen only in isAlive and in the log.
            action();
            Log.Logger.Debug("************************************************************************");
            Log.Logger.Debug("ucAxWPFBridgeTool - InitBridgeToolData - STOP");
            Log.Logger.Debug("************************************************************************");
            // The value is always 1 and does not reflect the result of the load.
            return 1;
        }

        #region "Fonctions exposées"

        public void Test()
        {
            System.Windows.Forms.MessageBox.Show("TEST");
        }

        /// <summary>
        /// Permet de fermer le contrôle ucBridgeTool
        /// </summary>
        public void CloseBridgeTool()
        {
            // The flag makes repeated close calls no-ops. It is set on creation and cleared after
            // a close or after a load that returns -1.
            if (isAlive)
            {
                Log.Logger.Debug("ucAxWPFBridgeTool - Suppression de ucBridgeTool");
                (ucBridge.DataContext as BridgeToolViewModel).SendCloseMessage();
                Log.Logger.Debug("ucAxWPFBridgeTool - CloseBridgeTool - Mémoire utilisée avant collection : " + GC.GetTotalMemory(false));
                GC.Collect();
                // GetTotalMemory(true) runs its own collection before measuring, so this figure
                // follows a second collection.
                Log.Logger.Debug("ucAxWPFBridgeTool - CloseBridgeTool - Mémoire utilisée après collection : " + GC.GetTotalMemory(true));
                isAlive = false;
            }
        }

        /// <summary>
        /// Permet de notifier le résultat de l'envoi dt du bridge en cours
        /// <param name="bSuccess">Succès de l'envoi</param>
        /// </summary>
        public void NotifyEndOfValidationProcess(bool bSuccess)
        {
            Log.Logger.Debug("ucAxWPFBridgeTool - NotifyEndOfValidationProcess");
            (ucBridge.DataContext as BridgeToolViewModel).NotifyEndOfValidationProcessAsync(bSuccess);
        }

        #endregion

        #region "Evènements"

        /// <summary>
        /// Envoi d'un message de validation à Cyvelix
        /// <param name="bridges">Collection de bridges</param>
        /// </summary>
        private void SendSelection(IBridgePatient[] bridges, bool bDevis)
        {
            Log.Logger.Debug("ucAxWPFBridgeTool - SendSelection - Envoi du message de validation à Cyvelix");
            // The bool becomes a short (1 or 0) for the COM event. Nothing is sent if the host has
            // no subscriber.
            OnBridgeValidation?.Invoke(bridges, bDevis == true ? (short)1 : (short)0);

        }

        /// <summary>
        /// Envoi d'un message de fermeture du contrôle ucBridgeTool à Cyvelix
        /// </summary>
        private void UcAxWPFBridgeTool_SendCloseAction()
        {
            Log.Logger.Debug("ucAxWPFBridgeTool - UcAxWPFBridgeTool_SendCloseAction - Envoi du message de fermeture à Cyvelix");
            OnCanCloseBridgeTool?.Invoke();
        }
        #endregion
    }
}
