using System;

namespace PeltaTro.Agenda.Web.Procedures
{
    public  class SlotInformationParam
    {
        /// <summary>
        /// Start DateTime of the Slot, in the local timezone of user. proc slot_informations set the consultation start and end times from Cabinet database.
        /// </summary>
        public DateTime StartsAt_localtimezone { get; set; }

        /// <summary>
        /// End time of the slot
        /// </summary>
        public DateTime EndsAt_localtimezone { get; set; }

        /// <summary>
        /// Identifies the chair whose slot is being checked.
        /// </summary>
        public int FauteuilId { get; set; }
    }
}
