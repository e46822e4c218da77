using System;
using System.Collections.Generic;

namespace SelbeRa.Models
{
    /// <summary>
    /// A signature tablet known to the CyvelixTab server; only an available one can receive a
    /// document.
    /// </summary>
    public class Device
    {
        public Guid id { get; set; }
        public string name { get; set; }
        public bool available { get; set; }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// The practice a session is opened for.
    /// </summary>
    public class CabinetPraticien
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// A patient of a session; ID is the patient's number as text.
    /// </summary>
    public class PatientBase
    {
        public string ID { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// A zone to sign, in millimetres on an A4 page; page is 0-based.
    /// </summary>
    public class SignatureBox
    {
        public string title { get; set; }
        public bool required { get; set; }
        public int page { get; set; }
        public int left { get; set; }
        public int top { get; set; }
        public int width { get; set; }
        public int height { get; set; }
    }

    /// <summary>
    /// Descriptor of a PDF sent to sign, with its signature zones.
    /// </summary>
    public class CyvelixTabFilePdf
    {
        public string Id { get; set; }
        public string displayName { get; set; }
        public List<SignatureBox> signatureBoxes { get; set; }
    }

    /// <summary>
    /// Answer of the CyvelixTab server: result holds the values returned.
    /// </summary>
    public class JSONGenericResponse
    {
        public List<object> result { get; set; }
    }

    /// <summary>
    /// Error body of the CyvelixTab server.
    /// </summary>
    public class ErrorCyvelixTab
    {
        public int ErrorCode { get; set; }
        public string ErrorText { get; set; }
    }
}
