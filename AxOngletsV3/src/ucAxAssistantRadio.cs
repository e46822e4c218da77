/*
 * Wraps a WPF radio-acts assistant in a Windows Forms user control that is exposed to COM and
 * registered as a control. The constructor creates the WPF control, gives it a view model,
 * subscribes to that view model's AddActes event and hosts the control in an ElementHost. Callers
 * push the tooth selection and patient id through SetSelectionDents. When the view model raises
 * AddActes, the acts are converted to COM act objects and raised again as OnAddActesClick.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Controls;
using System.Windows.Forms;

namespace AxOngletsV3
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("AxOngletsV3.ucAxAssistantRadio")]
    [Guid("D0D49EC7-EC84-482A-8687-C445ECDD116E")]
    [ComSourceInterfaces(typeof(IAxAssistantRadioEvents))]
    public class ucAxAssistantRadio : System.Windows.Forms.UserControl, IAxAssistantRadio
    {
        /// <summary>
        /// Starts at -1, so the first SetSelectionDents call with any other id clears the patient
        /// act list.
        /// </summary>
        private int currentClientId = -1;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Integration.ElementHost elementHost;
        private AssistCcamLib.ucAssistantRadio ucAssistantRadio;


        public ucAxAssistantRadio()
        {
            // Must run first because it creates elementHost, which receives the WPF control at the
            // end of the constructor.
            InitializeComponent();

            ucAssistantRadio = new AssistCcamLib.ucAssistantRadio();

            AssistCcamLib.ViewModels.AssistantRadioViewModel viewModel = new AssistCcamLib.ViewModels.AssistantRadioViewModel(true);
            ucAssistantRadio.DataContext = viewModel;
            // The view model's act list reaches COM callers only through this handler.
            viewModel.AddActes += new AssistCcamLib.ViewModels.AssistantRadioViewModel.EventHandler(ucAssistantRadio_AddActesClick);

            elementHost.Child = ucAssistantRadio;
        }

        #region Methodes Publiques

        public void SetSelectionDents(string listeDents, int clientId)
        {            
            AssistCcamLib.ViewModels.AssistantRadioViewModel viewModel = ucAssistantRadio.DataContext as AssistCcamLib.ViewModels.AssistantRadioViewModel;
            // A change of patient empties the act list so acts from the previous client are not
            // carried over. Repeated calls for the same client keep the list and only replace the
            // teeth.
            if (currentClientId != clientId)
            {
                currentClientId = clientId;
                viewModel.ListeActePatient.Clear();
            }
            viewModel.Dents = listeDents;
        }

        #endregion Methodes Publiques

        #region Registration

        [ComRegisterFunction()]
        public static void RegisterClass(string key)
        {
            StringBuilder sb = new StringBuilder(key);
            // The key arrives with the hive prefix, and ClassesRoot.OpenSubKey needs the path
            // relative to that hive.
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");

            Microsoft.Win32.RegistryKey classKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);

            // The empty Control subkey marks the class as a control for COM hosts.
            classKey.CreateSubKey("Control").Close();

            Microsoft.Win32.RegistryKey inprocKey = classKey.OpenSubKey("InprocServer32", true);
            // Records the assembly path so COM can load it from outside the global cache.
            inprocKey.SetValue("CodeBase", System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            inprocKey.Close();
            classKey.Close();
        }

        [ComUnregisterFunction()]
        public static void UnregisterClass(string key)
        {
            StringBuilder sb = new StringBuilder(key);
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");

            Microsoft.Win32.RegistryKey classKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);

            // Unregistering a class whose key is already gone does nothing.
            if (classKey == null)
            {
                return;
            }

            // The false argument avoids an exception when the subkey is missing.
            classKey.DeleteSubKey("Control", false);

            Microsoft.Win32.RegistryKey inprocKey = classKey.OpenSubKey("InprocServer32", true);
            inprocKey.DeleteValue("CodeBase", false);
            inprocKey.Close();
            classKey.Close();
        }

        #endregion Registration


        #region Event

        public delegate void AxWpfEventHandler(JCompoV3COM.IActeRadioPatient[] arrayActePatient);
        public event AxWpfEventHandler OnAddActesClick;

        void ucAssistantRadio_AddActesClick(System.Collections.ObjectModel.ObservableCollection<AssistCcamLib.Models.ActeRadio> listeActePatient)
        {
            // Built even when the input is null, so subscribers then receive an empty array.
            List<JCompoV3COM.ActeRadioPatient> listeActeRadioPatient = new List<JCompoV3COM.ActeRadioPatient>();
            if (listeActePatient != null)
            {
                listeActePatient.ToList().ForEach(x =>
                {
                    // Empty Dents becomes "00". For bitewing acts, NombreRadio is the sector count
                    // minus 2 for HBQK443 and minus 1 for other codes: 4 sectors give 2 and 3
                    // respectively. Non-bitewing acts keep the sector count.
                    listeActeRadioPatient.Add(new JCompoV3COM.ActeRadioPatient() 
                    { 
                        CodeActe = x.CodeActeCCAM, 
                        Dents = x.Dents == "" ? "00" : x.Dents,
                        IsBitewing = x.IsBitewing,
                        NombreSecteur = x.NombreSecteurs,
                        NombreRadio = x.IsBitewing ? x.CodeActeCCAM == "HBQK443" ? x.NombreSecteurs - 2 : x.NombreSecteurs - 1 : x.NombreSecteurs
                    });
                });
            }

            // The event is raised only when a COM or .NET subscriber is attached.
            if (OnAddActesClick != null)
            {
                OnAddActesClick(listeActeRadioPatient.ToArray());
            }           
        }

        #endregion Event


        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The hosted element is in Controls and is disposed by the base class, so only the
            // designer container is disposed here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // elementHost
            // 
            this.elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost.Location = new System.Drawing.Point(0, 0);
            this.elementHost.Name = "elementHost";
            this.elementHost.Size = new System.Drawing.Size(150, 150);
            this.elementHost.TabIndex = 0;
            this.elementHost.Text = "elementHost";
            this.elementHost.Child = null;
            // 
            // ucAxAssistantRadio
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.Name = "ucAxAssistantRadio";
            this.ResumeLayout(false);
        }

        #endregion Code généré par le Concepteur de composants

    }
}
