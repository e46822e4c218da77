/*
 * Lists the document an identity comes from; Unknow is 0, so an unset field defaults to it.
 */
namespace PeltaTro.INSi
{
    public enum IdentityOrigin
    {
        Unknow = 0,
        CarteVitale = 1,
        CarteSejour = 2,
        CNI = 3,
        LivretDeFamille = 4,
        Passport = 5,
        DemandeurAsile = 6,
        Other = 7
    }
}
