/*
 * Fulfils the ICyvelixServerRelay and IHubRelay contracts by declaring the agenda, appointment,
 * patient and Btrieve-failure events and the On… handler methods a hub client calls. Every handler
 * body is empty, so an incoming call returns at once, nothing is logged or marshalled, and no
 * event is raised from here.
 */
using CalbeVo.Diagnostic;
using PeltaTro;
using PeltaTro.EntitiesV3;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.HubClients;
using System;

namespace ShortNoticeList.Presentation
{
    public class CyvelixServerRelay : ICyvelixServerRelay, IHubRelay
    {
        #region ICyvelixServerRelay Members

        /// <summary>
        /// Ten events are declared for the interface. C# lets only the declaring class raise an
        /// event, and no member here does, so delegates attached to any of them are not called
        /// through this relay.
        /// </summary>
        public event DelegateOnShowAgendaHandler ShowAgenda;
        public event DelegateOnAppointementCreatedHandler AppointementCreated;
        public event DelegateOnAppointementUpdatedHandler AppointementUpdated;
        public event DelegateOnStatusOfAppointementUpdatedHandler StatusOfAppointementUpdated;
        public event DelegateOnAppointementDeletedHandler AppointementDeleted;
        public event DelegateOnShowPatientFolderHandler ShowPatientFolder;
        public event DelegateOnPatientCreatedHandler PatientCreated;
        public event DelegateOnPatientUpdatedHandler PatientUpdated;
        public event DelegateOnPatientDeletedHandler PatientDeleted;
        public event DelegateOnBtrieveInitFailedHandler BtrieveInitializeFailed;

        public void OnAppointementCreated(object sender, Rdv appointement)
        {
        }

        public void OnAppointementDeleted(object sender, Rdv appointement)
        {
        }

        public void OnAppointementUpdated(object sender, Rdv oldAppointement, Rdv modifiedAppointement)
        {
        }

        public void OnBtrieveInitializeFailed(object sender, Guid machineId)
        {
        }

        public void OnOpenAgenda(object sender, uint practitionerPosition, Rdv preset, DateTime showDay, Guid? machineId)
        {
        }

        public void OnOpenPatientFolder(object sender, uint patientId, Guid? machineId)
        {
        }

        public void OnPatientCreated(object sender, uint patientId)
        {
        }

        public void OnPatientDeleted(object sender, uint patientId)
        {
        }

        /// <summary>
        /// Takes both the former and the new patient id, but like every other handler in this class
        /// it does nothing with its arguments.
        /// </summary>
        public void OnPatientUpdated(object sender, uint patientId, uint newPatientId)
        {
        }

        public void OnStatusOfAppointementUpdated(object sender, Rdv appointement, EnumRdvFlags oldStatus)
        {
        }

        #endregion
    }
}
