/*
 * Maps an opening-hours row between the web entity RdvHoraireOuverture and a serializable sync
 * contract, in both directions, through explicit cast operators that return null for null input.
 * The forward cast flattens the chair and practitioner links into the small indexes
 * IndexFauteuilPerPraticienId and IndexPraticienCabinet, and sets both to -1 when a link is
 * missing. SyncId packs those indexes and the weekday into one uint. The WSFSchemaConversion
 * attributes give the fields their numbered positions in the WSF layout.
 */
using PeltaTro.Agenda.Web;
using PeltaTro.Extensions;
using PeltaTro.Helpers;
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PeltaTro.Agenda.Sync
{
    /// <summary>
    /// usize 8 equals the count of WSFSchemaConversion positions below. They run from 1 to 8 by
    /// their first argument, not by declaration order.
    /// </summary>
    [DataContract]
    [WSFSchema(index: 0, uri: null, prefix: null, usize: 8, tsize: 0)]
    [RestSyncSourceRoute(uri : "api/OpeningTime")]
    [MetaReplicaName("Business.Data.Sync.Helpers.RdvHoraireDataChannelProvider")]
    public class OpeningTimeDataContract : BaseDataContract
    {
        /// <summary>
        /// O DOTNET business identifaiton (primary key if on DB)
        /// </summary>
        [DataMember]
        public int RdvHoraireOuvertureId { get; set; }

        /// <summary>
        /// PraticienId has no WSFSchemaConversion position, and neither does JourSemaine; both
        /// reach the WSF layout only through the bits they put into SyncId.
        /// </summary>
        [DataMember]
        public int PraticienId { get; set; }

        /// <summary>
        /// N1 informatic id (logical)
        /// </summary>
        [WSFSchemaConversion(1, typeof(uint))]
        public uint SyncId
        {
            get
            {
                // Truncating casts keep the low 16 bits of PraticienId in bits 16-31, the low byte
                // of JourSemaine in bits 8-15 and the low byte of FauteuilId in bits 0-7. Example:
                // practitioner 3, weekday 2, chair 1 gives 0x00030201 = 197121. The -1 defaults
                // become all-ones fields, e.g. 0xFFFF02FF. EstSemainePaire is not included, so
                // rows that differ only in that flag get the same value.
                return ((uint)(UInt16)PraticienId << 16)
                                         | ((uint)(byte)JourSemaine << 8)
                                         | (byte)FauteuilId;
            }
        }

        [DataMember]
        public bool EstSemainePaire { get; set; }

        [DataMember]
        public short JourSemaine { get; set; }

        [WSFSchemaConversion(7, typeof(byte))]
        [DataMember]
        public Boolean EstJourneeFermee { get; set; }

        [WSFSchemaConversion(6, typeof(byte))]
        [DataMember]
        public Boolean EstJourneeContinue { get; set; }

        [WSFSchemaConversion(2, typeof(byte[]), 8)]
        [DataMember]
        public DateTime? OuvertureAM { get; set; }

        [WSFSchemaConversion(3, typeof(byte[]), 8)]
        [DataMember]
        public DateTime? FermetureAM { get; set; }

        [WSFSchemaConversion(4, typeof(byte[]), 8)]
        [DataMember]
        public DateTime? OuverturePM { get; set; }

        [WSFSchemaConversion(5, typeof(byte[]), 8)]
        [DataMember]
        public DateTime? FermeturePM { get; set; }

        [WSFSchemaConversion(8, typeof(uint))]
        [DataMember]
        public int FauteuilId { get; set; }

        public static explicit operator OpeningTimeDataContract(RdvHoraireOuverture h)
        {
            if (h == null)
                return null;

            // The sentinel -1 remains when Fauteuil or its Praticien is null.
            int praticienId = -1;
            int fauteuilId = -1;

            if (h.Fauteuil != null)
            {
                fauteuilId = h.Fauteuil.IndexFauteuilPerPraticienId;
                if (h.Fauteuil.Praticien != null)
                {
                    praticienId = h.Fauteuil.Praticien.IndexPraticienCabinet;
                }
            }

            return new OpeningTimeDataContract()
            {
                // Extension
                JourSemaine = h.JourSemaine,
                EstSemainePaire = h.EstSemainePaire,
                EstJourneeContinue = h.EstJourneeContinue,
                EstJourneeFermee = h.EstJourneeFermee,
                OuvertureAM = h.OuvertureAM,
                FermetureAM = h.FermetureAM,
                OuverturePM = h.OuverturePM,
                FermeturePM = h.FermeturePM,
                CabinetId = h.CabinetId,
                IsDeleted = h.IsDeleted,
                UserIdCreated = h.UserIdCreated,
                UserIdUpdated = h.UserIdUpdated,
                PraticienId = praticienId,
                FauteuilId = fauteuilId,
                DateCreated = h.DateCreated,
                DateUpdated = h.DateUpdated,
            };
        }

        public static explicit operator RdvHoraireOuverture(OpeningTimeDataContract o)
        {
            if (o == null)
                return null;

            // The reverse cast sets neither PraticienId nor RdvHoraireOuvertureId; the chair
            // travels only as FauteuilId. A null FermetureAM or OuverturePM becomes
            // DateTime.MinValue, while OuvertureAM and FermeturePM keep their null.
            return new RdvHoraireOuverture()
            {
                // Extension
                JourSemaine = o.JourSemaine,
                EstSemainePaire = o.EstSemainePaire,
                EstJourneeContinue = o.EstJourneeContinue,
                EstJourneeFermee = o.EstJourneeFermee,
                OuvertureAM = o.OuvertureAM,
                FermetureAM = o.FermetureAM ?? DateTime.MinValue,
                OuverturePM = o.OuverturePM ?? DateTime.MinValue,
                FermeturePM = o.FermeturePM,
                CabinetId = o.CabinetId,
                IsDeleted = o.IsDeleted,
                UserIdCreated = o.UserIdCreated,
                UserIdUpdated = o.UserIdUpdated,
                FauteuilId = o.FauteuilId,
                DateCreated = o.DateCreated,
                DateUpdated = o.DateUpdated,
            };
        }
    }
}
