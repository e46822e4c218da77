/*
 * Groups a practice's shared settings, its list of practitioners and an extra details record into
 * one object. No constructor sets them, so all three stay null until assigned. PatientV3, by
 * contrast, builds its parts.
 */
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    public class CabinetDentaireV3
    {
        public CabinetCommunV3 CabinetCommun { get; set; }
        public System.Collections.Generic.List<PraticienV3> Praticiens { get; set; }

        public CabinetDetails CabinetDetails { get; set; }
    }

    public class CabinetDetails 
    {
        [CaldelixConversion("CabinetDetailsId")]
        public int CabinetDetailsId { get; set; }

        [MaxLength(254)]
        [CaldelixConversion("EmailCabinet")]
        public string EmailCabinet { get; set; }

        /// <summary>
        /// Datas is the widest field here, at 2048 characters.
        /// </summary>
        [MaxLength(2048)]
        [CaldelixConversion("Datas")]
        public string Datas { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("CodeClient")]
        public string CodeClient { get; set; }

        [MaxLength(40)]
        [CaldelixConversion("DatasRefresh")]
        public string DatasRefresh { get; set; }
    }
}
