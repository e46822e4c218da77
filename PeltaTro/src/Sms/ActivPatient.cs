/*
 * Holds one patient's id, names and mobile number, with flags for registration and number
 * validity, plus a proposed activation number and a single-character position for it; every member
 * is a settable property with no logic.
 */
using System.Diagnostics;
using PeltaTro.Extensions;
using PeltaTro.OblaDor;

namespace PeltaTro.Sms
{
    /// <summary>
    /// The debugger summary shows only the id and names, so the phone fields and flags are seen
    /// only by expanding the object.
    /// </summary>
    [DebuggerDisplay("PatientId = {PatientId}, Name = {Name}, FirstName = {FirstName}")]
    public class ActivPatient
    {
        public int PatientId { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string MobilePhoneNumber { get; set; }
        public bool IsRegistered { get; set; }
        public bool MobilePhoneNumberIsValid { get; set; }
        public string ProposedPhoneNumberForActivation { get; set; }
        public char ProposedPhoneNumberPosition { get; set; }
    }
}
