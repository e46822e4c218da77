using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Free-text drug intolerance note for a patient. The text is stored as a fixed char buffer,
    /// TexteArray, plus a separate length column, txtLng, so only the first Longueur characters
    /// count and anything past them is leftover content.
    /// </summary>
    public class MedicamentIntoleranceQMV3
    {
        /// <summary>
        /// Obtient ou définit le numéro de patient auquel l'allergie est affecté
        /// </summary>
        [CaldelixConversion("client")]
        public int NumeroPatient { get; set; }

        /// <summary>
        /// Obtient ou définit la date d'enregistrement
        /// </summary>
        [CaldelixConversion("date", CaldelixTypeV3 = "JDATL")]
        public DateTime DateEnregistrement { get; set; }

        /// <summary>
        /// Obtient le numéro d'enregistrement (champ Auto-incrémenté)
        /// </summary>
        [CaldelixConversion("numQues")]
        public uint NumeroQM { get; set; }

        /// <summary>
        /// Obtient ou définit le numero de cabinet
        /// </summary>
        [CaldelixConversion("cabinet")]
        public ushort NumeroCabinet { get; set; }

        /// <summary>
        /// Obtient ou définie la longueur du texte
        /// </summary>
        [CaldelixConversion("txtLng")]
        public int Longueur { get; set; }

        /// <summary>
        /// Obtient ou définit le texte
        /// Le texte doit faire 4096 caractère au maximum pour MedicamentIntoleranceQM
        /// </summary>
        [MaxLength(4096)]
        [CaldelixConversion("Texte")]
        public char[] TexteArray { get; set; }

        /// <summary>
        /// Obtient ou définie le texte sur la base de Texte et txtLg "correxpondant"
        /// </summary>
        public string Texte
        {
            // Returns only the first Longueur characters of the buffer. For example, with Longueur
            // 5 and a buffer holding "Aspirine" from an earlier write, the result is "Aspir". A
            // null TexteArray throws here, and a negative Longueur gives an empty string.
            get { return new string(TexteArray.Take(Longueur).ToArray()); }
            set
            {
                // Null and empty input both become an empty string, which sets Longueur to 0 and
                // copies nothing.
                string txt = string.Empty;
                if(string.IsNullOrEmpty(value) == false)
                {
                    txt = value;
                }

                // The upper bound is the smaller of the buffer length and 32000. With the
                // 4096-character buffer from the constructor, this gives 4096.
                int maxLongueur = this.TexteArray.Length < 32000 ? this.TexteArray.Length : 32000;
                // Text longer than the bound is cut without any error. For example, 5000
                // characters in a 4096 buffer store 4096 and set Longueur to 4096. The cast to
                // short holds because the bound never goes above 32000.
                this.Longueur = (short)(txt.Length < maxLongueur ? txt.Length : maxLongueur);
                // Only the first Longueur slots are overwritten. Characters left in the buffer
                // from a longer earlier text stay there but fall outside Longueur, so the getter
                // does not return them.
                Array.Copy(txt.ToArray().Take(Longueur).ToArray(), this.TexteArray, Longueur);
            }
        }

        /// <summary>
        /// Allocates the text buffer up front so that both the Texte getter and its setter can rely
        /// on a non-null array of the full size.
        /// </summary>
        public MedicamentIntoleranceQMV3()
        {
            // The buffer length is the limit the Texte setter uses, and it matches the MaxLength
            // of 4096 on TexteArray.
            this.TexteArray = new char[4096];//Taille max d'après CYVELIX
        }
    }
}
