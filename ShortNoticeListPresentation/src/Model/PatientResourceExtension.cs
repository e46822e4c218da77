/*
 * Converts a PatientV3 to a PatientResource with an explicit cast, as an extension method.
 */
using PeltaTro.EntitiesV3;
using Cyvelix.WebApi.Client.Resources;

namespace ShortNoticeList.Model
{
    public static class PatientResourceExtension
    {
        public static PatientResource ToResource(this PatientV3 p)
        {
            return (PatientResource)p;
        }
    }
}
