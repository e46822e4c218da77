using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using PeltaTro.EntitiesV3;

namespace PeltaTro.OblaDor
{
    #region RecallSettings
    /// <summary>
    /// Recall configuration for the office or for one practitioner. The uint delays cannot be
    /// negative; the initializers give the defaults a new row gets before any value is read back.
    /// </summary>
    public class RecallSettings : BaseModel
    {
        #region Constructor
        /// <summary>
        /// The collection is created here so that a new instance can take ContactPoints right away
        /// without a null check.
        /// </summary>
        public RecallSettings()
        {
            ContactPoints = new List<ContactPoint>();
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Key of the settings row. PractitionerPosition is separate from it and uses -1 for
        /// office-level settings.
        /// </summary>
        public int RecallSettingsId { get; set; }

        /// <summary>
        /// The index of the practitionner which is linked to this recall's setting configuraiton. A -1 value means that those settings are configured at the office level.
        /// </summary>
        public int PractitionerPosition { get; set; }

        /// <summary>
        /// Tells if the recall automation should be `On` or `Off`.
        /// </summary>
        public bool ActivateRecallAutomation { get; set; }

        /// <summary>
        /// The minimum delay we wait before getting a patient out of a recall. This delay is in month and is part of the "recall rules". Default value is 1.
        /// </summary>
        public uint MinDelayToGetIntoRecall_month { get; set; } = 1;

        /// <summary>
        /// The maximum delay we wait before forcing a patient into a recall. This delay is in month and is part of the "recall rules". Default value is 12.
        /// </summary>
        public uint MaxDelayToGetIntoRecall_month { get; set; } = 12;

        /// <summary>
        /// The delay, in minutes, after which an appointment is considered missed if the patient doesn't attend. Can be null.
        /// </summary>
        public Nullable<uint> AfterWhichTimeAppointementIsMissedIfPatientDoesntAttend_minutes { get; set; }

        /// <summary>
        /// When a patient enters the waiting room of the office, we can warn the dentist that a patient is waiting for him. This value tells the max delta, in minute, between now and the current appointment.  Default value is 30.
        /// </summary>
        public uint ShowInWaitingRoomBeforeAppointment_minutes { get; set; } = 30;

        /// <summary>
        /// If we want to automaticaly place patient in recall, we need to select a default subyype of recall for any patients. This property store it. Can be null if there is not default value.
        /// </summary>
        public Nullable<EAgendaColor> RecallDefaultType { get; set; }

        /// <summary>
        /// Some ContactPoint have a less near apearance in time (see $Row.DateTime field). If the most recent ContactPoint of a patient is older than this delay for ALL his ContactPoints, this patient shouldn't be considered valid for a recall. Default is 120.
        /// </summary>
        public uint DurationUnderWhichContactMethodAreConsideredValid_days { get; set; } = 120;

        /// <summary>
        /// If we automatically create an appointment because we move a patient into recall, we need to define a default due time. This value tell us that default due time in months. Default value is 6.
        /// </summary>
        public uint RecallDefaultDueTime_month { get; set; } = 6;

        /// <summary>
        /// If we automatically create an appointment because we move a patient into recall, we need to define a default durée. This value tell us that default duration of the appointment in minutes. Default value is 15.
        /// </summary>
        public uint RecallDefaultDuration_minutes { get; set; } = 15;

        /// <summary>
        /// The last time the automaticRecall feature has been forced to reinitalise itself. This could occur in case of corrupted datas.
        /// </summary>
        public Nullable<DateTime> LastForcedInitialisation { get; set; }

        /// <summary>
        /// The way a recall is managed (either using the UI either using an automatic rule base)
        /// </summary>
        public ERecallManagementType RecallManagementType { get; set; } = ERecallManagementType.UI;

        #region Navigation Properties
        /// <summary>
        /// Marked virtual so the persistence layer can load the contact points lazily. A fresh
        /// instance starts with an empty list, not null.
        /// </summary>
        public virtual ICollection<ContactPoint> ContactPoints { get; set; }

        #endregion Navigation Properties

        #endregion Properties
    }

    #endregion RecallSettings
}
