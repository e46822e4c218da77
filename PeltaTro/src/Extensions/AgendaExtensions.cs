/*
 * Agenda helpers that turn special-day settings and the weekly schedule into per-day morning and
 * afternoon open flags. ExtractOpenAndClosedDaysFromConfiguration applies full closures, then
 * half-day closures, then openings to one date-keyed map. Later steps win, and GetWorkTimeByDay
 * fills in whichever half a list leaves unspecified. GetRdvID flattens an appointment into the id
 * that RdvExtension.IsEqual compares.
 */
using System;
using System.Collections.Generic;
using static System.DayOfWeek;
using System.Linq;

using PeltaTro.EntitiesV3;

namespace PeltaTro.Extensions
{
    /// <summary>
    /// Flattened identity of an appointment, built by GetRdvID and compared field by field in
    /// RdvExtension.IsEqual.
    /// </summary>
    public class AgendaRdvComposedId
    {
        public uint NumeroCabinet { get; set; }
        public byte NumeroFauteuil { get; set; }
        public uint NumeroClient { get; set; }
        public string NomClient { get; set; }
        public string PrenomClient { get; set; }
        public DateTime DateRdv { get; set; }
        public TimeSpan Duration { get; set; }

        #region Surcharges

        /// <summary>
        /// Prints every field on one line, with DateRdv and Duration in their default formats.
        /// </summary>
        public override string ToString()
        {
            return
                $"Rdv : {DateRdv}, Duree :{Duration}, Prat : {NumeroCabinet}, Fauteuil : {NumeroFauteuil}, Patient: {NumeroClient}-{NomClient}-{PrenomClient}";
        }

        #endregion
    }

    /// <summary>
    /// One calendar day with separate open flags for morning and afternoon.
    /// </summary>
    public class WorkDayAMandPM
    {
        public DateTime Day { get; set; }
        public bool OpenAM { get; set; }
        public bool OpenPM { get; set; }
    }

    /// <summary>
    /// Scheduled minutes for the morning and afternoon of a weekday, where zero means that half is
    /// closed or not set up.
    /// </summary>
    public class WorkTimeAMandPM
    {
        public double WorkTimeAM { get; set; }
        public double WorkTimePM { get; set; }
    }

