/*
 * Holds one rejection's data with no logic; DateRejet is a non-nullable DateTime, so it reads
 * DateTime.MinValue when unset, whereas DateSoins can be null.
 */
using PeltaTro.EntitySV;
using System;

namespace SuiviTPLib.Models
{
    public class RejetVM
    {
        public DateTime DateRejet { get; set; }
        public EnumPartFacture PartConcernee { get; set; }
        public string CodeRejet { get; set; }
        public string LibelleRejet { get; set; }
        public NiveauRejetSV NiveauRejet { get; set; }
        public string NaturePrestation { get; set; }
        public DateTime? DateSoins { get; set; }
        public string NumeroExecutant { get; set; }
        public string CodeAffine { get; set; }
        public string Commentaire { get; set; }
        public uint NumeroFichierRsp { get; set; }
    }
}
