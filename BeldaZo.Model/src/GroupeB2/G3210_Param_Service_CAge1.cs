/*
 * Pairs a nullable birth date with a modifier code, at positions 0 and 1; the date may be absent.
 */
using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3210
    /// </summary>
    public class G3210_Param_Service_CAge1 : GroupeBase
    {

        [DataInGroupSV(0)]
        public DateTime? DateNaissance { get; set; }

        [DataInGroupSV(1)]
        public string CodeModificateur { get; set; }
    }
}
