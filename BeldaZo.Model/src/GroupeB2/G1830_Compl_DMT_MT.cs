/*
 * Holds complementary act data for DMT and MT, each field placed by DataInGroupSV indexes 1 to 7.
 */
using System;

namespace PeltaTro.GroupeB2
{
    public class G1830_Compl_DMT_MT : GroupeActeBase
    {
       
        /// <summary>
        /// All seven properties are protected, so only this class and its subclasses can read or
        /// set them.
        /// </summary>
        [DataInGroupSV(1)]
        protected string CodeDiscipline { get; set; }
        [DataInGroupSV(2)]
        protected string ModeTraitement { get; set; }
        [DataInGroupSV(3)]
        protected string IdAppareillage { get; set; }
        [DataInGroupSV(4)]
        protected DateTime? DateInstallation { get; set; }
        [DataInGroupSV(5)]
        protected string PuissanceClasse { get; set; }
        [DataInGroupSV(6)]
        protected string ZoneImplantation { get; set; }
        [DataInGroupSV(7)]
        protected string NumeroOrdreExamen { get; set; }
    }
}
