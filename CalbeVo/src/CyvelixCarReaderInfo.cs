using System.Collections.Generic;
using CalbeVo.Extensions;

namespace CalbeVo
{
    /// <summary>
    /// Configuration des lecteurs de cartes lue dans le fichier ini.
    /// </summary>
    public class CyvelixCarReaderInfo
    {
        /// <summary>
        /// Each property maps to an ini section and key; the last argument filters keys by pattern,
        /// here LecteurCPS followed by optional digits.
        /// </summary>
        [IniSerializer("PCSC", "ModePCSC", null, null)]
        public bool IsPCSCMode { get; set; }

        [IniSerializer("Lecteur", null, null, null)]
        public Dictionary<string, int> LecteursIndexByCab { get; set; }

        [IniSerializer("PCSC", null, null, "^LecteurCPS\\d*$")]
        public Dictionary<string, string> LecteursPCSCByCab { get; set; }
    }
}
