/*
 * Implements the server relay and hub relay interfaces without behaviour: it declares the agenda,
 * appointment, patient and Btrieve events those interfaces expose, but nothing in this class
 * raises them, and every On... method has an empty body.
 */
using PeltaTro.EntitiesV3;
using PeltaTro.Helpers;
using Cyvelix.Presentation.Helpers;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.HubClients;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Forms;
using Telerik.Windows.Controls.GridView;
using MessageBox = Telerik.Windows.Controls.RadWindow;

namespace LordaLin
{
    public class CyvelixServerRelay : ICyvelixServerRelay, IHubRelay
    {
        /// <summary>
        /// Handlers can be attached to these events, but no member of this class raises any of
        /// them, so attached handlers are not called through this class.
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

        /// <summary>
        /// Each On... callback returns immediately, so relaying an appointment or patient change
        /// through this instance has no effect and throws no exception.
        /// </summary>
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

        /// <summary>
        /// The agenda and folder requests accept a null machineId, but the empty bodies ignore
        /// every argument.
        /// </summary>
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

        public void OnPatientUpdated(object sender, uint patientId, uint newPatientId)
        {
        }

        public void OnStatusOfAppointementUpdated(object sender, Rdv appointement, EnumRdvFlags oldStatus)
        {
        }
    }
}
