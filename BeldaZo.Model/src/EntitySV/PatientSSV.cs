/*
 * Holds the patient-side groups taken from an invoice and serializes them back into a byte array.
 * ToByteArray copies them into a fresh GroupeCollection in a fixed order: insured, AMO service,
 * AT, beneficiary, AMO periods, coverage periods, mutual, mutual periods, then the complementary
 * group.
 */
using System.Collections.Generic;

namespace PeltaTro.EntitySV
{
    using System.Collections.Generic;
    using PeltaTro.GroupeB2;
    using PeltaTro.Noemie;

    /// <summary>
    /// Patient pour les tarifications par SADIR V (Tm)
    /// </summary>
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
            // Ajout des groupes pour l'échange
            var grps = new GroupeCollection();
            // The single groups are added without a null check, unlike the lists.
            grps.Add(Assure);
            grps.Add(ServiceAMO);
            grps.Add(AccidentTravail);
            grps.Add(Beneficiaire);
            // A null list is skipped, and its items otherwise go in list order.
            if (PeriodesAMO != null)
            {
                PeriodesAMO.ForEach(x => grps.Add(x));
            }

            if (PeriodesCouverture != null)
            {
                PeriodesCouverture.ForEach(x => grps.Add(x));
            }

            grps.Add(Mutuelle);
            if (PeriodesMutuelle != null)
            {
                PeriodesMutuelle.ForEach(x => grps.Add(x));
            }

            grps.Add(AMC);
            return grps.ToByteArray();
        }
    }
}
