/*
 * Converts appointment types (RdvType) to and from a sync contract. The integer color becomes a
 * registered color name on the way out and is turned back into an integer on the way in.
 * PraticienId carries the praticien's IndexPraticienCabinet, or -1 without a Praticien. The
 * reverse operator assigns that same number to RdvType.PraticienId.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

using PeltaTro.Agenda.Web;
using PeltaTro.Helpers;

namespace PeltaTro.Agenda.Sync
{
    [WSFSchema(0, null, null, RequiredReplicaMajor: 4)]
    [DataContract]
    [RestSyncSourceRoute("api/Actes")]
    [MetaReplicaName("Business.Data.Sync.Helpers.RdvTypeDataChannelProvider")]
    public class ActeDataContract : BaseDataContract
    {
        [DataMember]
        public string ColorKeyName { get; set; }

        [DataMember]
        public int RdvTypeId { get; set; }

        [WSFSchemaConversion(2, typeof(ushort))]
        [DataMember]
        public int PraticienId { get; set; }

        [WSFSchemaConversion(4, typeof(string), 256)]
        [DataMember]
        public string Libelle { get; set; }

        [WSFSchemaConversion(3, typeof(uint))]
        [DataMember]
        public int Duree { get; set; }

        /// <summary>
        /// Text key built from PraticienId and ColorKeyName; for example, praticien 3 gives "3, "
        /// followed by the name. A null name leaves just "3, ", because string.Concat treats null
        /// as empty. Not a DataMember, so serialization skips it.
        /// </summary>
        [WSFSchemaConversion(1, typeof(string), 301)]
        public string SyncId { get { return string.Concat(PraticienId, ", ", ColorKeyName); } }

        public static explicit operator ActeDataContract(RdvType rt)
        {
            if(rt == null)
            {
                return null;
            }
            int praticienId = -1;
            if(rt.Praticien != null)
            {
                praticienId = rt.Praticien.IndexPraticienCabinet;
            }
            // Takes the first registered color whose Value equals the type's Couleur, so when
            // values are duplicated only the first name is used.
            string colorKeyName =  CyvelixColor.CyvelixRegisteredColors.FirstOrDefault(c => c.Value == rt.Couleur).Name;
            return new ActeDataContract()
            {
                DateCreated = rt.DateCreated,
                DateUpdated = rt.DateUpdated,
                CabinetId = rt.CabinetId,
                IsDeleted = rt.IsDeleted,
                UserIdCreated = rt.UserIdCreated,
                UserIdUpdated = rt.UserIdUpdated,
                PraticienId = praticienId,
                Libelle = rt.Libelle,
                Duree = rt.Duree,
                RdvTypeId = rt.RdvTypeId,
                ColorKeyName = colorKeyName
            };
        }

        public static explicit operator RdvType(ActeDataContract a)
        {
            if(a == null)
            {
                return null;
            }
            // Reverse lookup by name: the first registered color with that name supplies the
            // integer Couleur.
            int couleur = CyvelixColor.CyvelixRegisteredColors.FirstOrDefault(c => c.Name ==  a.ColorKeyName).Value;
            return new RdvType()
            {
                DateCreated = a.DateCreated,
                DateUpdated = a.DateUpdated,
                CabinetId = a.CabinetId,
                IsDeleted = a.IsDeleted,
                UserIdCreated = a.UserIdCreated,
                UserIdUpdated = a.UserIdUpdated,
                Libelle = a.Libelle,
                Duree = a.Duree,
                PraticienId = a.PraticienId,
                Couleur = couleur,
                RdvTypeId = a.RdvTypeId
            };
        }
    }
}
