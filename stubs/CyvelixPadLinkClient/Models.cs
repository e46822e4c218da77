// Stand-in for the pad maker's link client library (not available): the practice, patient and
// content descriptions sent to the pad link server.
using System;
using System.Collections.Generic;

namespace CyvelixPadLinkClient
{
    public class DentalServiceProviderDetails
    {
        public DentalServiceProviderDetails(string provider, string practiceName, string[] practiceAddress, string providerNumber, DateTime licenceStartDate)
        {
            Provider = provider;
            PracticeName = practiceName;
            PracticeAddress = practiceAddress;
            ProviderNumber = providerNumber;
            LicenceStartDate = licenceStartDate;
        }

        public string Provider { get; set; }
        public string PracticeName { get; set; }
        public string[] PracticeAddress { get; set; }
        public string ProviderNumber { get; set; }
        public DateTime LicenceStartDate { get; set; }
    }

    public class PatientDetails
    {
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string dob { get; set; }
    }

    public class ExactPatientDetails : PatientDetails
    {
        public ExactPatientDetails(string reference, DateTime dateOfBirth, string title, string lastName, string firstName, int sex,
            string id, string socialSecurityNumber, string[] address, string postCode, string homePhone,
            string[] otherAddress, string city, string mobilePhone, string email, string workPhone)
        {
            Reference = reference;
            dob = dateOfBirth.ToString("dd/MM/yyyy");
            Title = title;
            LastName = lastName;
            FirstName = firstName;
            Sex = sex;
            Id = id;
            SocialSecurityNumber = socialSecurityNumber;
            Address = address;
            PostCode = postCode;
            HomePhone = homePhone;
            OtherAddress = otherAddress;
            City = city;
            MobilePhone = mobilePhone;
            Email = email;
            WorkPhone = workPhone;
        }

        public string Reference { get; set; }
        public string Title { get; set; }
        public int Sex { get; set; }
        public string SocialSecurityNumber { get; set; }
        public string[] Address { get; set; }
        public string PostCode { get; set; }
        public string HomePhone { get; set; }
        public string[] OtherAddress { get; set; }
        public string City { get; set; }
        public string MobilePhone { get; set; }
        public string Email { get; set; }
        public string WorkPhone { get; set; }
    }

    public class SignatureBox
    {
        public int page { get; set; }
        public int top { get; set; }
        public int left { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public string title { get; set; }
        public bool required { get; set; }
    }

    public class CPForm
    {
        public string Id { get; set; }
        public string displayName { get; set; }
        public bool isBuiltIn { get; set; }
        public List<SignatureBox> signParams { get; set; }
    }

    public class CPFilePdf
    {
        public string Id { get; set; }
        public string displayName { get; set; }
        public List<SignatureBox> signatureBoxes { get; set; }
    }
}
