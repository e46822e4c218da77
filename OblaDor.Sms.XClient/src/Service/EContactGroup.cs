/*
 * Contact groups: PATIENT is zero and therefore the default, and OTHERS is one.
 */
namespace OblaDor.Sms.XClient.Service
{
    public enum EContactGroup
    {
        PATIENT = 0,

        OTHERS
    }
}
