/*
 * License record holding an account number, a practice name, an active flag, start and stop dates
 * and an associated Logiciel.
 */
using System;
using System.ComponentModel.DataAnnotations;
using PeltaTro.Sauron;

namespace PeltaTro.DynamikActu
{
    public class Licence
    {
        public int Id { get; set; }
        [Display(Name ="Numéro de licence")]
        public string CompteClient { get; set; }
        [Display(Name = "Nom du cabinet")]
        public string NameClient { get; set; }
        [Display(Name = "Actif")]
        public bool IsActif { get; set; }
        /// <summary>
        /// Only the start date carries a yyyy/MM/dd display format, applied in edit mode too; the
        /// stop date uses default formatting.
        /// </summary>
        [Display(Name = "Date de debut")]
        [DisplayFormat(DataFormatString = "{0:yyyy/MM/dd}", ApplyFormatInEditMode = true)]
        public DateTime StartTime { get; set; }
        [Display(Name = "Date de fin")]
        public DateTime StopTime { get; set; }
        public Logiciel Logiciel { get; set; }
    }
}
