/*
 * Pairs an appointment with its patient and optional recall settings, and compares appointments
 * through the composite id returned by GetRdvID. Two appointments share a schedule when date,
 * cabinet and chair match; equality also requires the same client number and the same last and
 * first names, compared case-insensitively with the invariant culture.
 */
using System;
using PeltaTro.EntitiesV3;
using PeltaTro.Extensions;

namespace PeltaTro.ComposedModel
{
    /// <summary>
    /// Recall settings; the date is named as local time.
    /// </summary>
    public class RecallParameters
    {
        public DateTime RecallDate_locale { get; set; }

        public int Color { get; set; }

        public int Duration_minute { get; set; }

        public string Note { get; set; }
    }

    public class EnhancedRdvWithPatient
    {
        public PeltaTro.EntitiesV3.Rdv Rdv { get; set; }

        public PeltaTro.EntitiesV3.PatientV3 Patient { get; set; }

        public RecallParameters RecallParam { get; set; }

        /// <summary>
        /// Compares only the schedule slot of e.Rdv; e must not be null.
        /// </summary>
        public bool IsSameScheduleThen(EnhancedRdvWithPatient e)
        {
            return IsSameScheduleThen(e.Rdv);
        }

        public bool IsSameScheduleThen(Rdv r)
        {
            var myRdv = Rdv.GetRdvID();
            var tRdv = r.GetRdvID();

            return IsSameSchedule(myRdv, tRdv);
        }

        /// <summary>
        /// Example: two appointments on the same date in cabinet 1, chair 2 give true even when
        /// their patients differ.
        /// </summary>
        private static bool IsSameSchedule(Extensions.AgendaRdvComposedId rdvId1, Extensions.AgendaRdvComposedId rdvId2)
        {
            if (rdvId1.DateRdv == rdvId2.DateRdv && rdvId1.NumeroCabinet == rdvId2.NumeroCabinet && rdvId1.NumeroFauteuil == rdvId2.NumeroFauteuil)
                return true;

            return false;
        }

        /// <summary>
        /// When e2 is null, the result is true only if e1 is null too. Otherwise a same slot with a
        /// different client number still gives false.
        /// </summary>
        public static bool operator ==(EnhancedRdvWithPatient e1, EnhancedRdvWithPatient e2)
        {
            if (ReferenceEquals(e2, null))
                return ReferenceEquals(e1, null);

            var myRdv = e1.Rdv.GetRdvID();
            var tRdv = e2.Rdv.GetRdvID();

            if (IsSameSchedule(myRdv, tRdv)
                && myRdv.NumeroClient == tRdv.NumeroClient && myRdv.NomClient.Equals(tRdv.NomClient, System.StringComparison.InvariantCultureIgnoreCase)
                && myRdv.PrenomClient.Equals(tRdv.PrenomClient, System.StringComparison.InvariantCultureIgnoreCase))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Negation of ==: true when the schedule, the patient number or a name
        /// differs.
        /// </summary>
        public static bool operator !=(EnhancedRdvWithPatient e1, EnhancedRdvWithPatient e2)
        {
            if (ReferenceEquals(e2, null))
                return !ReferenceEquals(e1, null);

            var myRdv = e1.Rdv.GetRdvID();
            var tRdv = e2.Rdv.GetRdvID();

            // Written out as the logical negation of ==, field by field, rather than by calling
            // ==.
            if (myRdv.DateRdv != tRdv.DateRdv || myRdv.NumeroCabinet != tRdv.NumeroCabinet || myRdv.NumeroFauteuil != tRdv.NumeroFauteuil
                || myRdv.NumeroClient != tRdv.NumeroClient
                || !myRdv.NomClient.Equals(tRdv.NomClient, System.StringComparison.InvariantCultureIgnoreCase)
                || !myRdv.PrenomClient.Equals(tRdv.PrenomClient, System.StringComparison.InvariantCultureIgnoreCase))
                return true;

            return false;
        }
    }
}
