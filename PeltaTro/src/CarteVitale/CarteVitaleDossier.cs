/*
 * Entity mapped to the CarteVitaleDossier table that ties a patient's names, birth date, NumSS and
 * RangGe to a DossierId.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

using Newtonsoft.Json;

namespace PeltaTro.CarteVitale
{
    [Table("CarteVitaleDossier")]
    public class CarteVitaleDossier : BaseModel
    {
        #region Propriétés

        public int  CarteVitaleDossierId { get; set; }           
		public string Nom { get; set; }
		public string Prenom { get; set; }
		public DateTime DateNaissance { get; set; }
		public string NumSS { get; set; }
		/// <summary>
		/// Nullable, so a row may leave RangGe unset.
		/// </summary>
		public int? RangGe { get; set; }
		public int DossierId { get; set; }

		#endregion
	}
}
