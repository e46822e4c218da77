/*
 * Converts appointments (RdvEvenement) to and from a sync contract and gives each one a binary
 * sync key. On the way out it encodes the colors of the appointment types into ColorCode and packs
 * the status into one byte. It also derives a numeric patient id from the linked patient or from
 * ExterneId, and normalizes the casing of names. On the way back it decodes the status and
 * rebuilds the end time. RdvTypes has no DataMember, so it travels only in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Numerics;
using System.Diagnostics.Contracts;

using PeltaTro.Agenda.Web;
using PeltaTro.Extensions;
using PeltaTro.Helpers;

namespace PeltaTro.Agenda.Sync
{
    [WSFSchema(0, null, null, RequiredReplicaMajor: 13)]
    [DataContract]
    [RestSyncSourceRoute("api/Rdvs")]
    [MetaReplicaName("Business.Data.Sync.Helpers.RdvDataChannelProvider")]
    public class Appointement : BaseDataContract
    {
        [DataMember]
        public int RdvEvenementId { get; set; }

        [DataMember]
        public int? PraticienId { get; set; }

        [WSFSchemaConversion(9, typeof(byte))]
        [DataMember]
        public int FauteuilId { get; set; }

        [WSFSchemaConversion(2, typeof(uint))]
        [DataMember]
        public int? PatientId { get; set; }

        [WSFSchemaConversion(3, typeof(string), 20)]
        [DataMember]
        public string Nom { get; set; }

        [WSFSchemaConversion(4, typeof(string), 20)]
        [DataMember]
        public string Prenom { get; set; }

        [WSFSchemaConversion(5, typeof(string), 18)]
        [DataMember]
        public string Telephone { get; set; }

        [WSFSchemaConversion(6, typeof(byte[]), 8)]
        [DataMember]
        public DateTime DateRv { get; set; }

        [WSFSchemaConversion(7, typeof(byte[]), 8)]
        [DataMember]
        public DateTime EndRv { get; set; }

        [WSFSchemaConversion(11, typeof(string), 4000)]
        [DataMember]
        public string Observation { get; set; }

        [WSFSchemaConversion(8, typeof(byte))]
        [DataMember]
        public bool EstRappelSMS { get; set; }

        [DataMember]
        public string ExterneId { get; set; }

        [WSFSchemaConversion(10, typeof(byte))]
        [DataMember]
        public bool EstUrgence { get; set; }

        /// <summary> 
        /// Color Code encoding the columns of an appointment. One byte per occurence of RdvType.Chaque octet de 4 bits est codé l'index (+1) de la couleur sur la collone (ou position) dans le calendrier
        /// </summary>
        [WSFSchemaConversion(12, typeof(ushort))]
        [DataMember]
        public ushort ColorCode { get; set; }

        public IList<RdvType> RdvTypes { get; set; }

        [WSFSchemaConversion(13, typeof(byte))]
        [DataMember]
        public byte RdvStatusEncoded { get; set; }

        /// <summary>
        /// Not a DataMember, so data-contract serialization skips it.
        /// </summary>
        [WSFSchemaConversion(11, typeof(string), 4000)]
        public uint? ObsId { get; set; }

        /// <summary>
        /// When RdvEvenementId is non-zero, the key is that id alone; for example, 42 returns the
        /// single byte 0x2A. As a result, the key of an appointment changes once it gets a non-zero
        /// id. Otherwise the key packs DateRv ticks (64 bits), FauteuilId as a byte (8),
        /// PraticienId as a byte (8), the urgency bit (1) and PatientId (32), 113 bits, returned as
        /// BigInteger's little-endian bytes. A -1 chair packs as 0xFF.
        /// </summary>
        [WSFSchemaConversion(1, typeof(byte[]), 15)]
        public byte[] SyncId
        {
            get
            {
                BigInteger intSync = 0;
                if (RdvEvenementId != 0)
                {
                    intSync = new BigInteger(RdvEvenementId);
                }
                else
                {
                    intSync = new BigInteger(DateRv.Ticks); // 64 bits;
                    intSync = (intSync << 8) | (byte)FauteuilId; // 8 bits
                    // A null PraticienId is packed as 0.
                    intSync = (intSync << 8) | (byte)(PraticienId.HasValue ? PraticienId.Value : 0); // 8 bits
                    intSync = (intSync << 1) | (byte)(EstUrgence ? 1 : 0); // 1 bit
                    intSync = (intSync << 32) | (PatientId.HasValue ? PatientId.Value : 0); // 32 bits
                }
                return intSync.ToByteArray();
            }
        }

        public static explicit operator Appointement(RdvEvenement rdv)
        {
            if(rdv == null)
            {
                return null;
            }
            // Stays 0 when RdvTypes is null. Each type's color is looked up by value among the
            // registered colors. An unregistered color gets the default Index from FirstOrDefault
            // and is still added to the panel. The panel then produces the packed ushort.
            ushort colCode = 0;
            if (rdv.RdvTypes != null)
            {
                var panel = new CyvelixTypeActe();
                foreach (var rt in rdv.RdvTypes)
                {
                    var colorIndex = CyvelixColor.CyvelixRegisteredColors.Where(jc => jc.Value == rt.Couleur).Select(jc => jc.Index).FirstOrDefault();
                    panel.AddColor(new CyvelixColor() { Value = rt.Couleur, Index = colorIndex });
                }
                colCode = panel.ToCode();
            }

            // A null RdvStatus encodes as 0, and the reverse operator passes that 0 to
            // ToRdvStatus.
            byte statusCode = 0;
            if (rdv.RdvStatus.HasValue)
            {
                statusCode =  rdv.ToStatusCode();
            }

            // A linked Patient takes precedence: its PatientIdExterne is parsed as a uint, and a
            // non-numeric value leaves 0 because TryParse writes 0 on failure. Without a patient,
            // a numeric ExterneId is decoded with CyvelixPatientIdFromKey. When neither gives a
            // value, PatientId becomes 0, not null.
            uint jPatientId = 0;
            if (rdv.Patient != null)
            {
                uint.TryParse(rdv.Patient.PatientIdExterne, out jPatientId);
            }
            else if(!string.IsNullOrEmpty(rdv.ExterneId))
            {
                BigInteger syncId;
                if (BigInteger.TryParse(rdv.ExterneId, out syncId))
                {
                    jPatientId = syncId.CyvelixPatientIdFromKey();
                }
            }

            int? jPraticienId = null;
            if (rdv.Praticien != null)
            {
                jPraticienId = rdv.Praticien.IndexPraticienCabinet;
            }

            // -1 marks a missing chair, while a missing praticien stays null.
            int jFauteuilId = -1;
            if (rdv.Fauteuil != null)
            {
                jFauteuilId = rdv.Fauteuil.IndexFauteuilPerPraticienId;
            }

            // Nom is upper-cased and Prenom title-cased using the current culture. Both come from
            // the linked patient when there is one. For example, "jean-pierre" becomes
            // "Jean-Pierre".
            var cultinfo = System.Globalization.CultureInfo.CurrentCulture.TextInfo;
            // The uint patient id is cast to int unchecked, so 3000000000 would become
            // -1294967296.
            return new Appointement()
            {
                RdvEvenementId = rdv.RdvEvenementId,
                PraticienId = jPraticienId,
                FauteuilId = jFauteuilId,
                PatientId = (int)jPatientId,
                Nom = (rdv.Patient == null ? rdv.Nom : rdv.Patient.Nom).ToUpper(),
                Prenom = cultinfo.ToTitleCase(rdv.Patient == null ? rdv.Prenom : rdv.Patient.Prenom),
                Telephone = rdv.Telephone,
                DateRv = rdv.DateRv,
                EndRv = rdv.EstUrgence ? rdv.DateRv : rdv.EndRv,
                Observation = rdv.Observation,
                EstRappelSMS = rdv.EstRappelSMS,
                ExterneId = rdv.ExterneId,

                DateCreated = rdv.DateCreated,
                DateUpdated = rdv.DateUpdated,
                CabinetId = rdv.CabinetId,
                IsDeleted = rdv.IsDeleted,
                UserIdCreated = rdv.UserIdCreated,
                UserIdUpdated = rdv.UserIdUpdated,

                EstUrgence = rdv.EstUrgence,

                RdvTypes = rdv.RdvTypes,
                ColorCode = colCode,
                RdvStatusEncoded = statusCode
            };
        }

        /// <summary>
        /// An urgent appointment is sent out with EndRv equal to DateRv and comes back ending 15
        /// minutes after DateRv; for example, 10:00 gives 10:15. Non-urgent appointments keep their
        /// EndRv. ColorCode is not read here, and RdvTypes is copied by reference.
        /// </summary>
        public static explicit operator RdvEvenement(Appointement rdv)
        {
            if(rdv == null)
            {
                return null;
            }
            return new RdvEvenement()
            {
                RdvEvenementId = rdv.RdvEvenementId,
                PraticienId = rdv.PraticienId,
                FauteuilId = rdv.FauteuilId,
                PatientId = rdv.PatientId,
                Nom = rdv.Nom,
                Prenom = rdv.Prenom,
                Telephone = rdv.Telephone,
                DateRv = rdv.DateRv,
                EndRv = rdv.EstUrgence ? (rdv.DateRv + new TimeSpan(0, 15, 0)) : rdv.EndRv,
                Observation = rdv.Observation,
                EstRappelSMS = rdv.EstRappelSMS,
                ExterneId = rdv.ExterneId,

                DateCreated = rdv.DateCreated,
                DateUpdated = rdv.DateUpdated,
                CabinetId = rdv.CabinetId,
                IsDeleted = rdv.IsDeleted,
                UserIdCreated = rdv.UserIdCreated,
                UserIdUpdated = rdv.UserIdUpdated,

                EstUrgence = rdv.EstUrgence,

                RdvTypes = rdv.RdvTypes,

                RdvStatus = rdv.RdvStatusEncoded.ToRdvStatus()
            };
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares the same RdvTypes list. SyncId
        /// is computed, so it follows the clone's own values.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
