/*
 * Holds a practitioner's second settings record: two identities, numbering counters, date lists,
 * and a situation list that has a current index and count for the practitioner and for the
 * replacement. The nested IdentPraticienPSV3 values carry their own conversion attributes. No
 * property is initialised, so lists and identities start null.
 */
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    public class PratW2V3
    {
        #region Signature
        [CaldelixConversion("SignatureReserveOK")]
        public ushort ExistSignatureReserve { get; set; }


        /// <summary>
        /// Both date lists hold ints and carry MaxLength 8.
        /// </summary>
        [MaxLength(8)]
        [CaldelixConversion("DateNewInstal")]
        public System.Collections.Generic.List<int> ListeDateInstalExLiberal { get; set; }
        #endregion

        #region DateZoneSsMedic
        [MaxLength(8)]
        [CaldelixConversion("DateZoneSousMedical")]
        public System.Collections.Generic.List<int> ListeDateInstalZoneSsMedic { get; set; }
        #endregion

        [CaldelixConversion("NumLotDRE")]
        public uint NumeroLotDRE { get; set; }

        [CaldelixConversion("signatureRemplacantExist")]
        public ushort ExistSignatureRemplacant { get; set; }

        [CaldelixConversion("IdentRempl")]
        public IdentPraticienPSV3 IdentRemplacant { get; set; }

        /// <summary>
        /// The replacement index and count are shorts set independently, and nothing here checks
        /// that the index is below the count.
        /// </summary>
        [CaldelixConversion("curSituationRempl")]
        public short IdxCourantSituationRemplacant { get; set; }

        [CaldelixConversion("nbSituationRempl")]
        public short NombreSituationRemplacant { get; set; }

        [MaxLength(128)]
        [CaldelixConversion("Email")]
        public string Email { get; set; }

        [CaldelixConversion("Ident")]
        public IdentPraticienPSV3 IdentPraticien { get; set; }

        [CaldelixConversion("NumFse")]
        public uint NumeroCourantFse { get; set; }

        [CaldelixConversion("NumLot")]
        public uint NumeroCourantLot { get; set; }

        [CaldelixConversion("IsRSS")]
        public bool IsRSS { get; set; }

        /// <summary>
        /// IdxCouranteSituation and NombreSituation sit beside ListeSituation in the same way, with
        /// no bounds check against its MaxLength of 8 or its actual Count.
        /// </summary>
        [CaldelixConversion("curSituation")]
        public short IdxCouranteSituation { get; set; }

        [CaldelixConversion("nbSituation")]
        public short NombreSituation { get; set; }

        [MaxLength(8)]
        [CaldelixConversion("SitFaut")]
        public System.Collections.Generic.List<SituationPSV3> ListeSituation { get; set; }
    }
}
