/*
 * Civility values starting at 1, with Mister 2 and Miss 3; Display names give Inconnu, M and Mme.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.DMP
{
    public enum Civ
    {
        [Display(Name = "Inconnu")]
        Unknown = 1,

        [Display(Name = "M")]
        Mister, // = 2,

        [Display(Name = "Mme")]
        Miss // = 3
    }
}
