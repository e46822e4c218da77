using SelbeRa.Models;
using System;
using System.IO;

namespace SelbeRa.Helpers
{
    /// <summary>
    /// Builds what a signature session is opened with: the practice (this workstation), the
    /// patient, and the content id of the PDF sent.
    /// </summary>
    public static class SessionHelper
    {
        /// <summary>
        /// Patients are numbered from 1 in the session.
        /// </summary>
        public const int PatientId = 1;

        public static CabinetPraticien CreateCabinet()
        {
            return new CabinetPraticien { Name = Environment.MachineName };
        }

        public static PatientBase CreatePatient(string lastname, string firstname, string title)
        {
            return new PatientBase { ID = PatientId.ToString(), LastName = lastname, FirstName = firstname, Title = title };
        }

        /// <summary>
        /// The file name without extension: "C:\docs\devis 12.pdf" gives "devis 12".
        /// </summary>
        public static string GetContentId(string filenamePdf)
        {
            return Path.GetFileNameWithoutExtension(filenamePdf);
        }
    }
}
