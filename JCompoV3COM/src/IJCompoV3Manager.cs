/*
 * Dual COM interface that a host binds to by its fixed DispIds 1 to 14, so late-bound callers
 * depend on these numbers staying as they are. Members take licences, cabinets, patient ids or
 * file paths. Only ShowAssistantRadio, which returns an array of IActeRadioPatient, and
 * CreateCyvelixTabManager, which returns an ICyvelixTabManager, give back a value; the others
 * return nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace JCompoV3COM
{
    /// <summary>
    /// Interface COM du manager d'assistants créé par l'hôte (ProgId JCompoV3COM.JCompoV3Manager).
    /// </summary>
    [ComVisible(true)]
    [Guid("a5bd6db8-b05a-4eed-9940-c79689c819b2")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IJCompoV3Manager
    {
        [DispId(1)]
        IActeRadioPatient[] ShowAssistantRadio(string dents);

        [DispId(2)]
        void AssistantCreationCompte(string licence);

        [DispId(3)]
        void ConnexionCyvelixEnLigne(string licence);

        [DispId(4)]
        ICyvelixTabManager CreateCyvelixTabManager();

        [DispId(5)]
        void ShowNotificationNewAgenda(string licence);

        [DispId(6)]
        void ShowWelcomeNewAgenda(string licence);

        [DispId(7)]
        void ShowWelcomeAssistantBridge();

        [DispId(8)]
        void AddPdfViewer(String pdf, String email, String emailSubject, Int32 nbPrint, String module);

        [DispId(9)]
        void HidePdfViewer();

        [DispId(10)]
        void ShowAccountManagement(string licence);

        [DispId(11)]
        void ShowSuiviTPRSP580(int cabinet, string designationPraticien, string numeroPS, int banque);

        [DispId(12)]
        void ShowQMedical(UInt32 cabinet, UInt32 patientId);

        [DispId(13)]
        void ShowNotificationQMObsolete(String patient, String dateQM);

        [DispId(14)]
        void ShowWelcomeNewQM(uint cabinet);
    }
}
