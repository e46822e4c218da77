/*
 * Authentication modes numbered one after another from 1 to 25. Newtonsoft.Json writes enums as
 * their integers by default, so reordering or renumbering members changes what goes out in JSON.
 */
namespace PeltaTro.DMP
{
    public enum DMPAuthenticationMode
    {
        InternetProtocol = 1,
        InternetProtocolPassword = 2,
        Kerberos = 3,
        MobileOneFactorUnregistered = 4,
        MobileTwoFactorUnregistered = 5,
        MobileOneFactorContract = 6,
        MobileTwoFactorContract = 7,
        Password = 8,
        PasswordProtectedTransport = 9,
        PreviousSession = 10,
        PublicKeyX509 = 11,
        PublicKeyPGP = 12,
        PublicKeySPKI = 13,
        PublicKeyXMLDigitalSignature = 14,
        Smartcard = 15,
        SmartcardPKI = 16,
        SoftwarePKI = 17,
        Telephony = 18,
        TelephonyNomadic = 19,
        TelephonyPersonalized = 20,
        TelephonyAuthenticated = 21,
        SecureRemotePassword = 22,
        SSL_TLSCertificateBasedClientAuthentication = 23,
        TimeSyncToken = 24,
        /// <summary>
        /// Unspecified is 25, so an unset value, which is 0, matches no member.
        /// </summary>
        Unspecified=25



    }
}
