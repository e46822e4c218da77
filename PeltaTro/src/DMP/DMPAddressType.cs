/*
 * Address kinds numbered 1 to 6, and Unknown is 6, not 0.
 */
namespace PeltaTro.DMP
{
    public enum DMPAddressType
    {
        Domicile = 1,
        MainDomicile = 2,
        HolidayDomicile = 3,
        WorkPlace = 4,
        TemporaryAddress = 5,
        Unknown = 6
    }
}
