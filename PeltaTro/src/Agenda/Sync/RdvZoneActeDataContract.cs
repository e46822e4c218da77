/*
 * Converts zone records (time range, chair, practitioner, weekday, week kind, type) between
 * Web.RdvZoneActe and a sync contract through explicit casts. Each cast yields null for null input
 * or when its FillWith or Fill step reports false. Outbound, the chair and practitioner links
 * become small indexes with -1 defaults, and the type becomes an index looked up by colour in
 * CyvelixColor.CyvelixRegisteredColors. SyncId packs practitioner, week kind, chair, weekday and
 * start minute into a BigInteger byte array.
 */
using PeltaTro.Helpers;
using System;
using System.Linq;
using System.Numerics;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace PeltaTro.Agenda.Sync
{
    /// <summary>
    /// usize 10 matches positions 1 to 10, with SyncId at position 1.
    /// </summary>
    [WSFSchema(index: 0, uri: null, prefix: null, usize: 10, tsize: 0)]
    [RestSyncSourceRoute(uri : "api/ZoneActe")]
    [MetaReplicaName("Business.Data.Sync.Helpers.RdvZoneActeDataChannelProvider")]
    public class RdvZoneActeDataContract : BaseDataContract
    {
        [WSFSchemaConversion(2, typeof(uint))]
        [DataMember]
        public int RdvZoneActeId { get; set; }

        [WSFSchemaConversion(3, typeof(uint))]
        [DataMember]
        public int FauteuilId { get; set; }

        [WSFSchemaConversion(4, typeof(uint))]
        [DataMember]
        public int PraticienId { get; set; }

        [WSFSchemaConversion(5, typeof(UInt16))]
        [DataMember]
        public Int16 DayOfWeek { get; set; }

        [WSFSchemaConversion(6, typeof(UInt64))]
        [DataMember]
        public DateTime? StartsAt { get; set; }

        [WSFSchemaConversion(7, typeof(UInt64))]
        [DataMember]
        public DateTime? EndsAt { get; set; }

        [WSFSchemaConversion(8, typeof(uint))]
        [DataMember]
        public int RdvTypeId { get; set; }

        [WSFSchemaConversion(9, typeof(string), 128)]
        [DataMember]
        public string Name { get; set; }

        [WSFSchemaConversion(10, typeof(byte))]
        [DataMember]
        public byte WeekApplicationKind { get; set; } // Tout les jours, jours pairs, jours impairs.

        [WSFSchemaConversion(1, typeof(Byte[]), 64)]
        public Byte[] SyncId
        {
            get
            {
                // The layout from high to low is: practitioner byte, WeekApplicationKind, chair
                // byte, weekday byte, then 32 bits for the start minute of the day (0 when
                // StartsAt is null). Example: 1, 2, 3, 4 and 09:30 (570 minutes) give
                // 0x010203040000023A.
                BigInteger myid = new BigInteger((byte)PraticienId);
                myid = (myid << 8) | WeekApplicationKind;
                myid = (myid << 8) | (byte)FauteuilId;
                myid = (myid << 8) | (byte)DayOfWeek;
                myid = (myid << 32) | (int)(StartsAt == null ? 0 : StartsAt.Value.TimeOfDay.TotalMinutes);
                // ToByteArray writes little-endian two's complement and drops leading zeros, so
                // the example gives 3A 02 00 00 04 03 02 01. A practitioner byte of 0 shortens the
                // array. A byte of 0x80 or more, such as the -1 default (0xFF), adds a trailing 00
                // sign byte, giving 9 bytes.
                return myid.ToByteArray();
            }
        }

        public static explicit operator RdvZoneActeDataContract(Web.RdvZoneActe ext)
        {
            if (ext == null)
                return null;

            int idPrat = -1;
            int idZoneAct = -1;
            if (ext.Fauteuil != null)
            {
                idZoneAct = ext.Fauteuil.IndexFauteuilPerPraticienId;
                if (ext.Fauteuil.Praticien != null)
                {
                    idPrat = ext.Fauteuil.Praticien.IndexPraticienCabinet;
                }
            }

            UInt16 idRdvType = 0;
            // When RdvType is null, or no registered colour matches, RdvTypeId keeps 0 or the
            // default Index that FirstOrDefault returns before the UInt16 cast.
            if (ext.RdvType != null)
            {
                new CyvelixTypeActe();
                idRdvType = (UInt16)
                                    CyvelixColor.CyvelixRegisteredColors.Where(jc => jc.Value == ext.RdvType.Couleur).Select(jc => jc.Index).FirstOrDefault();
            }

            var dc = new RdvZoneActeDataContract()
            {
                // Extension
                RdvZoneActeId = ext.RdvZoneActeId,
                StartsAt = ext.DebutZone,
                EndsAt = ext.FinZone,
                Name = ext.Nom,
                FauteuilId = idZoneAct,
                PraticienId = idPrat,
                DayOfWeek = ext.JourSemaine,
                RdvTypeId = idRdvType,
                WeekApplicationKind = (byte)(ext.ZoneApplicationWeek),
            };

            // A false result from FillWith discards the built contract, so this cast can return
            // null for a non-null source.
            if (!dc.FillWith(ext))
                return null;

            return dc;
        }

        public static explicit operator Web.RdvZoneActe(RdvZoneActeDataContract ext)
        {
            if (ext == null)
                return null;

            // Inbound, RdvZoneActeId and PraticienId are not copied. WeekApplicationKind is cast
            // straight to WeekUsedKind (0 All, 1 Pair, 2 Odd).
            var rdvact = new Web.RdvZoneActe()
            {
                // Extension
                DebutZone = ext.StartsAt,
                FinZone = ext.EndsAt,
                FauteuilId = ext.FauteuilId,
                Nom = ext.Name,
                CabinetId = ext.CabinetId,
                RdvTypeId = ext.RdvTypeId,
                JourSemaine = ext.DayOfWeek,
                ZoneApplicationWeek = (Web.WeekUsedKind)ext.WeekApplicationKind,
            };

            if (!ext.Fill(rdvact))
                return null;

            return rdvact;
        }
    }
}
