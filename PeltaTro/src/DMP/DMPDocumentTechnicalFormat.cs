/*
 * Lists the technical formats of DMP documents; values 1 to 7 run consecutively, while the three
 * emergency-directory formats stand apart at 40 to 42.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.DMP
{
    public enum DMPDocumentTechnicalFormat
    {
        Txt = 1, 
        Rtf = 2,
        Jpeg = 3,
        Tiff = 4,
        Pdf = 5,
        MedicalSummary = 6,
        BiologicalReport = 7,
        EmergencyDirectoryEhpadAdmission = 40,
        EmergencyDirectoryEhpadToEmergencyDepartment = 41,
        EmergencyDirectoryEmergencyDepartmentToEhpad = 42
    }
}
