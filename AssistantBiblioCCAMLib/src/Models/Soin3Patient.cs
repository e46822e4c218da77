using System;
using System.Collections.Generic;
using System.Linq;

namespace AssistantBiblioCCAMLib.Models
{
    /// <summary>
    /// Class containing old version of tblsoin to be able to read data
    /// </summary>
    public class Soin3Patient
    {
        public Soin3Patient() { }

        /// <summary>
        /// transform a Tblsoin3 to a new format
        /// </summary>
        /// <param name="CouleurSec"></param>
        /// <param name="soins"></param>
        public Soin3Patient(string CouleurSec, byte[] soins)
        {
            // Bit 1 is the first tooth; the byte array is read one tooth per entry, and the bit is
            // shifted left after each entry.
            uint dentCode = 1;
            HasSpecificite = false;
            CouleurSecondaire = CouleurSec;
            CodesSpecifiques = new Dictionary<int, Soin3CODEGR>();
            Array.ForEach(soins, (code) =>
            {
                // A byte that names no Soin3CODEGR member leaves codeProcedure at its default
                // value, and the tooth is still added.
                Enum.TryParse(code.ToString(), out Soin3CODEGR codeProcedure);
                // Add throws on a duplicate key, so two entries that decode to the same tooth
                // number would fail here.
                CodesSpecifiques.Add(SoinPatient.DecryptDent(dentCode), codeProcedure);
                // A uint holds 32 bits, so entries past the 32nd wrap the bit to zero.
                dentCode <<= 1;
            });

            // Only non-zero codes are counted, so a single coded tooth among empty ones does not
            // set HasSpecificite.
            if (CodesSpecifiques.Values.Count(val => val != 0) > 1)
                // two different (non-empty) procedures
                HasSpecificite = true;
        }
        /// <summary>
        /// HasSpecificite return true if there are 2 differents procedures for this soins
        /// </summary>
        public bool HasSpecificite { get; set; }
        /// <summary>
        /// CouleurSecondaire is the color as #RRGGBB
        /// </summary>
        public string CouleurSecondaire { get; set; }
        /// <summary>
        /// CodesSpecifiques contains procedures per dents in schema representation (Facial numbering)
        /// </summary>
        public Dictionary<int, Soin3CODEGR> CodesSpecifiques { get; set; } = new Dictionary<int, Soin3CODEGR>();

    }

}
