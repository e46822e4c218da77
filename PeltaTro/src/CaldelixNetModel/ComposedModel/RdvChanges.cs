/*
 * Carries appointment fields that are all nullable or references, so one instance can hold any
 * subset of status, date, duration, patient and observation values.
 */
using System;
using PeltaTro.EntitiesV3;

namespace PeltaTro.CaldelixNetModel.ComposedModel
{
    public class RdvChanges
    {
        public EnumRdvFlags? Status { get; set; }

        public DateTime? DateRdv { get; set; }

        public int? Duration_min { get; set; }

        public uint? PatientId { get; set; }

        public string PatientName { get; set; }

        public string PatientFirstName { get; set; }

        public string Observation { get; set; }
    }
}
