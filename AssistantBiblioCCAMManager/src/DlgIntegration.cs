/*
 * Declares the COM contract between a host application and the CCAM assistant. IAxBiblioCCAM lists
 * the calls the host makes to start, initialise, update and close the assistant windows.
 * IAxBiblioCCAMEvents lists the callbacks going back to the host: validated acts and bridges as
 * DataActePatient interface arrays, selection changes, and two queries that return amounts. Window
 * handles cross the boundary as IntPtr.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CalbeVo;
using System.Windows.Interop;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;

namespace AssistantBiblioCCAMManager
{
    public delegate void ControlEventHandler(int NumVal);

    /// <summary>
    /// Each method has a fixed DispId from 1 to 16 that late-bound callers invoke by number. New
    /// members must take new DispIds at the end.
    /// </summary>
    [ComVisible(true)]
    [Guid("1AC29380-91A7-4EAD-B247-BA359D4E6309")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAxBiblioCCAM
    {
        [DispId(1)]
        void StartCyvelixAssistant(IntPtr ParentHandle);

        [DispId(2)]
        void CloseCyvelixAssistant();

        /// <summary>
        /// The host passes everything the assistant needs in a single call: parent window, cabinet,
        /// ceiling flag, patient, status, tooth strings, destination schema and calling module.
        /// </summary>
        [DispId(3)]
        void InitCyvelixAssistant(IntPtr ParentHandle, int cabID, bool isDesactivePlafond,
            int patientID, PatientStatus patientStatus, string dentsLacteales, 
            string dentsAbsentes, string dentsSelection, short SchemaDestID, short ModuleAppelant);

        [DispId(4)]
        void NotifyEndOfValidationProcess(bool bSuccess);

        [DispId(5)]
        void SetAppTopMostState(bool bOnTop);

        [DispId(6)]
        void SetDentsSelection(string dentsSelection, short SchemaDestID);

        [DispId(7)]
        void NotifyEndOfParamActe(string codeCyvelix, string codeCCAM);

        [DispId(8)]
        bool IsWindowVisible();

        [DispId(9)]
        void NotifyCabinetChange(int cabID, bool isDesactivePlafond);

        [DispId(10)]
        void StartCyvelixAssistantLight(IntPtr ParentHandle, int cabID, int patientID, string dentsSelection);

        [DispId(11)]
        void CloseCyvelixAssistantLight();

        [DispId(12)]
        void CloseAssistantWindows();

        [DispId(13)]
        void SendAppSizeMessage(bool minimize);

        [DispId(14)]
        void SetSchemaDestination(short SchemaDestID);

        [DispId(15)]
        void SetSchemaDentsInfos(string dentsLacteales, string dentsAbsentes);

        [DispId(16)]
        void SetCurrentDevisProposition(int numeroDevis, int numeroProposition);
    }

    /// <summary>
    /// Values are explicit (Standard is 0), and COM clients pass these integers, so renumbering a
    /// member changes its meaning for them.
    /// </summary>
    [ComVisible(true)]
    [Guid("90227A7A-A135-4FF5-9DE5-FACAE2845FCC")]
    public enum PatientStatus
    {
        Standard,
        CMU = 10,
        ACS = 20
    }

    /// <summary>
    /// IUnknown-based, so callers bind through the vtable and method order defines the contract.
    /// Inserting or reordering methods breaks existing sinks even if DispIds stay the same.
    /// </summary>
    [ComVisible(true)]
    [Guid("780CEB97-2701-4BB7-935E-B599F345B2C1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAxBiblioCCAMEvents
    {
        [DispId(1)]
        void TestEvent();

        [DispId(2)]
        void OnActesValidation(DataActePatient.IActeAssistant[] acte, IntPtr handleWindowNasa);

        [DispId(3)]
        void OnOpenActeParamAction(string CodeCyvelix, string CodeCCAM, string LibelleCCAM, string NomFamille, short Nouveau);

        [DispId(4)]
        void OnAssistantLightDesactivation();

        [DispId(5)]
        void OnBridgeValidation(DataActePatient.IBridgePatient[] bridges, short bDevis, IntPtr handleWindowNasa);

        [DispId(6)]
        void OnHidingAssistant();

        [DispId(7)]
        void OnSchemaDestinationSelectionChanged(short SchemaDestID);

        /// <summary>
        /// Unlike most callbacks, this one and OnGetMontantActeCyvelix return an int the host
        /// computes from the code and care date.
        /// </summary>
        [DispId(8)]
        int OnGetBaseSecuActeCCAM(string codeCCAM, int dateSoin);

        [DispId(9)]
        int OnGetMontantActeCyvelix(string codeCyvelix, int dateSoin, string dents);

        [DispId(10)]
        void OnDentSelectionChange(int[] dents);

        [DispId(11)]
        void OnSchemaSelectionModeChanged(short SelectionCumulative);

        [DispId(12)]
        void OnDevisPropositionChanged(int NumeroDevis, int NumeroProposition);
    }
}