    public static class AgendaExtensions
    {
        /// <summary>
        /// Builds the result in six passes over one dictionary: full closures, morning closures,
        /// afternoon closures, FerieOCour openings, morning openings, then afternoon openings. Each
        /// pass may overwrite the flags set before it.
        /// </summary>
        public static List<WorkDayAMandPM> ExtractOpenAndClosedDaysFromConfiguration(
            this AgendaSpecialDays specialDays, AgendaWorkTime workTime)
        {
            // Keyed by date with the time dropped via .Date, so a day named in several lists ends
            // up as a single entry that later passes amend.
            var dicDays = new Dictionary<DateTime, WorkDayAMandPM>();

            //Prepare list for closed day
            var FermeCompletList = new List<DateTime>();
            // The Prec, Cour and Suiv sets are each optional, and a missing set or a null Days is
            // skipped.
            if (specialDays.FeriePrec != null && specialDays.FeriePrec.Days != null)
            {
                FermeCompletList.AddRange(specialDays.FeriePrec.Days);
            }
            if (specialDays.FerieCour != null && specialDays.FerieCour.Days != null)
            {
                FermeCompletList.AddRange(specialDays.FerieCour.Days);
            }
            if (specialDays.FerieSuiv != null && specialDays.FerieSuiv.Days != null)
            {
                FermeCompletList.AddRange(specialDays.FerieSuiv.Days);
            }
            if (specialDays.CongePrec != null && specialDays.CongePrec.Days != null)
            {
                FermeCompletList.AddRange(specialDays.CongePrec.Days);
            }
            if (specialDays.CongeCour != null && specialDays.CongeCour.Days != null)
            {
                FermeCompletList.AddRange(specialDays.CongeCour.Days);
            }
            if (specialDays.CongeSuiv != null && specialDays.CongeSuiv.Days != null)
            {
                FermeCompletList.AddRange(specialDays.CongeSuiv.Days);
            }

            foreach (var fc in FermeCompletList)
            {
                // Full closures go first and overwrite any entry, closing both halves.
                dicDays[fc.Date] = new WorkDayAMandPM() {Day = fc.Date, OpenAM = false, OpenPM = false};
            }

            //Prepare list for Ferme le matin
            var FermeAMList = new List<DateTime>();
            if (specialDays.FermeAMPrec != null && specialDays.FermeAMPrec.Days != null)
            {
                FermeAMList.AddRange(specialDays.FermeAMPrec.Days);
            }
            if (specialDays.FermeAMCour != null && specialDays.FermeAMCour.Days != null)
            {
                FermeAMList.AddRange(specialDays.FermeAMCour.Days);
            }
            if (specialDays.FermeAMSuiv != null && specialDays.FermeAMSuiv.Days != null)
            {
                FermeAMList.AddRange(specialDays.FermeAMSuiv.Days);
            }

            foreach (var fc in FermeAMList)
            {
                // A new morning closure takes its afternoon from the weekly schedule. For example,
                // a Tuesday with 14:00 to 18:00 afternoon hours gives WorkTimePM 240, so OpenPM is
                // true. An existing entry only loses its morning.
                if (!dicDays.ContainsKey(fc.Date))
                {
                    dicDays[fc.Date] = new WorkDayAMandPM()
                    {
                        Day = fc.Date,
                        OpenAM = false,
                        OpenPM = workTime.GetWorkTimeByDay(fc.DayOfWeek).WorkTimePM > 0
                    };
                }
                else
                {
                    dicDays[fc.Date].OpenAM = false;
                }
            }

            //Prepare list for Ferme l'apres midi
            var FermePMList = new List<DateTime>();
            if (specialDays.FermePMPrec != null && specialDays.FermePMPrec.Days != null)
            {
                FermePMList.AddRange(specialDays.FermePMPrec.Days);
            }
            if (specialDays.FermePMCour != null && specialDays.FermePMCour.Days != null)
            {
                FermePMList.AddRange(specialDays.FermePMCour.Days);
            }
            if (specialDays.FermePMSuiv != null && specialDays.FermePMSuiv.Days != null)
            {
                FermePMList.AddRange(specialDays.FermePMSuiv.Days);
            }

            foreach (var fc in FermePMList)
            {
                // Mirrors the morning case: a new entry's morning follows the weekly schedule,
                // while an existing entry only loses its afternoon.
                if (!dicDays.ContainsKey(fc.Date))
                {
                    dicDays[fc.Date] = new WorkDayAMandPM()
                    {
                        Day = fc.Date,
                        OpenAM = workTime.GetWorkTimeByDay(fc.DayOfWeek).WorkTimeAM > 0,
                        OpenPM = false
                    };
                }
                else
                {
                    dicDays[fc.Date].OpenPM = false;
                }
            }

            //Prepare list for Ouvert la journée (le midi et matin)
            if (specialDays.FerieOCour != null && specialDays.FerieOCour.Days != null)
            {
                // Only the current FerieOCour set is read, with no Prec or Suiv counterpart. It
                // opens both halves, overriding any closure above.
                foreach (var fc in specialDays.FerieOCour.Days)
                {
                    if (!dicDays.ContainsKey(fc.Date))
                    {
                        dicDays[fc.Date] = new WorkDayAMandPM() {Day = fc.Date, OpenAM = true, OpenPM = true};
                    }
                    else
                    {
                        dicDays[fc.Date].OpenAM = dicDays[fc.Date].OpenPM = true;
                    }
                }
            }

            //Prepare list for Ouvert le matin
            var OuvreAMList = new List<DateTime>();
            if (specialDays.OuvreAMPrec != null && specialDays.OuvreAMPrec.Days != null)
            {
                OuvreAMList.AddRange(specialDays.OuvreAMPrec.Days);
            }
            if (specialDays.OuvreAMCour != null && specialDays.OuvreAMCour.Days != null)
            {
                OuvreAMList.AddRange(specialDays.OuvreAMCour.Days);
            }
            if (specialDays.OuvreAMSuiv != null && specialDays.OuvreAMSuiv.Days != null)
            {
                OuvreAMList.AddRange(specialDays.OuvreAMSuiv.Days);
            }

            foreach (var fc in OuvreAMList)
            {
                // Openings run after every closure, so they win. A day in both CongeCour and
                // OuvreAMCour ends with OpenAM true and OpenPM false.
                if (!dicDays.ContainsKey(fc.Date))
                {
                    dicDays[fc.Date] = new WorkDayAMandPM()
                    {
                        Day = fc.Date,
                        OpenAM = true,
                        OpenPM = workTime.GetWorkTimeByDay(fc.DayOfWeek).WorkTimePM > 0
                    };
                }
                else
                {
                    dicDays[fc.Date].OpenAM = true;
                }
            }

            //Prepare list for Ouvert L'apres midi
            var OuvrePMList = new List<DateTime>();
            if (specialDays.OuvrePMPrec != null && specialDays.OuvrePMPrec.Days != null)
            {
                OuvrePMList.AddRange(specialDays.OuvrePMPrec.Days);
            }
            if (specialDays.OuvrePMCour != null && specialDays.OuvrePMCour.Days != null)
            {
                OuvrePMList.AddRange(specialDays.OuvrePMCour.Days);
            }
            if (specialDays.OuvrePMSuiv != null && specialDays.OuvrePMSuiv.Days != null)
            {
                OuvrePMList.AddRange(specialDays.OuvrePMSuiv.Days);
            }

            foreach (var fc in OuvrePMList)
            {
                // A new afternoon opening takes its morning from the weekly schedule, as the
                // morning case does for afternoons.
                if (!dicDays.ContainsKey(fc.Date))
                {
                    dicDays[fc.Date] = new WorkDayAMandPM()
                    {
                        Day = fc.Date,
                        OpenAM = workTime.GetWorkTimeByDay(fc.DayOfWeek).WorkTimeAM > 0,
                        OpenPM = true
                    };
                }
                else
                {
                    dicDays[fc.Date].OpenPM = true;
                }
            }


            // Only dates named in some special list are returned, so ordinary days are absent. The
            // list is not sorted by date.
            return dicDays.Values.ToList();
        }

