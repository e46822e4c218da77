/*
 * Holds a patient's single and repeating groups and turns them back into bytes by adding them to a
 * fresh GroupeCollection.
 */
using Calc2D;
using PeltaTro.GroupeB2;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PeltaTro.EntitySV
{
	public class PatientSSV : BaseSV
    {
		public G0101_Assure Assure { get; set; }
		public G0102_ServiceAMO ServiceAMO { get; set; }
		public G0103_AT AccidentTravail { get; set; }
		public G0104_Beneficiaire Beneficiaire { get; set; }
		public List<G0105_PeriodesAMO> PeriodesAMO { get; set; }
		public List<G0106_PeriodesCouverture> PeriodesCouverture { get; set; }
		public G0107_Mutuelle Mutuelle { get; set; }
		public List<G0108_PeriodesMutuelle> PeriodesMutuelle { get; set; }
		public G0109_Complementaire AMC { get; set; }

		public override byte[] ToByteArray()
		{
			var grps = new GroupeCollection();
			grps.Add(Assure);
			grps.Add(ServiceAMO);
			grps.Add(AccidentTravail);
			grps.Add(Beneficiaire);
			// Single groups are added whatever their value, while each list is skipped when null.
			// The order from Assure to AMC is fixed and follows the G0101 to G0109 numbering.
			if (PeriodesAMO != null)
				PeriodesAMO.ForEach(x => grps.Add(x));
			if (PeriodesCouverture != null)
				PeriodesCouverture.ForEach(x => grps.Add(x));
			grps.Add(Mutuelle);
			if (PeriodesMutuelle != null)
				PeriodesMutuelle.ForEach(x => grps.Add(x));
			grps.Add(AMC);
			return grps.ToByteArray();
		}
	}
}
