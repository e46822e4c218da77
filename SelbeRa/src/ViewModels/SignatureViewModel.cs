using SelbeRa.Models;

namespace SelbeRa.ViewModels
{
    /// <summary>
    /// A signature zone drawn on the PDF, for the patient or the practitioner; a null signBox
    /// clears the zone.
    /// </summary>
    public class SignatureViewModel
    {
        public bool IsPatient { get; set; }
        public SignatureBox signBox { get; set; }
    }
}
