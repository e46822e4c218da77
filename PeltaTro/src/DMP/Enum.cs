/*
 * Defines DMP status, sex, guardian and OK/ERROR codes. The first three start at 1, so their
 * default value 0 names no member, while Status defaults to ERROR.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.DMP
{
    public enum DMPStatus
    {
        Exist = 1,
        Closed,
        NotExisting,
        Error
    }

    public enum DMPSex
    {
        [Display(Name = "Inconnu")]
        Unknown = 1,
        [Display(Name = "Homme")] 
        Male,
        [Display(Name = "Femme")] 
        Female
    }

    public enum Guardian
    {
        No = 1,
        Yes
    }

    public enum Status
    {
        ERROR,
        OK
    }
}
