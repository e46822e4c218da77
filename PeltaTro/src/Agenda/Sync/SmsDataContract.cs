/*
 * Converts SMS items between SmsItem and a sync contract through explicit casts that return null
 * for null input or when FillWith or Fill reports false. The status travels as a byte, through
 * ToCyvelixStatusCode outbound and FromCyvelixStatusCode inbound. Inbound, the nature is derived
 * from PatientId. SyncId gives each message a byte-array key. It is the SmsItemId alone when set;
 * otherwise it combines patient, chair, practitioner and appointment ticks, with the patient's
 * names added when there is no patient id.
 */
using PeltaTro.Agenda.Web;
using PeltaTro.Extensions;
using PeltaTro.Helpers;
using System;
using System.Numerics;
using System.Runtime.Serialization;
using System.Text;

namespace PeltaTro.Agenda.Sync
{
    [WSFSchema(index: 0, uri: null, prefix: null, usize: 10, tsize: 0)]
    [RestSyncSourceRoute(uri: "api/Sms")]
    [MetaReplicaName("Business.Data.Sync.Helpers.SmsDataChannelProvider")]
    public class SmsDataContract : BaseDataContract
    {
        [DataMember]
        public int SmsItemId { get; set; }

        [DataMember]
        public string RemoteId { get; set; }

        /// <summary>
        /// O unique to a 3rd PD instance
        /// </summary>
        [WSFSchemaConversion(1, typeof(Byte[]), 54)]
        public byte[] SyncId
        {
            get
            {
                BigInteger id = default(BigInteger);
                // A nonzero SmsItemId alone decides the key, e.g. 55 gives the single byte 0x37;
                // names, patient and time are ignored.
                if (this.SmsItemId != default(int))
                {
                    id = new BigInteger(this.SmsItemId);
                }
                else
                {
                    // Without a patient id, the first 20 UTF-8 bytes of the last name and first
                    // name are prepended as two 160-bit blocks. The length is counted in
                    // bytes, so multi-byte text may be cut inside a character.
                    if (this.PatientId == null || this.PatientId == default(int))
                    {
                        var padding = new byte[20];
                        if (!String.IsNullOrEmpty(this.PatientLastName))
                        {
                            var lastNameBytes = Encoding.UTF8.GetBytes(this.PatientLastName);
                            Array.Copy(lastNameBytes, padding, Math.Min(lastNameBytes.Length, 20));
                            id = new BigInteger(padding);
                            // Clearing the buffer lets the same 20-byte array be reused for the
                            // first name. The block stays all zero when the first name is empty.
                            Array.Clear(padding, 0, padding.Length);
                        }
                        if (!String.IsNullOrEmpty(this.PatientFirstName))
                        {
                            var firstNameBytes = Encoding.UTF8.GetBytes(this.PatientFirstName);
                            Array.Copy(firstNameBytes, padding, Math.Min(firstNameBytes.Length, 20));
                        }
                        id = (id << 160) | new BigInteger(padding);
                    }

                    // A null PatientId contributes 0, so null and 0 both lead to the name blocks
                    // and give the same 32 bits here.
                    id = ((id << 32) | ((this.PatientId == null) ? 0 : ((int)this.PatientId)));
                    id = (id << 8) | (byte)this.FauteuilId;
                    id = (id << 8) | (byte)this.PraticienId;
                    // Rdv.Ticks fills the low 64 bits. Example: PatientId 12, chair 1 and
                    // practitioner 2 give 0x0C0102 above the ticks, with no name blocks because 12
                    // is nonzero. Chair and practitioner keep only their low byte.
                    id = (id << 64) | (UInt64)this.Rdv.Ticks;
                }
                return id.ToByteArray();
            }
        }

        [WSFSchemaConversion(3, typeof(UInt16))]
        [DataMember]
        public int PraticienId { get; set; }

        [WSFSchemaConversion(2, typeof(UInt32))]
        [DataMember]
        public int? PatientId { get; set; }

        /// <summary>
        /// N PeltaTro.Agenda.Web.ESmsStatus
        /// </summary>
        [WSFSchemaConversion(6, typeof(Byte))]
        [DataMember]
        public Byte CyvelixEncodedStatus { get; set; }

        [DataMember]
        public int DelayBeforeEvent_hour { get; set; }

        [WSFSchemaConversion(7, typeof(UInt64))]
        [DataMember]
        public DateTime SendAt_utc { get; set; }

        public Web.ESmsNature Nature { get; set; }

        [DataMember]
        public string SmsExterneId { get; set; }

        [WSFSchemaConversion(8, typeof(string), 20)]
        [DataMember]
        public string PatientLastName { get; set; }

        [WSFSchemaConversion(9, typeof(string), 20)]
        [DataMember]
        public string PatientFirstName { get; set; }

        [WSFSchemaConversion(5, typeof(Byte))]
        [DataMember]
        public int FauteuilId { get; set; }
        // chair concept not wellknown in api : they submit a rdv datetime and the practician

        [WSFSchemaConversion(4, typeof(UInt64))]
        [DataMember]
        public DateTime Rdv { get; set; }

        [WSFSchemaConversion(10, typeof(string), 20)]
        [DataMember]
        public string Telephone { get; set; }

        public static explicit operator SmsDataContract(SmsItem sms)
        {
            if (sms == null)
                return null;

            // When Praticien is null, the practitioner defaults to 0 here, not -1 as in the other
            // contracts' casts.
            int practId = 0;
            if (sms.Praticien != null)
            {
                practId = sms.Praticien.IndexPraticienCabinet;
            }

            var dc = new SmsDataContract()
            {
                // Extension
                SmsItemId = sms.SmsItemId,
                RemoteId = sms.RemoteId,
                PraticienId = practId,
                CyvelixEncodedStatus = sms.Status.ToCyvelixStatusCode(),
                DelayBeforeEvent_hour = sms.DelayBeforeEvent_hour,
                SendAt_utc = sms.SendAt_utc,
                SmsExterneId = sms.SmsExterneId
, };

            // A false result from FillWith makes the cast return null even for a non-null SmsItem.
            if (!dc.FillWith(sms))
                return null;

            return dc;
        }

        public static explicit operator SmsItem(SmsDataContract sms)
        {
            if (sms == null)
                return null;

            // NONE is always replaced. A PatientId above 0 gives REMINDER; null, 0 or a negative
            // id gives FIRST_DATE. MULTICRITERIA is not produced here.
            var nature = ESmsNature.NONE;
            if (sms.PatientId != null && sms.PatientId > 0)
                nature = ESmsNature.REMINDER;
            else
                nature = ESmsNature.FIRST_DATE;

            // PraticienId is copied as it is, while outbound it came from the practitioner's
            // IndexPraticienCabinet.
            var item = new SmsItem()
            {
                SmsItemId = sms.SmsItemId,
                RemoteId = sms.RemoteId,
                PraticienId = sms.PraticienId,
                Status = sms.CyvelixEncodedStatus.FromCyvelixStatusCode(),
                DelayBeforeEvent_hour = sms.DelayBeforeEvent_hour,
                SendAt_utc = sms.SendAt_utc,
                Nature = nature,
                SmsExterneId = sms.SmsExterneId,
            };

            if (!sms.Fill(item))
                return null;

            return item;
        }
    }
}
