/*
 * Record deriving from WebBaseModel for one SMS tied to a Praticien. It holds a remote id, an
 * ESmsStatus, an ESmsNature, a delay in hours and a send time carried in SendAt_utc.
 */
using System;

namespace PeltaTro.Agenda.Web
{
    public class SmsItem : WebBaseModel
    {
        public SmsItem() { }


        public int SmsItemId { get; set; }
        public string RemoteId { get; set; }
        public int PraticienId { get; set; }
        public virtual Praticien Praticien { get; set; }
        public ESmsStatus Status { get; set; }
        public int DelayBeforeEvent_hour { get; set; }
        public DateTime SendAt_utc { get; set; }
        public ESmsNature Nature { get; set; }
        public string SmsExterneId { get; set; }
    }
}
