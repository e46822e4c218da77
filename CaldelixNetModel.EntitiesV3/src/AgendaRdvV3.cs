using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CaldelixNetModel.EntitiesV3
{
    /// <summary>
    /// One appointment. The 40 bytes of DataRemarqueRdv hold either an old free-text remark or,
    /// when byte 0 is zero, a packed layout: remark number in bytes 1 to 4, preview in bytes 5 to
    /// 20, SMS delay in byte 21 and phone in bytes 22 to 39.
    /// </summary>
    public class AgendaRdvV3
    {
        /// <summary>
        /// Indice du fauteuil sur lequel le patient doit se presenter
        /// </summary>
        [CaldelixConversion("Fauteuil")]
        public byte NumeroFauteuil              { get; set; }

        /// <summary>
        /// Date/heure de l'heure du debut de rdv
        /// </summary>
        [CaldelixConversion("Heure", CaldelixTypeV3 = "JHEURC")]
        public System.DateTime DateRdv          { get; set; }

        /// <summary>
        /// Duree du rdv en minutes
        /// </summary>
        [CaldelixConversion("Duree")]
        public ushort Duree                     { get; set; }

        /// <summary>
        /// Numero de la fiche de son patient
        /// </summary>
        [CaldelixConversion("Fiche")]
        public uint NumeroClient                { get; set; }

        /// <summary>
        /// Nom du patient
        /// </summary>
        [CaldelixConversion("nom")]
        [MaxLength(20)]
        public string NomPatient                { get; set; }

        /// <summary>
        /// Prenom du patient
        /// </summary>
        [CaldelixConversion("prenom")]
        [MaxLength(20)]
        public string PrenomPatient             { get; set; }

        /// <summary>
        /// Flags dont le bit 0 signife que le rdv sera a partir de maintenant
        /// </summary>
        [CaldelixConversion("Flags")]
        public byte FlagsRdv                    { get; set; }

        [CaldelixConversion("Colors")]
        public ushort Colors                    { get; set; }

        [CaldelixConversion("RemarqRDV")]
        [MaxLength(40)]
        public List<byte> DataRemarqueRdv       { get; set; }

        /// <summary>
        /// Les vieilles remarques sur le rdv
        /// </summary>
        public string OldRemarques
        {
            // Reads all the bytes as text in the system's default code page. Any exception, such
            // as a null list, gives null.
            get
            {
                try
                {
                    return System.Text.Encoding.Default.GetString(DataRemarqueRdv.ToArray()).Trim();
                }
                catch (System.Exception)
                {

                    return null;
                }
            }

            // Empty setter, so a value assigned here, including one assigned through Rdv, is
            // thrown away.
            internal set
            {
            }
        }

        public uint NumeroRemarque
        {
            get
            {
                // Little-endian: bytes 0,0x34,0x12,0,0 give 0x1234 = 4660. Any other value in byte
                // 0 means old text, and the result is then 0.
                if (DataRemarqueRdv[0] == 0)
                    return DataRemarqueRdv[1] + ((uint)DataRemarqueRdv[2] << 8) + ((uint)DataRemarqueRdv[3] << 16) + ((uint)DataRemarqueRdv[4] << 24);

                return 0;
            }

            // Setting this writes 0 to byte 0 and so switches the remark to the packed layout. The
            // list must already hold at least 5 bytes; the constructor fills it with 40 zeros.
            set
            {
                DataRemarqueRdv[0] = 0;
                DataRemarqueRdv[1] = (byte)(value & 0x000000FF);
                DataRemarqueRdv[2] = (byte)((value & 0x0000FF00) >> 8);
                DataRemarqueRdv[3] = (byte)((value & 0x00FF0000) >> 16);
                DataRemarqueRdv[4] = (byte)((value & 0xFF000000) >> 24);
            }
        }
        /// <summary>
        /// Apercu d'une remarque sur le rdv
        /// </summary>
        public string ApercuRemarque
        {
            get
            {
                if (DataRemarqueRdv[0] == 0)
                {
                    // Takes the 16 preview bytes and appends a 0 so that FindIndex always finds an
                    // end; 16 full bytes give eolpos 16.
                    var s = DataRemarqueRdv.Where((n, i) => i >= 5 && i < 21).ToList();
                    s.Add(0);
                    int eolpos = s.ToList().FindIndex(x => x == 0);
                    return System.Text.Encoding.Default.GetString(s.ToArray()).Substring(0, eolpos);
                }

                return null;
            }

            set
            {
                // Each char is cut to one byte, and only the first 16 are kept. Unused bytes and a
                // null value both give zeros.
                if (value != null)
                {
                    var s = value.ToArray();
                    for (int i = 0; i < 16; i++)
                    {
                        DataRemarqueRdv[i + 5] = i < s.Length ? (byte)s[i] : (byte)0;
                    }
                }
                else
                {
                    for (int i = 0; i < 16; i++)
                    {
                        DataRemarqueRdv[i + 5] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Delai d'envoi du SMS
        /// </summary>
        public byte DelaiSMS
        {
            get
            {
                // Old-style text has no delay byte, so it reads as 0.
                if (DataRemarqueRdv[0] != 0)
                    return 0;

                return DataRemarqueRdv[21];
            }

            // Unlike the getter, this writes byte 21 whatever the layout, and it needs a list of
            // at least 22 bytes.
            set
            {
                DataRemarqueRdv[21] = value;
            }
        }

        /// <summary>
        /// Le telephone auquel envoyer le SMS
        /// </summary>
        public string TelephoneSMS
        {
            get
            {
                if (DataRemarqueRdv[0] == 0)
                {
                    // Phone bytes 22 to 39 (18 bytes), read with the same added-zero end mark as
                    // the preview.
                    var s = DataRemarqueRdv.Where((n, i) => i >= 22 && i < 40).ToList();
                    s.Add(0);
                    int eolpos = s.ToList().FindIndex(x => x == 0);
                    return System.Text.Encoding.Default.GetString(s.ToArray()).Substring(0, eolpos);
                }

                return null;
            }

            set
            {
                if (value != null)
                {
                    var s = value.ToArray();
                    // Up to 18 chars, each cut to one byte; zero padding clears any longer number
                    // left from before.
                    for (int i = 0; i < 18; i++)
                    {
                        DataRemarqueRdv[i + 22] = i < s.Length ? (byte)s[i] : (byte)0;
                    }
                }
                else
                {
                    for (int i = 0; i < 18; i++)
                    {
                        DataRemarqueRdv[i + 22] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// The list starts as 40 zero bytes, so the indexed remark, preview, SMS and phone
        /// accessors can be used at once.
        /// </summary>
        public AgendaRdvV3()
        {
            DataRemarqueRdv = new List<byte>(new byte[40]);
        }
    }
}
