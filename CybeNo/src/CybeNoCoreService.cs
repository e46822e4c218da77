/*
 * Declares the COM contract between a COM client and this component. ICyvelixService is the dual
 * interface the client calls for actions. IRdv and IActePEC carry data in, and the two SMS
 * response interfaces carry data out. ICyvelixServiceEvents is the sink through which the
 * component calls the client back. IApi is the async counterpart and works with entity types such
 * as Rdv and EnumRdvFlags, where the COM side uses IRdv and int. The file holds no state: it only
 * fixes the signatures, GUIDs and numeric values that registered clients depend on.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CommonServiceLocator;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using Cyvelix.WebApi.Client.Services.Cyvelix;
using PeltaTro.EntitiesV3;
using PeltaTro.Devis;
using PeltaTro.ThirdParty;
using PeltaTro.Link;
using PeltaTro.Agreement;
using AssistantBiblioCCAMLib;
using AssistantBiblioCCAMLib.Models;
using LordaLin;
using LordaLin.Helpers;
using LordaLin.ViewModel;

namespace CybeNo
{
	#region Events

	/// <summary>
	/// These delegates mirror the ICyvelixServiceEvents callbacks, with matching parameter order.
	/// </summary>
	public delegate void DelegateOnShowAgenda(uint practitionerPosition, IRdv preset, DateTime showDay);
	/// <summary>
	/// Appointment arguments travel as IRdv, the COM-visible shape; RdvExtensions.ToEntity turns
	/// one into the Rdv entity that IApi's appointment methods take.
	/// </summary>
	public delegate void DelegateOnAppointementCreatedEventHandler(IRdv appointement);
	public delegate void DelegateOnAppointementUpdatedEventHandler(IRdv oldAppointement, IRdv modifiedAppointement);
	/// <summary>
	/// oldStatus is a plain int so the RdvFlags bits cross COM unchanged;
	/// IApi.StatusOfAppointementUpdatedAsync takes the same value typed as EnumRdvFlags.
	/// </summary>
	public delegate void DelegateOnStatusOfAppointementUpdatedEventHandler(IRdv appointement, int oldStatus);
	public delegate void DelegateOnAppointementDeletedEventHandler(IRdv appointement);
	/// <summary>
	/// Takes no arguments: a handler learns only that the failure happened, just as
	/// OnBtrieveInitializeFailedOnThisMachine carries nothing.
	/// </summary>
	public delegate void DelegateOnBtrieveInitializeFailedEventHandler();
	public delegate void DelegateOnShowPatientFolder(uint patientId);
	public delegate void DelegateOnPatientCreatedEventHandler(uint patientId);
	/// <summary>
	/// The original id comes first and the modified id second, the same order as
	/// ICyvelixService.PatientUpdated and IApi.PatientUpdatedAsync.
	/// </summary>
	public delegate void DelegateOnPatientUpdatedEventHandler(uint patientId, uint modifiedPatientId);
	public delegate void DelegateOnPatientDeletedEventHandler(uint patientId);
	public delegate void DelegateOnFeedjiDevisCreatedEventHandler(uint practitionerPosition, uint patientId, uint devisId);
	/// <summary>
	/// The six parameters are in the same order and have the same types as
	/// ICyvelixServiceEvents.OnUpdatedFeedjiDevis, so a handler can forward them one to one.
	/// </summary>
	public delegate void DelegateOnFeedjiDevisUpdatedEventHandler(uint practitionerPosition, uint patientId, uint devisId, int status, string errorMessage, bool createdOnThisMachine);
	/// <summary>
	/// isError and isCompleted are separate flags, so a step can report an error without being
	/// completed, or the reverse.
	/// </summary>
	public delegate void DelegateOnInstallStepChangedEventHandler(string applicationName, string installDetails, bool isError, bool isCompleted, bool runOnThisMachine);

	#endregion Events

	#region Interfaces

	/// <summary>
	/// One act line handed to ShowSaisiePriseEnCharge. The explicit DispId values are the ids
	/// late-bound IDispatch clients call by, so new members need fresh ids and existing ones must
	/// not be renumbered.
	/// </summary>
	[ComVisible(true)]
	[Guid("8899F65B-7938-4E11-84DB-C4B50A2E5C9D")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IActePEC
	{
		[DispId(1)]
		uint NumeroLigneFSE { get; set; }
		[DispId(2)]
		int DateSoinActe { get; set; }
		[DispId(3)]
		string CodeActe { get; set; }
		[DispId(4)]
		int MontantActe { get; set; }
		[DispId(5)]
		int MontantPEC { get; set; }
	}

	/// <summary>
	/// Internal async API, not marked COM-visible. The ICyvelixService methods expose synchronous
	/// wrappers over it.
	/// </summary>
	public interface IApi
	{
		Task<ActeParamV3> GetActeParamAsync(int cabinet, string RefActe);
		Task<List<ActeParamV3>> GetActesByCodesAsync(int cabinet, params string[] codes);
		/// <summary>
		/// One of three IApi members that return directly rather than a Task, with
		/// PrintDevisReglementaire2020 and GetActeNomenclatureById.
		/// </summary>
		PeltaTro.ElviMex.AMCPyx.CeilingCcamCode GetPlafondConventionActe(string codeCCAM, bool IsCSS, DateTime dateSoin);
		Task<Agreement2018Progression> GetProgressionByPractitionerAsync(int practitionerPosition);
		Task<List<Agreement2018Progression>> GetProgressionsAsync();
		/// <summary>
		/// bridgeKey defaults to null here but to an empty string on
		/// ICyvelixService.SendPatient2Bridge, so code between the two may meet either value for an
		/// omitted key.
		/// </summary>
		Task<bool> SendPatient2BridgeAsync(uint patientId, string bridgeKey = null);
		Task<List<PeltaTro.Link.BridgeInfo>> GetInstalledBridgesInfo();
		/// <summary>
		/// Returns bridge infos rather than a bool, and it takes the same path argument as the
		/// GetBridgesCompatibleWithShortcut members of ICyvelixService.
		/// </summary>
		Task<List<PeltaTro.Link.BridgeInfo>> IsShortcutImage(string path);
		Task<bool> LaunchShortcut(string bridgeKey, string path);
		Task<List<PeltaTro.Devis.DevisInfo>> GetDevisExtraInfo(int? praticienIndex = null, int? patientId = null, int? devisIndex = null);
		Task<bool> SaveDevisExtraInfo(PeltaTro.Devis.DevisInfo inf);
		/// <summary>
		/// Returns bool?, so callers must handle null as well as true and false; the COM-side
		/// IsRenameDialogForPractitionnerToBeShowed returns a plain bool.
		/// </summary>
		Task<bool?> GetOpenDevisNameDialogAfterCreationSetting(int praticienIndex);
		Task<bool> SetOpenDevisNameDialogAfterCreationSetting(int praticienIndex, bool showDevisNameDialogSetting);
		Task<bool> SetPractitionerCustomTextForDevis(int praticienIndex, string strCustomText);
		Task<string> GetPractitionerCustomTextForDevis(int praticienIndex);
		Task<string> GetPractitionerPathForSignature(int praticienIndex);
		Task<bool> SetPractitionerPathForSignature(int praticienIndex, string strPath);
		Task<List<LordaLin.ViewModel.Devis2020>> PrepareDevis2020DataAsync(int praticienId, int patientId, int devisId, int[] propositions, bool IsCSS = false);
		bool PrintDevisReglementaire2020(LordaLin.ViewModel.Devis2020 devis2020, int propositionId, int patientId, int devisId, string name);
		Task<List<LordaLin.ViewModel.ConfigAlternative>> GetAlternativesDataAsync(int praticienId);
		AssistantBiblioCCAMLib.Models.Acte GetActeNomenclatureById(int ActeId);
		Task<bool?> GetIsThirdPartyActivAsync(EThirdPartyApplication application, int? practitionerPosition);
		Task<PeltaTro.ThirdParty.Feedji.FeedjiDevisResource> GetFeedjiDevisAsync(int practitionerPosition, int patientId, int devisId);
		Task<bool> ConnectAsync();
		Task ShowPatientFolderAsync(uint patientId, Guid? machineId);
		Task PatientCreatedAsync(uint patientId);
		Task PatientUpdatedAsync(uint patientId, uint modifiedPatientId);
		Task PatientDeletedAsync(uint patientId);
		/// <summary>
		/// The appointment members here take the Rdv entity and EnumRdvFlags, whereas their COM
		/// counterparts take IRdv and int, which RdvExtensions.ToEntity and an enum cast bridge.
		/// </summary>
		Task AppointementCreatedAsync(PeltaTro.EntitiesV3.Rdv appointement);
		Task AppointementUpdatedAsync(PeltaTro.EntitiesV3.Rdv oldAppointement, PeltaTro.EntitiesV3.Rdv modifiedAppointement);
		Task StatusOfAppointementUpdatedAsync(PeltaTro.EntitiesV3.Rdv appointement, PeltaTro.EntitiesV3.EnumRdvFlags oldStatus);
		Task AppointementDeletedAsync(PeltaTro.EntitiesV3.Rdv appointement);
		Task StartWaitingRoomIfConfiguredAsync();
	}

	/// <summary>
	/// Early-bound clients call through the vtable, and the order of members here sets it. New
	/// members go at the end; existing ones must keep their order and signatures. The Guid is the
	/// identity under which the interface is registered.
	/// </summary>
	[ComVisible(true)]
	[Guid("FD8EAA6C-1020-4B14-A812-4523DD8A6EE3")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface ICyvelixService
	{
		#region Devis2020UI

		/// <summary>
		/// Open Alternative 2020 Window for default propositions with praticienID 
		/// </summary>
		IntPtr ShowAlternativeDevisWindow(IntPtr ParentHndl, int cabID);

		/// <summary>
		/// Open Alternative 2020 Window with devis data for pratitienID patientID devisID
		/// </summary>
		/// <param name="ParentHndl"> fenetre de l'application appelante</param>
		/// <param name="cabID"> ID cabinet du praticien courant </param>
		/// <param name="patientID"> ID du patient associé au devis courant </param>
		/// <param name="devisID"> ID du devis courant </param>
		IntPtr ShowAlternativeDevisWindowWithDataDevis(IntPtr ParentHndl, int cabID, int patientID, int devisID);

		/// <summary>
		/// Generate Devis Reglementaire 2020 with alternatives
		/// </summary>
		/// <param name="cabID"> ID cabinet du praticien courant </param>
		/// <param name="patientID"> ID du patient associé au devis courant </param>
		/// <param name="devisID"> ID du devis courant </param>
		/// <param name="propositions"> List contenir les IDs des propositions selectionnées à mettre dans le devis  </param>
		/// <param name="isCSS"> si le devis courant est dévis CSS</param>
		void PrintDevis2020WithAlternatives(int cabID, int patientID, int devisID, int[] propositions,bool isCSS, string name);

		#endregion Devis2020UI

		#region AreaProcess

		/// <summary>
		/// Most actions report through CybeNoResponse rather than exceptions, so callers read Code
		/// for the outcome and Message for the text.
		/// </summary>
		CybeNoResponse AppointmentHasOpenProcess(DateTime appointementDate, int duration_minutes, int practitionerPosition, int fauteuilIndex, int patientIndex, string patientName, string patientPhoneNumber);
		CybeNoResponse PeruseAreaProcess(int areaProcessId);
		CybeNoResponse SwitchAppointmentIntoProcessArea(DateTime appointementDate, int duration_min, int practitionerPosition, int fauteuilIndex, int patientIndex, string patientName, string patientFirstName, string patientPhoneNumber, string originId);

		#endregion AreaProcess

		#region Base

		CybeNoResponse Init();
		void Shutdown();
		/// <summary>
		/// IntPtr arguments cross COM as pointer-sized integers: the marshaller neither copies nor
		/// checks the memory they point to. Both sides must agree on its layout, and the caller
		/// must keep it valid for the call.
		/// </summary>
		void ShowCarteVitaleWindow(IntPtr ptrCVData, ADRiMode mode);
		void FillADRiData(IntPtr ptrADRiData);
		void ShowCompareBaseADRiWindow(IntPtr ptrBaseData, IntPtr ptrADRiData);
		void GiveSaveDataFeedback(bool result);

		#endregion Base

		#region Bridges

		/// <summary>
		/// The same bridge list can be read two ways: as one array, or through GetBridgeCount and
		/// GetBridgeInfo in a loop from 0 to count minus 1. The three shortcut members repeat this
		/// pattern with a path argument.
		/// </summary>
		XBridgeInfo[] GetBridgesInfo();
		int GetBridgeCount();
		XBridgeInfo GetBridgeInfo(int nIndex);
		/// <summary>
		/// A COM client that omits bridgeKey passes an empty string, the default recorded here, not
		/// null.
		/// </summary>
		CybeNoResponse SendPatient2Bridge(uint patientId, string bridgeKey = "");
		XBridgeInfo[] GetBridgesCompatibleWithShortcutInfo(string strPath);
		int GetBridgesCompatibleWithShortcutCount(string strPath);
		XBridgeInfo GetBridgeCompatibleWithShortcutInfo(string strPath, int nIndex);
		///<summary>
		/// Lance un programme tiers géré par les bridges à partir d'une image
		///</summary>
		///<param name="bridgeKey"> Clé de la bridge </param>
		///<param name="path"> Chemin de l'image</param>
		bool LaunchShortcut(string bridgeKey, string path);

		#endregion Bridges

		#region Appointements

		CybeNoResponse AppointementCreated(IRdv appointement);
		CybeNoResponse AppointementUpdated(IRdv oldAppointement, IRdv modifiedAppointement);
		CybeNoResponse StatusOfAppointementUpdated(IRdv appointement, int oldStatus);
		CybeNoResponse AppointementDeleted(IRdv appointement);
		CybeNoResponse StartWaitingRoomIfConfigured();
		string GetServerAddress(string name);

		#endregion Appointements

		#region DevisExtraInfo

		bool ShowDevisExtraInfoEditor(int pratIndex, int cyvelixPatientId, int devisIndex);
		XDevisExtraInfo GetDevisExtraInfo(int pratIndex, int cyvelixPatientId, int devisIndex);
		bool SaveDevisExtraInfo(XDevisExtraInfo inf);
		XDevisPropositionExtraInfo GetDevisPropositionExtraInfo(int pratIndex, int cyvelixPatientId, int devisIndex, int proposition);
		bool IsRenameDialogForPractitionnerToBeShowed(int pratIndex);
		string GetPractitionerCustomTextForDevis(int praticienIndex);
		bool SetPractitionerCustomTextForDevis(int praticienIndex, string customText);
		string GetPractitionerPathForSignature(int praticienIndex);
		bool SetPractitionerPathForSignature(int praticienIndex, string strPath);

		#endregion DevisExtraInfo

		#region DialogAndScreen

		IntPtr ShowCyvelixStartupScreen(IntPtr ParentHandle);
        void ChangeCyvelixStartupScreen(string currentActionDescription);
        bool CloseCyvelixStartupScreen();
        bool ShowLoginScreenIfRequired();
		/// <summary>
		/// Unlike IJDialog.ShowJDialog, DefaultSelection has no default value here, so COM callers
		/// always supply it.
		/// </summary>
		JDialogResult ShowJDialog(IntPtr ParentHandle, string Title, string Message, JDialogButtons Buttons, JDialogType MessageType, JDialogResult DefaultSelection);
		/// <summary>
		/// JPresDialog's implementation also takes an email-sent callback, which this COM signature
		/// does not carry.
		/// </summary>
		JDialogResult ShowCloseCyvelixDialog(IntPtr ParentHandle);
		void ShowForceCloseCyvelix();
		void ShowFormulaireHandicap(int cabinetId, int patientId);
		void ShowMulticritAgendaRdvWindow(int cabinetId);
		void ShowNotification(string text, string title, TypeNotification typeNotif, PositionNotification position, int duration);
		void StopNotification();

		#endregion DialogAndScreen

		#region Patient

		CybeNoResponse PatientCreated(uint patientId);
		CybeNoResponse PatientUpdated(uint patientId, uint modifiedPatientId);
		CybeNoResponse PatientDeleted(uint patientId);
		CybeNoResponse ShowPatientFolder(uint patientId);

		#endregion Patient

		#region PEC

		/// <summary>
		/// numeroPEC and montantTotalFsePEC are ref, so they are marshalled in and out: the callee
		/// reads the caller's values and may overwrite them, alongside the bool return.
		/// </summary>
		bool ShowSaisiePriseEnCharge(IActePEC[] actesFse, ref string numeroPEC, ref int montantTotalFsePEC);

		#endregion PEC

		#region Reminder

		CybeNoResponse GetNextRecallEntry(int practitionerPosition, int patientId);
		CybeNoResponse ScheduleNextRecallDate(int practitionerPosition, int patientId);
		CybeNoResponse AssignAppointement(int practitionerPosition, int patientId, DateTime appointementDate, int duration_minutes, int fauteuilIndex);
		CybeNoResponse CloseTreatmentPlanForPatient(int practitionerPosition, int patientId);

		#endregion Reminder

		#region ShortNotice

		CybeNoResponse AssignAppointementToPatientAndSwitchStatus(int patientId, string name, string firstname, bool inPractice);
		CybeNoResponse AddPatientUseServer(int practitionerPosition, int patientIndex);
		CybeNoResponse AddPatientUseLoadedInfo(int practitionerPosition, int patientIndex, string patientCivility, string patientName, string patientFirstname, string patientPhoneNumber);
		CybeNoResponse RemovePatient(int practitionerIndex, int patientIndex); 
		CybeNoResponse IsPatientInList(int practitionerIndex, int patientIndex);
		CybeNoResponse PeruseShortNoticeList(int practitionerIndex, bool bModal = false);
		CybeNoResponse ChooseEntryInShortNoticeList(int practitionerIndex, int minDuration_min, int maxDuration_min, bool bModal = false);
		CybeNoResponse SetAppointmentToEntryThenRemove(int entryId, DateTime appointmentDate, int appointmentDuration_min, int appointmentFauteuilIndex);

		#endregion ShortNotice

		#region Sms

		/// <summary>
		/// These two return interface pointers instead of CybeNoResponse, so each response
		/// interface repeats its own Code and Message pair.
		/// </summary>
		ISmsConfigurationResponse GetRemindConfiguration(int practitionerPosition);
		ISmsAccountResponse GetSmsAccount(int practitionerPosition);

		#endregion Sms

		#region Feedji Exchange

		CybeNoResponse IsFeedjiActiv(int practitionerPosition);
		CybeNoResponse ShowFeedjiConnectionWindow(int practitionerPosition);
		CybeNoResponse ShowFeedjiSetPatientView(int patientId);
		CybeNoResponse ShowAddFeedjiDevis(int practitionerPosition, int patientId, int devisId);
		CybeNoResponse GetFeedjiDevisStatus(int practitionerPosition, int patientId, int devisId);
		#endregion
	}

	/// <summary>
	/// Event sink for connection points. Its GUID is close to ICyvelixService's, so take care not
	/// to swap them; it is IUnknown-only, so clients bind through the vtable.
	/// </summary>
	[ComVisible(true)]
	[Guid("FE8EAA6C-1020-4B14-A812-4523DD8A6EE3")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ICyvelixServiceEvents
	{
		/// <summary>
		/// The component calls these methods on the client. Because the interface is IUnknown-only,
		/// each member's position is its slot, and inserting one anywhere but at the end shifts
		/// every later slot.
		/// </summary>
		void OnShowAgenda(uint practitionerPosition, IRdv preset, DateTime showDay);

		void OnCreatedAppointement(IRdv appointement);

		/// <summary>
		/// The modified appointment follows the original, as in
		/// ICyvelixService.AppointementUpdated.
		/// </summary>
		void OnUpdatedAppointement(IRdv appointement, IRdv modifiedAppointement);

		void OnStatusOfAppointementChanged(IRdv appointement, int oldStatus);

		void OnDeletedAppointement(IRdv appointement);

		void OnBtrieveInitializeFailedOnThisMachine();

		void OnShowPatientFolder(uint patientId);
		void OnUpdatePatientFolder(uint patientId, uint newPatientId);

		void OnCreatedFeedjiDevis(uint practitionerPosition, uint patientId, uint devisId);
		void OnUpdatedFeedjiDevis(uint practitionerPosition, uint patientId, uint devisId, int status, string errorMessage, bool createdOnThisMachine);

		void OnInstallStepChanged(string applicationName, string installDetails, bool isError, bool isCompleted, bool runOnThisMachine);

		/// <summary>
		/// These two sink members return an int, so the component gets a value back from the
		/// client. Each is keyed by a code and a care date passed as an int, like DateSoinActe on
		/// IActePEC.
		/// </summary>
		int OnGetBaseSecuActeCCAM(string codeCCAM, int dateSoin);
		int OnGetMontantActeCyvelix(string codeCyvelix, int dateSoin, string dents);

		/// <summary>
		/// event raised when print devis 2020 done
		/// </summary>
		/// <param name="result"> true si impression reussit ou non </param>
		void OnPrintDevis2020Done(bool result);
		/// <summary>
		/// Both take raw pointers, with the same marshalling rule as the IntPtr arguments of
		/// ICyvelixService.
		/// </summary>
		void OnRecordPatientData(IntPtr ptrPatientData);
		void OnReadADRiData(IntPtr ptrPatientData, int rank);
	}

	/// <summary>
	/// COM-side appointment record. RdvExtensions copies each of its fifteen properties to and from
	/// the Rdv entity, so a property added here must be added to both conversions.
	/// </summary>
	[ComVisible(true)]
	[Guid("1D64B71C-15B6-4820-B574-F790A4BCA852")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IRdv
	{
		uint NumeroCabinet { get; set; }
		DateTime DateRdv { get; set; }
		ushort Duree { get; set; }
		byte NumeroFauteuil { get; set; }
		uint NumeroClient { get; set; }
		string NomClient { get; set; }
		string PrenomClient { get; set; }
		string OldRemarques { get; set; }
		uint NumeroRemarque { get; set; }
		string ApercuRemarque { get; set; }
		byte DelaiSMS { get; set; }
		string TelephoneSMS { get; set; }
		ushort Colors { get; set; }
		string Observation { get; set; }
		/// <summary>
		/// Kept as int so the interface does not expose EnumRdvFlags; the conversions cast between
		/// the two without checking the value.
		/// </summary>
		int RdvFlags { get; set; }
	}

	[ComVisible(true)]
	[Guid("0025BD72-E340-48F5-844D-D24D06576176")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface ISmsAccountResponse
	{
		EXCyvelixResponseStatus Code { get; set; }
		string Message { get; set; }
		int AccountId { get; set; }
		string Login { get; set; }
		int Credit { get; set; }
	}

	/// <summary>
	/// Shares Code and Message with ISmsAccountResponse; the other members describe the reminder
	/// configuration read by GetRemindConfiguration.
	/// </summary>
	[ComVisible(true)]
	[Guid("0025BD73-9340-48F6-844D-D24D06576176")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface ISmsConfigurationResponse
	{
		EXCyvelixResponseStatus Code { get; set; }
		string Message { get; set; }
		bool Activ { get; set; }
		int SmsConfig { get; set; }
		int SmsModeRdv { get; set; }
		bool SendToNextAppointments { get; set; }
		bool ApplyRule { get; set; }
		bool ActivFirstReminder { get; set; }
		int FirstReminderDelay_hour { get; set; }
		bool ActivSecondReminder { get; set; }
		int SecondReminderDelay_hour { get; set; }
		bool ActivConfirmation { get; set; }
		int ConfirmationDelay_minute { get; set; }
		int MinimizeSendingByDurationThreshold_minute { get; set; }
	}

	#endregion Interfaces

	#region Struct and Enum

	/// <summary>
	/// The values are written out because COM clients see the integers. SUCCESSFUL is 0, so any
	/// zeroed status reads as success.
	/// </summary>
	[ComVisible(true)]
	public enum EXCyvelixResponseStatus
	{
		SUCCESSFUL = 0,
		YES = 1,
		NO = 2,
		MAIN_FAILURE = 3,
		CANCEL = 4,
		NOT_INIT = 5,
		ALREADY_EXISTS = 6
	}

	/// <summary>
	/// A value type returned by copy. DebuggerDisplay only changes how the debugger shows it.
	/// </summary>
	[ComVisible(true)]
	[System.Diagnostics.DebuggerDisplay("Code = {Code} ; Message = {Message}")]
	public struct CybeNoResponse
	{
		/// <summary>
		/// In a default-initialised struct Code is SUCCESSFUL, because that member is 0, and
		/// Message is null.
		/// </summary>
		public EXCyvelixResponseStatus Code;

		public string Message;
	}

    /// <summary>
    /// The values are implicit, OK being 0 through RetryCancel being 5, so inserting a member would
    /// renumber those after it for COM clients.
    /// </summary>
    [ComVisible(true)]
    public enum JDialogButtons
	{
		OK,
		OKCancel,
		AbortRetryIgnore,
		YesNoCancel,
		YesNo,
		RetryCancel
	}

	/// <summary>
	/// JPresDialog casts this straight to MsgType by number, so T_ERROR = 0 through T_INFO = 3, and
	/// T_UNDEFINED = 99, must keep matching the MsgType values of the same numbers.
	/// </summary>
	[ComVisible(true)]
	public enum JDialogType
	{
		T_ERROR,
		T_WARNING,
		T_QUESTION,
		T_INFO,
		T_UNDEFINED = 99
	}

	/// <summary>
	/// None (0) is what JPresDialog returns when showing fails or when the response has no mapping.
	/// </summary>
	[ComVisible(true)]
	public enum JDialogResult
	{
		None,
		OK,
		Cancel,
		Abort,
		Retry,
		Ignore,
		Yes,
		No
	}

	/// <summary>
	/// Implicitly numbered from 0 like the other enums here, so the member order is part of the COM
	/// contract.
	/// </summary>
	[ComVisible(true)]
	public enum TypeNotification
	{
		Information,
		Success,
		Warning,
		Error,
		Vitale,
		Adri
	}

	[ComVisible(true)]
	public enum PositionNotification
	{
		BottomRight,
		TopCenter,
		CenterScreen
	}

	/// <summary>
	/// Passed to ShowCarteVitaleWindow; it is implicitly numbered from Manuel = 0.
	/// </summary>
	[ComVisible(true)]
	public enum ADRiMode
	{
		Manuel,
		Automatique,
		Cible
	}
    #endregion

}
