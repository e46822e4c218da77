using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Droits AMO de l'assuré
    /// </summary>
    public class G0102_ServiceAMO : GroupeBase
    {
        /// <summary>
        /// Code service AMO famille
        /// </summary>
        [DataInGroupSV(0)]
        public string CodeServiceAMOFamille { set; get; }
        /// <summary>
        /// Date début service AMO famille
        /// </summary>
        [DataInGroupSV(1)]
        public DateTime? DateDebutServiceAMOFamille { set; get; }
        /// <summary>
        ///Date fin service AMO famille
        /// </summary>
        [DataInGroupSV(2)]
        public DateTime? DateFinServiceAMOFamille { get; set; }
    }
}
