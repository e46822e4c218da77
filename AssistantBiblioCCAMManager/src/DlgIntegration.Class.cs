/*
 * Bridges a COM host to two WPF assistant windows. Each window is created on first start and
 * reused until its Close method clears the field. Attach captures the window's DataContext view
 * model and subscribes the host events once per view model. Host calls aimed at the standard
 * assistant go through _mainVM with null-conditional calls, so they do nothing until
 * StartCyvelixAssistant or InitCyvelixAssistant has run. End of validation, top-most state and
 * size are broadcast on the MvvmLight default messenger instead, and teeth arrive as text that
 * ToDents turns into lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using AssistantBiblioCCAMLib;
using AssistantBiblioCCAMLib.ViewModel;
using AssistantBiblioCCAMLight;
using AssistantBiblioCCAMLight.ViewModel;
using CalbeVo.Diagnostic;
using Cyvelix.WebApi.Client.Services;
using Cyvelix.WebApi.Client.Services.Devis;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using SchemaDentaireVectoriel;

namespace AssistantBiblioCCAMManager
{
    /// <summary>
    /// Signatures of the events exposed to COM through IAxBiblioCCAMEvents; flags travel as short
    /// 0/1 and the schema as its short id.
    /// </summary>
    public delegate void TestEventHandler();
    public delegate void ActesValidationEventHandler(DataActePatient.IActeAssistant[] acte, IntPtr handleWindowNasa);
    /// <summary>
    /// Nouveau is 1 when the act has no code of its own yet, 0 otherwise (OpenActeParam).
    /// </summary>
    public delegate void OpenActeParamActionEventHandler(string CodeCyvelix, string CodeCCAM, string LibelleCCAM, string NomFamille, short Nouveau);
    public delegate void AssistantLightDesactivationEventHandler();
    public delegate void BridgeValidationEventHandler(DataActePatient.IBridgePatient[] bridges, short bDevis, IntPtr handleWindowNasa);
    public delegate void HidingAssistantEventHandler();
    public delegate void SchemaDestinationSelectionChangedEventHandler(short SchemaDestID);
    /// <summary>
    /// The host's answer goes back to the view model; with no handler attached the view model
    /// receives 0.
    /// </summary>
    public delegate int GetBaseSecuActeCCAMEventHandler(string codeCCAM, int dateSoin);
    public delegate int GetMontantActeCyvelixEventHandler(string codeCyvelix, int dateSoin, string dents);
    public delegate void DentSelectionChangeEventHandler(int[] dents);
    public delegate void SchemaSelectionModeChangedEventHandler(short SelectionCumulative);
    public delegate void DevisPropositionChangedEventHandler(int NumeroDevis, int NumeroProposition);

    /// <summary>
    /// What the host creates: opens the CCAM assistant (AssistantWindowStandard) or the light
    /// assistant (AssistantWindowLight) over the host's window, hands them the patient, teeth,
    /// schema and cabinet it is given, and turns what they do into the IAxBiblioCCAMEvents events:
    /// acts validated, act settings to open, base and fee of an act asked of the host, teeth and
    /// schema changes.
    /// </summary>
    [ComVisible(true)]
    [Guid("3B0F6C1E-2D47-4C8B-9A51-6E2F0D7B4A19")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IAxBiblioCCAMEvents))]
    [ProgId("AssistantBiblioCCAMManager.DlgIntegration")]
    public class DlgIntegration : IAxBiblioCCAM
    {
        public event TestEventHandler TestEvent;
        public event ActesValidationEventHandler OnActesValidation;
        public event OpenActeParamActionEventHandler OnOpenActeParamAction;
        public event AssistantLightDesactivationEventHandler OnAssistantLightDesactivation;
        public event BridgeValidationEventHandler OnBridgeValidation;
        public event HidingAssistantEventHandler OnHidingAssistant;
        public event SchemaDestinationSelectionChangedEventHandler OnSchemaDestinationSelectionChanged;
        public event GetBaseSecuActeCCAMEventHandler OnGetBaseSecuActeCCAM;
        public event GetMontantActeCyvelixEventHandler OnGetMontantActeCyvelix;
        public event DentSelectionChangeEventHandler OnDentSelectionChange;
        public event SchemaSelectionModeChangedEventHandler OnSchemaSelectionModeChanged;
        public event DevisPropositionChangedEventHandler OnDevisPropositionChanged;

        /// <summary>
        /// Kept while the window is hidden and cleared only by CloseCyvelixAssistant, so the next
        /// start builds a new window.
        /// </summary>
        private AssistantWindowStandard _window;
        private AssistantWindowLight _windowLight;
        /// <summary>
        /// Outlives the window: CloseCyvelixAssistant leaves it set, and Attach replaces it only
        /// with a different view model.
        /// </summary>
        private ABCLibMainVM _mainVM;
        private ABCLightMainVM _lightVM;

        /// <summary>
        /// Registers this object as recipient of every NotificationMessage sent on the default
        /// messenger; only one notification text is acted on.
        /// </summary>
        public DlgIntegration()
        {
            // The light assistant's "disable" button is sent on the default messenger.
            Messenger.Default.Register<NotificationMessage>(this, x =>
            {
                // An exact text match; any other notification, including the REFRESHDATA and
                // MINIMIZE/MAXIMIZE texts this class sends itself, is ignored here.
                if (x.Notification == MvvmMessengerHelper.LIGHTMODE_DESACTIVATION)
                    OnAssistantLightDesactivation?.Invoke();
            });
        }

        #region Assistant

        /// <summary>
        /// The window is created and its view model joined only on the first call after a close;
        /// later calls reuse it and just re-own and re-show it.
        /// </summary>
        public void StartCyvelixAssistant(IntPtr ParentHandle)
        {
            if (_window == null)
            {
                _window = new AssistantWindowStandard();
                // Hiding is reported to the host but the window object is kept, so a later start
                // shows the same window and view model.
                _window.OnHidingWindow += (s, e) => OnHidingAssistant?.Invoke();
                // A DataContext that is not an ABCLibMainVM reaches Attach as null, which leaves
                // _mainVM unchanged.
                Attach(_window.DataContext as ABCLibMainVM);
            }
            // A zero handle leaves the current owner as it is; a non-zero one replaces it on each
            // call.
            if (ParentHandle != IntPtr.Zero)
                new WindowInteropHelper(_window).Owner = ParentHandle;
            _window.ShowWindow();
        }

        public void CloseCyvelixAssistant()
        {
            _window?.CloseWindow();
            _window = null;
        }

        /// <summary>
        /// Start comes first because the view model is only known once the window exists; otherwise
        /// _mainVM could still be null and the initialisation would be skipped.
        /// </summary>
        public void InitCyvelixAssistant(IntPtr ParentHandle, int cabID, bool isDesactivePlafond, int patientID, PatientStatus patientStatus,
            string dentsLacteales, string dentsAbsentes, string dentsSelection, short SchemaDestID, short ModuleAppelant)
        {
            StartCyvelixAssistant(ParentHandle);
            // patientStatus goes over as its short value and SchemaDestID as a SchemaType; each
            // teeth string that is blank or does not parse becomes an empty list.
            _mainVM?.InitAssistant(cabID, patientID, isDesactivePlafond, (short)patientStatus, ToDents(dentsLacteales), ToDents(dentsAbsentes),
                ToDents(dentsSelection), (SchemaType)SchemaDestID, ModuleAppelant);
        }

        public void NotifyEndOfValidationProcess(bool bSuccess)
        {
            // The result reaches the assistant only through the messenger, so it goes to whatever
            // recipients registered for this message type, whether or not a window is open.
            Messenger.Default.Send(new ProcessResultNotificationMessage(MvvmMessengerHelper.ENDOFVALIDATION, bSuccess));
        }

        public void SetAppTopMostState(bool bOnTop)
        {
            // The ChangeTopMostState token limits delivery to recipients registered with that same
            // token.
            Messenger.Default.Send(new AppMessage { OnTop = bOnTop }, AppMessengerToken.ChangeTopMostState);
        }

        public void SetDentsSelection(string dentsSelection, short SchemaDestID)
        {
            _mainVM?.SetDentsSelection(ToDents(dentsSelection), (SchemaType)SchemaDestID);
        }

        /// <summary>
        /// async void: the host's call returns as soon as UpdateDataAsync first yields, so the host
        /// cannot wait for the reload; with no standard view model nothing is reloaded.
        /// </summary>
        public async void NotifyEndOfParamActe(string codeCyvelix, string codeCCAM)
        {
            if (_mainVM != null)
                await _mainVM.UpdateDataAsync(codeCyvelix, codeCCAM);
        }

        public bool IsWindowVisible()
        {
            // True when either window is visible; a closed window (null field) counts as not
            // visible.
            return (_window?.IsVisible ?? false) || (_windowLight?.IsVisible ?? false);
        }

        public void NotifyCabinetChange(int cabID, bool isDesactivePlafond)
        {
            // The light view model takes only the cabinet; isDesactivePlafond goes to the standard
            // one alone.
            _mainVM?.NotifyCabinetChange(cabID, isDesactivePlafond);
            _lightVM?.NotifyCabinetChange(cabID);
        }

        public void SetSchemaDestination(short SchemaDestID)
        {
            _mainVM?.SetSchemaDestination((SchemaType)SchemaDestID);
        }

        public void SetSchemaDentsInfos(string dentsLacteales, string dentsAbsentes)
        {
            _mainVM?.SetSchemaDentsInfos(ToDents(dentsLacteales), ToDents(dentsAbsentes));
        }

        public void SetCurrentDevisProposition(int numeroDevis, int numeroProposition)
        {
            _mainVM?.SetCurrentDevisProposition(numeroDevis, numeroProposition);
        }

        #endregion

        #region Assistant light

        public void StartCyvelixAssistantLight(IntPtr ParentHandle, int cabID, int patientID, string dentsSelection)
        {
            // Each IsRegistered check keeps an earlier registration, so whichever side registers
            // first decides the implementation both assistants use.
            if (_windowLight == null)
            {
                // The light assistant's locator takes the patient and quote services that the
                // assistant's locator registers: opened first, it finds them here, built alike.
                if (!SimpleIoc.Default.IsRegistered<ILogManager>())
                    SimpleIoc.Default.Register<ILogManager>(() => new LogManager(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Cyvelix Software\AssistantBiblioCCAM\ServicesLog\" + DateTime.Now.ToString("yyyy_MM_dd__HH_mm_ss") + ".log", true, true));
                if (!SimpleIoc.Default.IsRegistered<IPatientService>())
                    SimpleIoc.Default.Register<IPatientService, PatientService>();
                if (!SimpleIoc.Default.IsRegistered<IDevisExtraInfo>())
                    SimpleIoc.Default.Register<IDevisExtraInfo, DevisExtrasInfoService>();
                if (!SimpleIoc.Default.IsRegistered<IDevisService>())
                    SimpleIoc.Default.Register<IDevisService, DevisService>();
                // As the assistant's locator: its search results come back through the dispatcher.
                GalaSoft.MvvmLight.Threading.DispatcherHelper.Initialize();
                _windowLight = new AssistantWindowLight();
                // A DataContext that is not an ABCLightMainVM reaches Attach as null and leaves
                // _lightVM unchanged.
                Attach(_windowLight.DataContext as ABCLightMainVM);
            }
            if (ParentHandle != IntPtr.Zero)
                new WindowInteropHelper(_windowLight).Owner = ParentHandle;
            // Runs on every call, so a reused window is re-initialised with the new cabinet,
            // patient and teeth.
            _lightVM?.InitAssistant(cabID, patientID, ToDents(dentsSelection));
            // As the assistant's start (NotifyCabinetChange): its data access answers DATACHANGED, the library loads its families.
            Messenger.Default.Send(new NotificationMessage(_lightVM, MvvmMessengerHelper.REFRESHDATA));
            _windowLight.Show();
        }

        public void CloseCyvelixAssistantLight()
        {
            _windowLight?.CloseWindow();
            _windowLight = null;
        }

        #endregion

        public void CloseAssistantWindows()
        {
            // Either window may already be closed; its Close call then only leaves the field null.
            CloseCyvelixAssistant();
            CloseCyvelixAssistantLight();
        }

        public void SendAppSizeMessage(bool minimize)
        {
            // true sends MINIMIZE, false MAXIMIZE; the text goes to every NotificationMessage
            // recipient, including this class's own handler, which ignores it.
            Messenger.Default.Send(new NotificationMessage(minimize ? MvvmMessengerHelper.MINIMIZE : MvvmMessengerHelper.MAXIMIZE));
        }

        #region View models to host events

        /// <summary>Joins the assistant's view model to the host events (once a view model).</summary>
        public void Attach(ABCLibMainVM vm)
        {
            // Returning on the same view model keeps each handler from being added twice when a
            // start reuses the window.
            if (vm == null || vm == _mainVM)
                return;
            _mainVM = vm;
            // _window is read when the event fires, so the handle is that of the current window,
            // or zero once it is closed; the view model's light flag is not used.
            vm.OnActesValidation += (s, actes, light) => OnActesValidation?.Invoke(ToActesAssistant(actes), WindowHandle(_window));
            vm.OnOpenActeParamAction += (s, acte, light) => OpenActeParam(acte);
            vm.OnSchemaDestinationSelectionChanged += (s, schema) => OnSchemaDestinationSelectionChanged?.Invoke((short)schema);
            // The host's int is returned as is, or 0 with no host handler; with several handlers,
            // the last one's result is the one returned.
            vm.OnGetBaseSecuActeCCAM += (code, date) => OnGetBaseSecuActeCCAM?.Invoke(code, date) ?? 0;
            vm.OnGetMontantActeCyvelix += (code, date, dents) => OnGetMontantActeCyvelix?.Invoke(code, date, dents) ?? 0;
            // A null teeth collection is sent as an empty array, so the host never receives null.
            vm.OnDentSelectionChange += dents => OnDentSelectionChange?.Invoke(dents?.ToArray() ?? new int[0]);
            vm.OnSchemaSelectionModeChanged += cumulative => OnSchemaSelectionModeChanged?.Invoke((short)(cumulative ? 1 : 0));
            vm.OnDevisPropositionChanged += (devis, proposition) => OnDevisPropositionChanged?.Invoke(devis, proposition);
        }

        /// <summary>Joins the light assistant's view model to the host events.</summary>
        public void Attach(ABCLightMainVM vm)
        {
            if (vm == null || vm == _lightVM)
                return;
            _lightVM = vm;
            // Only validation and act settings are forwarded from the light assistant, with the
            // light window's handle.
            vm.OnActesValidation += (s, actes, light) => OnActesValidation?.Invoke(ToActesAssistant(actes), WindowHandle(_windowLight));
            vm.OnOpenActeParamAction += (s, acte, light) => OpenActeParam(acte);
        }

        private void OpenActeParam(DataEnvoiActe acte)
        {
            if (acte == null)
                return;
            // No Cyvelix code yet: the host creates a new act in its settings.
            OnOpenActeParamAction?.Invoke(acte.RefActe, acte.CodeCCAM, acte.LibelleCCAM, acte.FamilleName, (short)(string.IsNullOrWhiteSpace(acte.RefActe) ? 1 : 0));
        }

        /// <summary>
        /// The acts as the host records them: amounts in cents, flags as 0/1, face flags left at
        /// "selected by Cyvelix" when the act gives none.
        /// </summary>
        public static DataActePatient.IActeAssistant[] ToActesAssistant(IEnumerable<DataEnvoiActe> actes)
        {
            // A null sequence gives an empty array; ToArray builds the array now, so later changes
            // to the source are not seen.
            return (actes ?? Enumerable.Empty<DataEnvoiActe>()).Select(a => (DataActePatient.IActeAssistant)new DataActePatient.ActeAssistant
            {
                // Tarif is scaled to cents and rounded half away from zero: 12.345 becomes 1234.5
                // and then 1235, and -0.005 becomes -1. A zero FlagsFaceCouronneRacine is replaced
                // by DataActePatient's default face flag; any other value is kept.
                CodeActe = a.RefActe,
                ActeDents = a.Dents,
                PrisEnCharge = (short)(a.PrisEnCharge ? 1 : 0),
                CodeMateriaux = a.CodeMateriaux,
                CodeCCAM = a.CodeCCAM,
                NomFamille = a.FamilleName,
                DateDuSoin = a.DateSoin,
                IsBitewing = (short)(a.IsBitewing ? 1 : 0),
                Tarif = (int)Math.Round(a.Tarif * 100m, MidpointRounding.AwayFromZero),
                LibelleObservation = a.LibelleObservation,
                FlagsFaceIndicateurs = a.FlagsFaceCouronneRacine != 0 ? a.FlagsFaceCouronneRacine : DataActePatient.SELECTION_FACE_PAR_CYVELIX,
                PanierDeSoin = (int)a.PanierDeSoin,
                IndicateurRemboursement = (int)a.IndicateurRemboursement
            }).ToArray();
        }

        private static IntPtr WindowHandle(System.Windows.Window window)
        {
            // WindowInteropHelper.Handle is zero for a window whose native window has not been
            // created yet, so both cases give zero.
            return window == null ? IntPtr.Zero : new WindowInteropHelper(window).Handle;
        }

        /// <summary>Teeth as the host writes them ("11;12;14-16"); none when the text is empty or no teeth list.</summary>
        private static List<int> ToDents(string dents)
        {
            List<int> list;
            // The short-circuit keeps blank text from the parser, and a false result or a null
            // list both end in an empty list, so callers never get null.
            if (string.IsNullOrWhiteSpace(dents) || !SchemaDBase.GetDentsFullList(dents, out list) || list == null)
                return new List<int>();
            return list;
        }

        #endregion
    }
}
