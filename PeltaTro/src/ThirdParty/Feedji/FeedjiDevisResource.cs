/*
 * Carries one devis header: patient and practitioner identifiers and position, office id, kind and
 * status codes, an error message, creation, update and devis dates, and its list of propositions;
 * it holds data only.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaTro.ThirdParty.Feedji
{
    public class FeedjiDevisResource
    {
        public int PractitionerPosition { get; set; }
        public int PatientId { get; set; }

        public int DevisId { get; set; }
        public string PractitionerFacturation { get; set; }
        public string PractitionerRPPS { get; set; }
        public string IdCabinet { get; set; }
        public int DevisKind { get; set; }
        public int Status { get; set; }
        public string ErrorMessage { get; set; }
        public DateTime CreatedAt_utc { get; set; }
        /// <summary>
        /// Only UpdatedAt_utc is nullable, so an unset update time reads as null, whereas
        /// CreatedAt_utc and DateDevis_locale read as DateTime.MinValue when never assigned.
        /// </summary>
        public DateTime? UpdatedAt_utc { get; set; }
        public DateTime DateDevis_locale { get; set; }
        public List<FeedjiDevisPropositionResource> Propositions { get; set; }
    }
}
