using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.Messenger
{
    /// <summary>
    /// les infos 
    /// </summary>
    public class Infos
    {
        /// <summary>
        /// l'id du message
        /// </summary>
        [Key]
        public Int64 Id { get; set; }
        /// <summary>
        /// version du messenger
        /// </summary>
        [NotMapped]
        public int Version { get; set; }
        /// <summary>
        /// le nbr de client tehadoritque 
        /// </summary>
        public int NbrClient { get; set; }
    }
}
