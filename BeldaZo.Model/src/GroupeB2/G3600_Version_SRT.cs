using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Service version group; all fields are strings except the modification date.
    /// </summary>
    public class G3600_Version_SRT : GroupeBase
    {
        /// <summary>
        /// Stocker les informations a la volée
        /// Appel d'un web service obligatoire
        /// </summary>
        [DataInGroupSV(0)]
        public string NumeroVersionSRT { get; set; }

        /// <summary>
        /// Par exemple recuperation du 2017
        /// </summary>
        [DataInGroupSV(1)]
        public string NumeroBaseVersionCCAM  { get; set; }

        /// <summary>
        /// Nullable, so a missing date stays null.
        /// </summary>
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
