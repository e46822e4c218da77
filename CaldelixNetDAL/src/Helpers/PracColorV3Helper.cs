/*
 * Reads a practitioner's colours from the cabinet INI file chosen by practitioner position.
 * IniFile extracts a PratColorV3ForReading record, and the Fill extension scans its CabClr text
 * for RGB(r,g,b) groups, turning each into a Color. ReadPratColor lets any read or parse error
 * reach the caller. ReadPratColorOrDefault hides such errors and falls back to one default colour.
 */
using System.Linq;

using System.Collections.Generic;
using PeltaTro.EntitiesV3;
using System;
using CalbeVo.File;
using System.Text.RegularExpressions;
using CaldelixNetLib.Converter;
using CaldelixNetDAL;

namespace CaldelixNetDAL.Helpers
{
    public class PratColorV3Helper
    {
        #region methods

        public List<Color> ReadPratColor(int practitionerPosition)
        {
            return new IniFile(CaldelixNetDALManager.FILE_CABINET_INI(practitionerPosition))
                                   .Extract<PratColorV3ForReading>()
                                   .Fill()
                                   .ToList();
        }

        public List<Color> ReadPratColorOrDefault(int practitionerPosition)
        {
            List<Color> colors = null;
            try
            {
                // ToList runs the lazy Fill sequence here, so parse errors are raised inside the
                // try and not later.
                colors = new IniFile(CaldelixNetDALManager.FILE_CABINET_INI(practitionerPosition))
                                   .Extract<PratColorV3ForReading>()
                                   .Fill()
                                   .ToList();
            }
            catch { }

            // A failed read leaves colors null. Both that case and an empty list give a one-item
            // list from PratColorV3.GetDefault.
            if(colors == null || colors.Count == 0)
                colors = new Color[] { PratColorV3.GetDefault(practitionerPosition) }.ToList();

            return colors;
        } 
        #endregion
    }

    internal static class PracColorV3HelperExtensions
    {
        internal static IEnumerable<Color> Fill(this PratColorV3ForReading record)
        {
            // Example: "RGB(10,20,30) RGB(1,2,3)" gives two matches. Each part may have one to
            // three digits, and no 0–255 check is made.
            var regex = new Regex(@"RGB\((?<r>\d{1,3}),(?<g>\d{1,3}),(?<b>\d{1,3})\)");
            // A null record or null CabClr yields an empty sequence, which the OrDefault path
            // turns into the default colour.
            if (record != null && record.CabClr != null)
            {
                foreach (var e in regex.Matches(record.CabClr))
                {
                    yield return FromCabClrItem(e.ToString());
                }
            }
        }

        private static Color FromCabClrItem(string rgbFormatInDatabase)
        {
            // Strips the wrapper and splits the text, so "RGB(10,20,30)" becomes "10", "20" and
            // "30".
            var splited = rgbFormatInDatabase.Replace("RGB(", "")
                                             .Replace(")", "")
                                             .Split(',');
            return new Color
            {
                R = int.Parse(splited[0]),
                G = int.Parse(splited[1]),
                B = int.Parse(splited[2])
            };
        }
    }
}
