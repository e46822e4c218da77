/*
 * Converts between an "act, minutes" text and an AgendaCouleurActe, taking the color from a
 * separate string and dropping it again when writing back.
 */
using System;
using PeltaTro.EntitiesV3;

namespace CaldelixNetLib.Converter
{
    public class CouleurActeConverter
    {
        public static bool TryParse(string strColor, string? strCouleurActe, out AgendaCouleurActe? couleurActe)
        {
            couleurActe = null;
            if (string.IsNullOrWhiteSpace(strCouleurActe))
                return false;

            try
            {
                // "Visit, 30" gives Acte "Visit" and 30 minutes; parts beyond the second are
                // ignored, while a missing or non-numeric duration, or a null FromColor result,
                // throws and yields false.
                var parts = strCouleurActe!.Split(new char[] { ',' });
                couleurActe = new AgendaCouleurActe()
                {
                    Color = AgendaCouleurV3.FromColor(strColor)!.Name,
                    Acte = parts[0].Trim(),
                    Duration_minute = int.Parse(parts[1].Trim())
                };

                return true;
            }
            catch
            {
                return false;
            }
        }

        public static string? ToString(AgendaCouleurActe? couleurActe)
        {
            if (couleurActe == null)
                return null;

            // Produces the shape TryParse reads, without the color.
            return String.Format("{0}, {1}", couleurActe.Acte, couleurActe.Duration_minute);
        }
    }
}
