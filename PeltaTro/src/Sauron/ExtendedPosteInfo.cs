using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.Sauron
{
    /// <summary>
    /// L'objet PosteInfo ne pouvant être modifié, nous sépaortons les informations pouvant être mises à jour à posteriori
    /// </summary>
    public class ExtendedPosteInfo
        {
        /// <summary>
        /// Primary key; rows are added and updated apart from PosteInfo, which stays unchanged.
        /// </summary>
        [Key]
        public Int32 ID { get; set; }

        public DateTime UpdateDate { get; set; }

        public string Info { get; set; }

        public Int32 CabinetId { get; set; }
        /// <summary>
        /// CabinetId and PosteInfoId hold the keys behind the two navigation properties.
        /// </summary>
        [ForeignKey("CabinetId")]
        public CabinetInfo CabInfo { get; set; }

        public Int32 PosteInfoId { get; set; }
        [ForeignKey("PosteInfoId")]
        public PosteInfo Computer { get; set; }
        }
}
