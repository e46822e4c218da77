/*
 * A row linking a DynamikActu, through idDynamikActu, to a post id and a license number, with
 * reactions, a favorite count, a survey answer and read, click and archive state.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.DynamikActu
{
    public class DynamikActuPost
    {
        [Key]
        public int id { get; set; }
        [Display(Name = "Id Dynamik")]
        [ForeignKey("DynamikActu")]
        public int idDynamikActu { get; set; }
        [Display(Name = "Id Poste")]
        public int idPosteInfo { get; set; }
        [Display(Name = "Numéro de licence")]
        public int idLicenceNum { get; set; }
        /// <summary>
        /// Like and dislike are nullable timestamps, null when none is set.
        /// </summary>
        [Display(Name = "J'aime")]
        public DateTime? isLove { get; set; }
        [Display(Name = "Je n'aime pas")]
        public DateTime? isNotlove { get; set; }
        [Display(Name = "Est en Favoris")]
        public int nbreFavoris { get; set; }
        [Display(Name = "Est un Sondage")]
        public bool isSondage { get; set; }
        /// <summary>
        /// Nullable, so an unset read or click state stays distinct from false.
        /// </summary>
        [Display(Name = "Est lu")]
        public bool? IsRead { get; set; }
        [Display(Name = "Est clické")]
        public bool? IsClicked { get; set; }
        [Display(Name = "Reponse du sondage")]
        public string sondageToString { get; set; }
        [Display(Name = "Est archivé")]
        public bool IsArchive { get; set; }
        /// <summary>
        /// The update date is held as a string, not a DateTime.
        /// </summary>
        [Display(Name = "Date de la mise à jour")]
        public string UpdateDate { get; set; }
        public virtual DynamikActu DynamikActu { get; set; }
    }

}
