using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Complément d'information Régimes AMO
    /// </summary>
    public class G1511_AssuranceMaladie : GroupeBase
    {
        /// <summary>
        /// Date AVP
        /// </summary>
        [DataInGroupSV(0)]
        public DateTime? DateAVP { get; set; }
        /// <summary>
        /// Indicateur régime Alsace-Moselle
        /// </summary>
        [DataInGroupSV(1)]
        public string IndicateurRegimeAlsaceMoselle { get; set; }
    }

    /// <summary>
    /// Maternity group with a single date at position 0.
    /// </summary>
    public class G1512_AssuranceMaternite : GroupeBase
    {
        [DataInGroupSV(0)]
        public DateTime? DateMaternite { get; set; }
    }

    /// <summary>
    /// Work-accident group: the date at position 0, then the accident number and its key.
    /// </summary>
    public class G1513_AssuranceAT : GroupeBase
    {
        /// <summary>
        /// The order date, number, key must match the group layout for the positional mapping.
        /// </summary>
        [DataInGroupSV(0)]
        public DateTime? DateAT { get; set; }
        [DataInGroupSV(1)]
        public string NumeroAT { get; set; }
        [DataInGroupSV(2)]
        public string CleAT { get; set; }
    }

    /// <summary>
    /// Assurance SMG
    /// </summary>
    public class G1515_AssuranceSMG : GroupeBase
    {
        /// <summary>
        /// Montant total SMG
        /// </summary>
        [DataInGroupSV(0)]
        public decimal MontantTotalSMG { get; set; }
    }
}
