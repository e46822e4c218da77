/*
 * Packs the JaRdvStatus flags of an appointment event into a status byte and back: 0x02 missed,
 * 0x08 excused (always together with 0x02), 0x04 arrived, 0x10 From3PD, 0x20 honored. A null
 * status gives 0, and 0 decodes to null.
 */
using PeltaTro.Agenda.Web;

namespace PeltaTro.Extensions
{
    public static class RdvStatusExtension
    {
        public static byte ToStatusCode(this RdvEvenement ev)
        {
            byte code = 0;
            if (ev.RdvStatus.HasValue)
            {
                if (ev.RdvStatus.Value.HasFlag(JaRdvStatus.From3PD))
                    code |= 0x10;
                // Only one of excused, missed or arrived is encoded, checked in that order, and
                // Honored suppresses the first two; for example, Missed|Honored gives 0x20, which
                // decodes to Honored alone.
                if (ev.RdvStatus.Value.HasFlag(JaRdvStatus.Excused) && !ev.RdvStatus.Value.HasFlag(JaRdvStatus.Honored))
                {
                    code |= 0x02;
                    code |= 0x08;
                }
                else if (ev.RdvStatus.Value.HasFlag(JaRdvStatus.Missed) && !ev.RdvStatus.Value.HasFlag(JaRdvStatus.Honored))
                    code |= 0x02;
                else if (ev.RdvStatus.Value.HasFlag(JaRdvStatus.Arrived))
                    code |= 0x04;
                if (ev.RdvStatus.Value.HasFlag(JaRdvStatus.Honored))
                    code |= 0x20;
            }

            return code;
        }

        public static JaRdvStatus? ToRdvStatus(this byte statusCode)
        {
            JaRdvStatus? rdvStatus = null;
            // Arrived (0x04) takes precedence; otherwise 0x08 overrides 0x02, so Excused alone
            // comes back as Missed|Excused.
            if ((statusCode & 0x04) == 0x04)
                rdvStatus = JaRdvStatus.Arrived;
            else
            {
                if ((statusCode & 0x02) == 0x02)
                    rdvStatus = JaRdvStatus.Missed;
                if ((statusCode & 0x08) == 0x08)
                    rdvStatus = JaRdvStatus.Missed | JaRdvStatus.Excused;
            }
            if ((statusCode & 0x10) == 0x10)
                rdvStatus = rdvStatus == null ? JaRdvStatus.From3PD : rdvStatus | JaRdvStatus.From3PD;
            if ((statusCode & 0x20) == 0x20)
                rdvStatus = rdvStatus == null ? JaRdvStatus.Honored : rdvStatus | JaRdvStatus.Honored;

            return rdvStatus;
        }
    }
}
