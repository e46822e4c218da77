/*
 * Holds the Vitale and CPS reader resource names, mapped by IniSerializer to keys in the
 * SESAM-Vitale section.
 */
using CalbeVo.Extensions;

namespace CalbeVo
{
    public class PyxCarReaderInfo
    {
        [IniSerializer("SESAM-Vitale", "NomRessourceLecteur")]
        public string VitaleReaderName { get; set; }
        [IniSerializer("SESAM-Vitale", "NomRessourcePS")]
        public string CPSReaderName { get; set; }
      
    }
}
