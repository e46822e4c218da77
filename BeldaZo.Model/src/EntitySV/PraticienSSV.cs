using PeltaTro.GroupeB2;
using System.Collections.Generic;

namespace PeltaTro.EntitySV
{
    /// <summary>
    /// Praticien pour les tarifications par SADIR V (Tm)
    /// </summary>
    public class PraticienSSV
    {
        /// <summary>
        /// Holder plus the list of practice situations.
        /// </summary>
        public G0001_TitulairePS Titulaire { get; set; }

        public List<G0002_SituationPS> Situations { get; set; }
    }
}
