/*
 * Converts agenda working-day and special-day settings between their text form and AgendaWorkDay
 * and SpecialDays objects. A working day is six comma-separated fields: morning opening time,
 * morning state, morning closing time, then the same three for the afternoon. Times are written
 * like 8h30, and states are Ouvert or Fermé. Special days are comma-separated codes made of the
 * day of the year plus a two-digit year, given singly or as dash ranges. The ToString overloads
 * produce the same forms that TryParse reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using System.Linq;

using PeltaTro.EntitiesV3;

namespace CaldelixNetLib.Converter
{
    public class WorkTimeConverter
    {
        /// <summary>
        /// Any parse error, including fewer than six fields or an unknown state word, is caught and
        /// returns false. workDay then stays null, since it is assigned only after every field has
        /// parsed, and any extra fields are ignored.
        /// </summary>
        public static bool TryParse(string strWorkday, out AgendaWorkDay workDay)
        {
            workDay = null;

            if (string.IsNullOrWhiteSpace(strWorkday))
            {
                return false;
            }

            try
            {
                string[] fields = strWorkday.Split(',');
                
                // For example, "8h30, Ouvert, 12h00, 14h00, Fermé, 18h00" gives a morning open
                // from 08:30 to 12:00 and an afternoon closed from 14:00 to 18:00.
                workDay = new AgendaWorkDay()
                {
                    OpenAtAM = DateTime.ParseExact(fields[0].Trim(), "H\\hmm", CultureInfo.InvariantCulture).TimeOfDay,
                    CloseAtAM = DateTime.ParseExact(fields[2].Trim(), "H\\hmm", CultureInfo.InvariantCulture).TimeOfDay,
                    IsOpenAM = OpenOrCloseStr(fields[1]),
                    OpenAtPM = DateTime.ParseExact(fields[3].Trim(), "H\\hmm", CultureInfo.InvariantCulture).TimeOfDay,
                    CloseAtPM = DateTime.ParseExact(fields[5].Trim(), "H\\hmm", CultureInfo.InvariantCulture).TimeOfDay,
                    IsOpenPM = OpenOrCloseStr(fields[4])
                };
                
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fills SpecialDays with every date named in strSpecialDays. On failure, workDay may
        /// already hold an object with the days added before the error, so success is told by the
        /// return value, not the out value.
        /// </summary>
        public static bool TryParse(string strSpecialDayKind, string strSpecialDays, out SpecialDays workDay)
        {
            workDay = null;

            if (strSpecialDays == null)
            {
                return false;
            }

            try
            {
                workDay = new SpecialDays
                {
                    Days = new List<DateTime>(), //our result
                    Kind = AgendaSpecialDays.Parse(strSpecialDayKind)
                };
                // Items with more than one dash are skipped. An empty item, such as the one from
                // an empty string, throws in SpecialDayToDateTime and makes the whole call return
                // false.
                foreach (var day in strSpecialDays.Split(','))
                {
                    string[] dayStr = day.Split('-');
                    DateTime lo = default(DateTime);
                    DateTime? hi = null;
                    if (dayStr.Length == 2)
                    {
                        lo = SpecialDayToDateTime(dayStr[0]);
                        hi = SpecialDayToDateTime(dayStr[1]);
                    }
                    else if (dayStr.Length == 1)
                    {
                        lo = SpecialDayToDateTime(dayStr[0]);
                    }
                    else
                    {
                        continue;
                    }

                    if (hi != null)
                    {
                        // Reversed ranges are swapped, so 3824-3624 yields the same three days as
                        // 3624-3824.
                        if (lo > hi)
                        {
                            DateTime tmp = lo;
                            lo = hi.Value;
                            hi = tmp;
                        }
                    }

                    // For a single day the loop runs once, because of the datetime == lo
                    // condition, while a range includes both of its ends.
                    for (DateTime datetime = lo; hi != null ? (datetime <= hi) : (datetime == lo); datetime += TimeSpan.FromDays(1))
                    {
                        workDay.Days.Add(datetime);
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Splits a code into the day of the year and a two-digit year. For example, "3624" gives
        /// year 24, mapped to 2024, and day 36, which is 5 February. Years above 80 map to the
        /// 1900s and the rest to the 2000s, and the leading spaces left by ", " separators are
        /// accepted by int.Parse.
        /// </summary>
        private static DateTime SpecialDayToDateTime(string specialDay)
        {
            int year = int.Parse(specialDay.Substring(specialDay.Length - 2));
            int realYear = (year > 80 ? 1900 : 2000) + year;
            int dayOfYear = int.Parse(specialDay.Substring(0, specialDay.Length - 2));

            return new DateTime(realYear, 1, 1).AddDays(dayOfYear - 1);
        }

        public static string ToString(AgendaWorkDay workday)
        {
            if (workday == null)
            {
                return null;
            }

            // The leading space and the ", " separators are trimmed again by TryParse, and hours
            // are written with two digits, as in 08h30.
            return " " + workday.OpenAtAM.ToString(@"hh\hmm") + ", " + OpenOrCloseVerb(workday.IsOpenAM)
                + ", " + workday.CloseAtAM.ToString(@"hh\hmm") + ", " +
                workday.OpenAtPM.ToString(@"hh\hmm") + ", " + OpenOrCloseVerb(workday.IsOpenPM)
                + ", " + workday.CloseAtPM.ToString(@"hh\hmm");
        }

        public static Dictionary<string, string> ToString(SpecialDays sp)
        {
            var jours = new Dictionary<string, string>();

            if (sp.Days != null && sp.Days.Count > 0)
            {
                // The time of day is dropped and duplicates are removed so that runs can be found
                // by comparing adjacent dates.
                var days = sp.Days.Select(x => x.Date).Distinct().OrderBy(x => x).ToList();

                jours["prec"] = jours["cour"] = jours["suiv"] = "";
                int i;
                for (i = 0; i < days.Count; i++)
                {
                    var startdt = days[i];
                    DateTime? stopdt = null;

                    // A run grows while the next date is the following day in the same year, so
                    // this loop never carries a run across a year boundary.
                    while ((i < days.Count - 1) && days[i].AddDays(1) == days[i + 1] && startdt.Year == days[i + 1].Year)
                    {
                        stopdt = days[i + 1];
                        i++;
                    }

                    if(stopdt.HasValue)
                    {
                        // A run can stop only because of the year change, with a run ending 31
                        // December followed by 1 January. In that case its stop is moved to that 1
                        // January, which also starts the next run.
                        if(i < days.Count - 1 && stopdt.Value.AddDays(1) == days[i + 1])
                        {
                            stopdt = stopdt.Value.AddDays(1);
                        }
                    }

                    // The day of the year is not zero-padded: 5 January 2024 gives "524", and 5 to
                    // 7 February 2024 gives "3624-3824".
                    var str = string.Format("{0}{1}", startdt.DayOfYear, startdt.ToString("yy")) + (stopdt == null ? ", " : string.Format("-{0}{1}, ", stopdt.Value.DayOfYear, stopdt.Value.ToString("yy")));
                    // Runs are sorted into buckets by start year relative to the current year:
                    // previous, current and next. A run starting in any other year is dropped.
                    if (startdt.Year == DateTime.Now.Year - 1)
                    {
                        jours["prec"] += str;
                    }
                    else if (startdt.Year == DateTime.Now.Year)
                    {
                        jours["cour"] += str;
                    }
                    else if (startdt.Year == DateTime.Now.Year + 1)
                    {
                        jours["suiv"] += str;
                    }
                }

                // Each non-empty bucket ends with ", ", which is removed here, and empty buckets
                // stay empty strings. When Days is null or empty, the dictionary has no keys at
                // all.
                if (jours["prec"].Length > 2)
                {
                    jours["prec"] = jours["prec"].Remove(jours["prec"].Length - 2);
                }

                if (jours["cour"].Length > 2)
                {
                    jours["cour"] = jours["cour"].Remove(jours["cour"].Length - 2);
                }

                if (jours["suiv"].Length > 2)
                {
                    jours["suiv"] = jours["suiv"].Remove(jours["suiv"].Length - 2);
                }
            }

            return jours;
        }

        private static bool OpenOrCloseStr(string openOrClose)
        {
            // Only the exact words, after trimming, are accepted. Anything else throws, which
            // TryParse turns into false.
            if (openOrClose.Trim() == OpenOrCloseVerb(true))
            {
                return true;
            }
            else if (openOrClose.Trim() == OpenOrCloseVerb(false))
            {
                return false;
            }

            throw new Exception("Paramètre 'IsOpenAM' invalide");
        }

        private static string OpenOrCloseVerb(bool isOpen)
        {
            return isOpen ? "Ouvert" : "Fermé";
        }
    }
}
