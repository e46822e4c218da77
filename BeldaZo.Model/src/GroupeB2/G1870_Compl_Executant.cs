/*
 * Holds the executant's identifiers for one act as strings at DataInGroupSV indexes 1 to 9.
 */
namespace PeltaTro.GroupeB2
{
    public class G1870_Compl_Executant : GroupeActeBase
    {
        [DataInGroupSV(1)]
        public string NumeroFactExecutant { get; set; }
        [DataInGroupSV(2)]
        public string CleFactExecutant { get; set; }
        [DataInGroupSV(3)]
        public string CodeSpecialiteExecutant { get; set; }
        [DataInGroupSV(4)]
        public string CodeZoneTarifExecutant { get; set; }
        [DataInGroupSV(5)]
        public string ConditionExerciceExecutant { get; set; }
        [DataInGroupSV(6)]
        public string CodeConventionExecutant { get; set; }
        /// <summary>
        /// Each number and its key sit at adjacent indexes: billing at 1 and 2, RPPS at 7 and 8.
        /// </summary>
        [DataInGroupSV(7)]
        public string NumeroRPPSExecutant { get; set; }
        [DataInGroupSV(8)]
        public string CleRPPSExecutant { get; set; }
        [DataInGroupSV(9)]
        public string NumeroStructureExecutant { get; set; }
    }
}
