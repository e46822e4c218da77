using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace PeltaTro.EntitiesV3
{
    public class AgendaObs
    {
        /// <summary>
        ///     Le numero de la remarque
        /// </summary>
        [CaldelixConversion("numero")]
        public uint Numero { get; set; }

        /// <summary>
        ///     La longueur de la remarque
        /// </summary>
        [CaldelixConversion("longueur")]
        public short Longueur { get; set; }

        /// <summary>
        ///     Pour une question d'alignement 
        /// </summary>
        /// <value>Longueur maximale : 30</value>
        [CaldelixConversion("reserve")]
        [MaxLength(30)]
        public byte[] Reserve { get; set; }

        /// <summary>
        ///     Le champ de la remarque
        /// </summary>
        /// <value>Longueur maximale : 4096</value>
        [CaldelixConversion("RemarqRDV")]
        [MaxLength(4096)]
        public char[] ObservationArray { get; set; }

        /// <summary>
        ///     Le remarque (synchronise sur le remarqueArray)
        /// </summary>
        public string Observation
        {
            // Only the first Longueur chars form the text. A negative Longueur makes Take return
            // nothing, which gives an empty string.
            get => new string(ObservationArray.Take(Longueur).ToArray());
            set
            {
                // A null or empty value clears the remark and sets Longueur to 0.
                string s = "";
                if (!string.IsNullOrEmpty(value))
                {
                    s = value;
                }

                // Text longer than the buffer is cut to its length, for example 5000 chars are
                // stored as 4096.
                Longueur = (short) (s.Length < ObservationArray.Length ? s.Length : ObservationArray.Length);
                // Chars past the new length keep their old contents, and the getter hides them
                // through Longueur.
                System.Array.Copy(s.ToArray().Take(Longueur).ToArray(), ObservationArray, Longueur);
            }
        }

        /// <summary>
        /// The buffers are allocated at full size so Observation can write into them straight away.
        /// </summary>
        public AgendaObs()
        {
            ObservationArray = new char[4096];
            Reserve = new byte[30];
        }
    }
}
