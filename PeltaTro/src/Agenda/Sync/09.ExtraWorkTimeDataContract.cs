/*
 * Maps an extra work time record (RdvExtraWorkTime) to and from a serializable sync contract, and
 * derives a composite binary key for it. The forward operator finds the chair and praticien
 * indexes through the record's Fauteuil navigation. The reverse operator copies timing, chair,
 * title, closed flag and the shared base fields onto a new record. SyncId is recomputed on every
 * read from the current property values, so changing any packed field changes the key.
 */
using System;
using System.Runtime.Serialization;
using System.Numerics;
using System.Diagnostics.Contracts;

using PeltaTro.Agenda.Web;
using PeltaTro.Helpers;

namespace PeltaTro.Agenda.Sync
{
    [WSFSchema(0, null, null, RequiredReplicaMajor: 5)]
    [DataContract]
    [RestSyncSourceRoute("api/SpecialEvents")]
    [MetaReplicaName("Business.Data.Sync.Helpers.RdvExtraWorkTimeChannelProvider")]
    public class ExtraWorkTimeDataContract: BaseDataContract
    {

        [DataMember]
        public int RdvExtraWorkTimeId { get; set; }

        [WSFSchemaConversion(2, typeof(ulong))]
        [DataMember]
        public DateTime StartsAt { get; set; }

        [WSFSchemaConversion(3, typeof(ulong))]
        [DataMember]
        public DateTime? EndsAt { get; set; }

        [DataMember]
        public string Title { get; set; }

        [WSFSchemaConversion(5, typeof(uint))]
        [DataMember]
        public int FauteuilId { get; set; }

        [WSFSchemaConversion(4, typeof(byte))]
        [DataMember]
        public bool IsClosed { get; set; }

        [DataMember]
        public int? SpecialDayId { get; set; }

        [DataMember]
        public int PraticienId { get; set; }

        /// <summary>
        /// Not a DataMember, so data-contract serialization skips it. From high to low bits it
        /// packs StartsAt ticks (64), EndsAt ticks (64, left zero when EndsAt is null), the closed
        /// flag (8), PraticienId as a ushort (16) and FauteuilId as a byte (8), 160 bits in all. It
        /// returns them as BigInteger's little-endian bytes.
        /// </summary>
        [WSFSchemaConversion(1, typeof(byte[]), 168)]
        public byte[] SyncId
        {
            get
            {
                BigInteger intSync = new BigInteger(StartsAt.Ticks); // 64 bits
                intSync <<= 64;
                if (EndsAt.HasValue)
                {
                    intSync |= EndsAt.Value.Ticks; // 64 bits
                }
                // Example: closed, praticien 3 and chair 2 give low bits 0x01_0003_02, so the
                // first returned byte is 0x02. A -1 praticien packs as 0xFFFF and a -1 chair as
                // 0xFF.
                intSync = (intSync << 8) | (byte)(IsClosed ? 1 : 0); // 8 bits
                intSync = (intSync << 16) | (ushort)PraticienId; // 16 bits
                intSync = (intSync << 8) | (byte)FauteuilId; // 8 bits
                return intSync.ToByteArray();
            }
        }



        public static explicit operator ExtraWorkTimeDataContract(RdvExtraWorkTime ext)
        {
            if (ext == null)
            {
                return null;
            }
            // Both stay -1 when the record has no Fauteuil. PraticienId also stays -1 when the
            // chair has no Praticien, because the praticien is reached only through the chair.
            int praticienId = -1;
            int fauteuilId = -1;
            if(ext.Fauteuil != null)
            {
                fauteuilId = ext.Fauteuil.IndexFauteuilPerPraticienId;
                if (ext.Fauteuil.Praticien != null)
                {
                    praticienId = ext.Fauteuil.Praticien.IndexPraticienCabinet;
                }
            }
            return new ExtraWorkTimeDataContract()
            {
                RdvExtraWorkTimeId = ext.RdvExtraWorkTimeId,
                StartsAt = ext.StartsAt,
                EndsAt = ext.EndsAt,
                Title = ext.Title,
                FauteuilId = fauteuilId,
                IsClosed = ext.IsClosed,
                SpecialDayId = ext.SpecialDayId,

                CabinetId = ext.CabinetId,
                IsDeleted = ext.IsDeleted,
                UserIdCreated = ext.UserIdCreated,
                UserIdUpdated = ext.UserIdUpdated,
                PraticienId = praticienId,
                DateCreated = ext.DateCreated,
                DateUpdated = ext.DateUpdated
            };
        }

        public static explicit operator RdvExtraWorkTime(ExtraWorkTimeDataContract ext)
        {
            if (ext == null)
            {
                return null;
            }
            return new RdvExtraWorkTime()
            {                
                StartsAt = ext.StartsAt,
                EndsAt = ext.EndsAt,
                FauteuilId = ext.FauteuilId,
                Title = ext.Title,
                IsClosed = ext.IsClosed,

                CabinetId = ext.CabinetId,
                IsDeleted = ext.IsDeleted,
                UserIdCreated = ext.UserIdCreated,
                UserIdUpdated = ext.UserIdUpdated,

                DateCreated = ext.DateCreated,
                DateUpdated = ext.DateUpdated
            };
        }
    }
}
