/*
 * Holds a nullable birth date, an act code, and integer activity and phase numbers at positions 0
 * to 3; the date may be null.
 */
using System;

namespace PeltaTro.GroupeB2
{
    public class G3250_Compatibilite_ActeDentaire_Age : GroupeBase
    {
        [DataInGroupSV(0)]
        public DateTime? DateNaissance { get; set; }

        [DataInGroupSV(1)]
        public string CodeActe { get; set; }

        [DataInGroupSV(2)]
        public int CodeActivite { get; set; }

        [DataInGroupSV(3)]
        public int CodePhase { get; set; }
    }
}
