/*
 * Holds the progress of one processing run keyed by a Guid: how many patients are done out of a
 * total, local start and optional finish times, and an error message; it is data only.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.Serialization.Json;
using PeltaTro.Extensions;
using PeltaTro.OblaDor;
using Newtonsoft.Json;

namespace PeltaTro.Sms
{
    [System.Diagnostics.DebuggerDisplay("ActivPatientId = {ActivPatientId}, StartedAt = {StartedAt_locale}")]
    public class ActivPatientProgression
    {
        public Guid ActivPatientId { get; set; }
        public int PatientsAlreadyProcessed { get; set; }
        public int TotalPatientsToProcess { get; set; }
        public DateTime StartedAt_locale { get; set; }
        /// <summary>
        /// Nullable, so an unset finish time reads as null, whereas StartedAt_locale is
        /// non-nullable and reads as DateTime.MinValue if never assigned.
        /// </summary>
        public DateTime? FinishedAt_locale { get; set; }
        public string ErrorMessage { get; set; }
    }
}
