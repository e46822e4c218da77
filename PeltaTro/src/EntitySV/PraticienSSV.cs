/*
 * Holds a practitioner's G0001 titulaire group and a list of G0002 situation groups.
 */
using System.Collections.Generic;
using PeltaTro.GroupeB2;

namespace PeltaTro.EntitySV
{
	public class PraticienSSV
	{
		public G0001_TitulairePS Titulaire { get; set; }
		public List<G0002_SituationPS> Situations { get; set; }
	}
}
