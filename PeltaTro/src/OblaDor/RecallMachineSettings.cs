/*
 * Settings keyed by a Guid for the waiting room: shown at startup by default, a practitioner list
 * kept as JSON text, a dock position that defaults to None, and an optional user profile.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.OblaDor
{
    public class RecallMachineSettings:BaseModel
    {
        public Guid RecallMachineSettingsId { get; set; }
        public bool ShowWaitingRoomAtStartup { get; set; } = true;
        public string ShowThesePractitionersInWaitingRoom_json { get; set; }
        public EDockablePosition WaitingRoomDockPosition { get; set; } = EDockablePosition.None;
        public EUserProfile? UserProfile { get; set; }

      
    }
}
