/*
 * Decides whether an appointment's patient stays in the waiting room. The window defaults to 30
 * minutes, and appointments flagged Honore or NonHonore are excluded.
 */
using System;

using PeltaTro.EntitiesV3;

namespace PeltaTro.Extensions
{
    public static class WaitingRoomExtension
    {
        public static bool IsInWaitingRoomTargetedTime(this Rdv rdv, TimeSpan? time = null)
        {
            if (!time.HasValue)
            {
                time = TimeSpan.FromMinutes(30);
            }
            // True from the moment DateRdv minus the window reaches now, past appointments
            // included. For example, a 10:00 appointment qualifies from 09:30 on.
            DateTime? dt = rdv.DateRdv - time;
            DateTime dt2 = DateTime.Now;
            return dt <= dt2;
        }

        public static bool PatientShouldBekeptInWaitingRoom(this Rdv rdv, TimeSpan? time = null)
        {
            if (!time.HasValue)
            {
                time = TimeSpan.FromMinutes(30);
            }
            return rdv.IsInWaitingRoomTargetedTime(time)
                && (rdv.RdvFlags & EnumRdvFlags.NonHonore) != EnumRdvFlags.NonHonore
                && (rdv.RdvFlags & EnumRdvFlags.Honore) != EnumRdvFlags.Honore;
        }
    }
}
