using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Record of practice-level details; each property is read from and written to the legacy
    /// record field named in its CaldelixConversion attribute.
    /// </summary>
    public class CabinetDetails
    {
        [CaldelixConversion("CabinetDetailsId")]
        public int CabinetDetailsId { get; set; }

        [MaxLength(254)]
        [CaldelixConversion("EmailCabinet")]
        public string EmailCabinet { get; set; }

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
