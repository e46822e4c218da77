/*
 * Holds the IDs, act code, activity and phase codes, date, tarif and flags of one PatientActe
 * record, with no behaviour. Nullable members such as Tarif, DateRealise and NomenclatureActeID
 * may be absent, while the plain int IDs default to 0.
 */
using System;
using PeltaTro.GroupeB2;

namespace PeltaTro.EntitySV
{
    public class PatientActe
    {
        public int PatientActeID { get; set; }

        public int PraticienID { get; set; }

        public int SchemaDentaireID { get; set; }

        public int? NomenclatureActeID { get; set; }

        public int? QualDepID { get; set; }

        public string TypeFactActeCode { get; set; }

        public DateTime? DateRealise { get; set; }

        public string CodeActe { get; set; }

        public byte? ActiviteCode { get; set; }

        public byte? PhaseCode { get; set; }

        public bool EstNGAP { get; set; }

        public bool? EstTarifNomenclature { get; set; }

        public decimal? Tarif { get; set; }

        public string ReglesForcees { get; set; }
    }
}
