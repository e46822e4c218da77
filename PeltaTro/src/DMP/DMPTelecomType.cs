using System;

namespace PeltaTro.DMP
{
    /// <summary>
    /// Type des informations de contact (adresse électronique, url, fax ou téléphone par exemple).
    /// </summary>
    public enum DMPTelecomType
    {
        /// <summary>
        /// Unknown takes the last value rather than 0, so an unset field (0) matches no member.
        /// </summary>
        Phone = 1, 
        Fax = 2, 
        ElectronicAddress = 3, 
        AddressHttp = 4, 
        AddressFtp = 5, 
        AddressMllp = 6, 
        Unknown = 7
    }
}
