/*
 * Declares what the agenda can ask of the short-notice list: reading and changing entries, linking
 * appointments to entries or recalls, running the process on a freed slot and opening the list
 * windows. Some methods return a task or a plain value. The others return nothing and report
 * through a delegate, most of them with a success flag and an error message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PeltaTro.OblaDor;
using ShortNoticeList.Model;
using ShortNoticeList.ViewModel;

namespace ShortNoticeList.Presentation
{
    /// <summary>
    /// What the short-notice list offers to the agenda and to its own alerts; implemented by
    /// ShortNoticeListApi.
    /// </summary>
    public interface IShortNoticeListApi
    {
        Task<IList<EntryResource>> GetEntriesAsync(int practitionerPosition);
        void AddEntry(int practitionerPosition, int patientIndex, DelegateAddOrUpdateEntryResponseEventHandler response, string patientCivility = null, string patientName = null, string patientFirstName = null, string patientPhoneNumber = null);
        /// <summary>
        /// Removes an entry by practitioner position and patient index; the overload below removes
        /// it by entry id, and both report through the same delete callback.
        /// </summary>
        void RemoveEntry(int practitionerPosition, int patientIndex, DelegateDeleteEntryResponseEventHandler responseCallback);
        void RemoveEntry(int entryId, DelegateDeleteEntryResponseEventHandler responseCallback);
        void SetAppointmentToEntry(int entryId, DateTime appointmentDate_locale, int duration_min, int fauteuilIndex, DelegateSetAppointmentToEntryResponseEventHandler responseCallback);
        void GetAreaProcessByAppointment(DateTime appointementDate, int duration_min, int practitionerPosition, int fauteuilIndex, int patientIndex, string patientName, string patientPhoneNumber,
            DelegateGetAreaProcessByAppointmentEventHandler responseCallback);
        void CancelAppointmentAndCreateProcessArea(DateTime appointementDate, int duration_minutes, int practitionerPosition, int fauteuilIndex, int patientIndex, string patientName,
            string patientFirstName, string patientPhoneNumber, string originId, DelegateCancelAppointmentAndCreateProcessAreaEventHandler responseCallback);
        void ShowAreaProcess(int areaProcessId);
        void GetSmsConfiguration(int practitionerPosition, DelegateGetSmsConfigurationResponseEventHandler responseCallback);
        void GetSmsAccount(int practitionerPosition, DelegateGetSmsAccountResponseEventHandler responseCallback);
        /// <summary>
        /// Both list-opening methods default bModal to false. The selection variant also takes a
        /// filter and hands the chosen entry to its callback.
        /// </summary>
        void ShortNoticeList(int practitionerPosition, bool bModal = false);
        void ShortNoticeListSelection(int practitionerPosition, SelectionFilter filter, DelegateSelectEntryResponseEventHandler responseCallback, bool bModal = false);
        /// <summary>
        /// The recall methods are asynchronous and return their result instead of calling back.
        /// </summary>
        Task<IEnumerable<RecallEntry>> GetRecallEntriesAsync(int patientId);
        Task<bool> SetAppointmentToRecallEntryAsync(RecallEntry entry, DateTime appointmentDate_locale, int duration_min, int fauteuilIndex);
        RecallProcess CloseTreatementPlan(int practitionerPosition, int patientId);
        bool AssignAppointementToPatientAndSwitchStatus(int patientId, bool inPractice);
    }
}
