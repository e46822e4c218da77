/*
 * Holds a practitioner's second record: concentrator settings, eight caisse codes, card-holder and
 * replacement identities and up to eight situations, all mapped by CaldelixConversion names.
 * IdxCouranteSituation selects both the caisse code returned by GetCurrentCaisseSituation and the
 * SituationPSV3 returned by GetSituation, so both methods read the same zero-based position. On
 * the list properties, MaxLength bounds the element count rather than a string length.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    public class PratW2V3
    {
        [MaxLength(5)]
        [CaldelixConversion("Version")]
        public string Version { get; set; }

        [CaldelixConversion("IsConcentrateur")]
        public bool IsConcentrateur { get; set; }

        [MaxLength(14)]
        [CaldelixConversion("NumDestConcentrateur")]
        public string NumDestConcentrateur { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("ApplicationConcentrateur")]
        public string ApplicationConcentrateur { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("TypeConcentrateur")]
        public string TypeConcentrateur { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("CaissePsSituation1")]
        public string CaissePsSituation1 { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("CaissePsSituation2")]
        public string CaissePsSituation2 { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("CaissePsSituation3")]
        public string CaissePsSituation3 { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("CaissePsSituation4")]
        public string CaissePsSituation4 { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("CaissePsSituation5")]
        public string CaissePsSituation5 { get; set; }

        [MaxLength(3)]
        [CaldelixConversion("CaissePsSituation6")]
        public string CaissePsSituation6 { get; set; }


        [MaxLength(3)]
        [CaldelixConversion("CaissePsSituation7")]
        public string CaissePsSituation7 { get; set; }


        [MaxLength(3)]
        [CaldelixConversion("CaissePsSituation8")]
        public string CaissePsSituation8 { get; set; }

        [CaldelixConversion("OCT_eclateur")]
        public bool IsOCTEclateur { get; set; }

        [MaxLength(128)]
        [CaldelixConversion("EmailConcentrateur")]
        public string EmailConcentrateur { get; set; }

        [CaldelixConversion("cOptionCoordination")]
        public bool IsOptionCoordination { get; set; }

        [CaldelixConversion("OCT_FichierUnique")]
        public bool IsOCTFichierUnique { get; set; }

        [CaldelixConversion("OCT_EnrichisUnique")]
        public bool IsOCTEnrichisUnique { get; set; }

        [CaldelixConversion("SignatureReserveOK")]
        public ushort ExistSignatureReserve { get; set; }



        /// <summary>
        /// Date de remanement de sa carte pour les liberaux
        /// </summary>
        [MaxLength(8)]
        [CaldelixConversion("DateNewInstal")]
        public List<int> ListeDateInstalExLiberal { get; set; }

        /// <summary>
        /// Date de remanement de sa carte pour les praticiens de zones sous médicalisées
        /// </summary>
        [MaxLength(8)]
        [CaldelixConversion("DateZoneSousMedical")]
        public List<int> ListeDateInstalZoneSsMedic { get; set; }

        [CaldelixConversion("NumLotDRE")]
        public uint NumeroLotDRE { get; set; }

        [CaldelixConversion("signatureRemplacantExist")]
        public ushort ExistSignatureRemplacant { get; set; }

        /// <summary>
        /// The replacement identity has the same IdentPraticienPSV3 shape as IdentPraticien, and
        /// its own current index and count mirror IdxCouranteSituation and NombreSituation.
        /// </summary>
        [CaldelixConversion("IdentRempl")]
        public IdentPraticienPSV3 IdentRemplacant { get; set; }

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
        /// Zero-based index shared by GetCurrentCaisseSituation and GetSituation; nothing here
        /// checks it against NombreSituation or the list size.
        /// </summary>
        [CaldelixConversion("curSituation")]
        public short IdxCouranteSituation { get; set; }

        [CaldelixConversion("nbSituation")]
        public short NombreSituation { get; set; }


        /// <summary>
        /// At most eight entries, matching the eight CaissePsSituation fields that the same index
        /// addresses.
        /// </summary>
        [MaxLength(8)]
        [CaldelixConversion("SitFaut")]
        public List<SituationPSV3> ListeSituation { get; set; }



        /// <summary>
        /// Maps the zero-based index to the one-based field names: index 2 returns
        /// CaissePsSituation3, and index 7 returns CaissePsSituation8.
        /// </summary>
        public string GetCurrentCaisseSituation()
        {
            switch (IdxCouranteSituation)
            {
                case 0:
                    return CaissePsSituation1;

                case 1:
                    return CaissePsSituation2;

                case 2:
                    return CaissePsSituation3;

                case 3:
                    return CaissePsSituation4;

                case 4:
                    return CaissePsSituation5;

                case 5:
                    return CaissePsSituation6;

                case 6:
                    return CaissePsSituation7;

                case 7:
                    return CaissePsSituation8;
            }

            // Any index outside 0 to 7, negatives included, yields an empty string instead of null
            // or an exception.
            return string.Empty;
        }

        /// <summary>
        /// Indexes the list directly, so a null list throws NullReferenceException, and an index
        /// outside the list, such as 3 on a three-entry list, throws ArgumentOutOfRangeException.
        /// </summary>
        public SituationPSV3 GetSituation()
        {
            return ListeSituation[IdxCouranteSituation];
        }
    }
}
