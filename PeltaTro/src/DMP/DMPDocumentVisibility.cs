/*
 * Lists DMP document visibility values as bits, and the combined members are sums of them, for
 * example 10 = 2 + 8 and 12 = 4 + 8.
 */
namespace PeltaTro.DMP
{
    public enum DMPDocumentVisibility
    {
        NotInvisible = 1, 
        InvisibleToPatient = 2,
        InvisibleToPractitioner = 4,
        InvisibleToLegalRepresentative = 8,
        InvisibleToPatientAndLegalRepresentative = 10,
        InvisibleToPractitionerAndLegalRepresentative = 12
    }
}
