/*
 * Group 3600 holds seven version fields read and written in index order. DateModifSRT uses twelve
 * yyyyMMddHHmm characters and reads as null when empty or unparseable, while a null is written as
 * twelve zeros.
 */
using System;

namespace PeltaTro.GroupeB2
{
    public class G3600_Version_SRT : GroupeBase
    {
        [DataInGroupSV(0)]
        public string NumeroVersionSRT { get; set; }

        [DataInGroupSV(1)]
        public string NumeroBaseVersionCCAM { get; set; }

        [DataInGroupSV(2)]
        public DateTime? DateModifSRT { get; set; }

        [DataInGroupSV(3)]
        public string VarianteSRT { get; set; }

        [DataInGroupSV(4)]
        public string CommentaireSRT { get; set; }

        [DataInGroupSV(5)]
        public string NumeroRevisionSRT { get; set; }

        [DataInGroupSV(6)]
        public string NumeroPartieLogicielle { get; set; }
    }
}
