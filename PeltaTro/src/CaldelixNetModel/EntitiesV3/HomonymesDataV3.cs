/*
 * Describes one homonym candidate as a set of properties, each tagged with the external field name
 * used by CaldelixConversion. MaxLength caps string lengths and list element counts, while the
 * boolean flags report separately which identity parts were judged valid.
 */
using PeltaTro.EntitiesV3;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.CaldelixNetModel.EntitiesV3
{
    public class HomonymesDataV3
    {
        [CaldelixConversion("numero")]
        public int Numero { get; set; }

        [MaxLength(6)]
        [CaldelixConversion("numPerso")]
        public string NumeroPerso { get; set; }

        [CaldelixConversion("etCiv")]
        public EtatCivilV3 EtatCivil { get; set; }

        [CaldelixConversion("numFichePayeur")]
        public int NumeroFichePayeur { get; set; }

        [CaldelixConversion("numFicheAssure")]
        public int NumeroFicheAssure { get; set; }

        /// <summary>
        /// MaxLength on a list bounds how many entries it may hold (here 20), not the size of each
        /// entry.
        /// </summary>
        [MaxLength(20)]
        [CaldelixConversion("famPat")]
        public List<int> ListeFamillePatient { get; set; }

        [MaxLength(20)]
        [CaldelixConversion("famSecu")]
        public List<int> ListeFamilleSecu { get; set; }

        [CaldelixConversion("bnumSecuOK")]
        public bool IsNumeroSecuOK { get; set; }

        [CaldelixConversion("bAMO_OK")]
        public bool IsAMO_OK { get; set; }

        /// <summary>
        /// The property name keeps the external prefix, unlike its sibling flags.
        /// </summary>
        [CaldelixConversion("bAMC_OK")]
        public bool bAMC_OK { get; set; }

        [CaldelixConversion("bDateNaissOK")]
        public bool IsDateNaissanceOK { get; set; }

        [CaldelixConversion("bAdresseOK")]
        public bool IsAdresseOK { get; set; }

        [CaldelixConversion("bImgCarteOK")]
        public bool IsImageCarteOK { get; set; }

        /// <summary>
        /// Free-text field capped at 256 characters.
        /// </summary>
        [MaxLength(256)]
        [CaldelixConversion("szQualite")]
        public string szQualite { get; set; }

        /// <summary>
        /// Single character, not a bool, so it can hold more than two states.
        /// </summary>
        [CaldelixConversion("homonArchive")]
        public char HomonymeArchive { get; set; }
    }
}