        /// <summary>
        /// Turns the weekly setup for one weekday into open minutes per half-day. The special-day
        /// method uses it to decide the half that a list leaves unspecified.
        /// </summary>
        public static WorkTimeAMandPM GetWorkTimeByDay(this AgendaWorkTime workTime, DayOfWeek dayOfWeek)
        {
            AgendaWorkDay day;
            switch (dayOfWeek)
            {
                case Sunday:
                    day = workTime.Sunday;
                    break;
                case Monday:
                    day = workTime.Monday;
                    break;
                case Tuesday:
                    day = workTime.Tuesday;
                    break;
                case Wednesday:
                    day = workTime.Wednesday;
                    break;
                case Thursday:
                    day = workTime.Thursday;
                    break;
                case Friday:
                    day = workTime.Friday;
                    break;
                case Saturday:
                    day = workTime.Saturday;
                    break;
                // Reached only for values outside the seven named days, which then read Monday's
                // setup.
                default:
                    day = workTime.Monday;
                    break;
            }

            var value = new WorkTimeAMandPM();
            // A missing day setup or a closed half leaves that half at zero minutes, which callers
            // treat as closed.
            if (day != null)
            {
                if (day.IsOpenAM)
                {
                    // For example, open 08:30 and close 12:00 gives 210 minutes. A close at or
                    // before the open time gives zero or less, which the > 0 checks also read as
                    // closed.
                    value.WorkTimeAM = (day.CloseAtAM - day.OpenAtAM).TotalMinutes;
                }
                if (day.IsOpenPM)
                {
                    value.WorkTimePM = (day.CloseAtPM - day.OpenAtPM).TotalMinutes;
                }
            }
            return value;
        }

        /// <summary>
        /// Builds the id of an appointment; Duree is read as whole minutes.
        /// </summary>
        public static AgendaRdvComposedId GetRdvID(this Rdv rdv)
        {
            // For example, a Duree of 45 gives a Duration of 00:45:00.
            return new AgendaRdvComposedId()
            {
                DateRdv = rdv.DateRdv,
                NomClient = rdv.NomClient,
                NumeroCabinet = rdv.NumeroCabinet,
                NumeroClient = rdv.NumeroClient,
                NumeroFauteuil = rdv.NumeroFauteuil,
                PrenomClient = rdv.PrenomClient,
                Duration = new TimeSpan(0, rdv.Duree, 0)
            };
        }
    }
}
