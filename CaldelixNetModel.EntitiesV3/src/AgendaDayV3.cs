/*
 * Models one agenda day for CaldelixConversion mapping. It holds the day's date, morning and
 * afternoon opening and closing times, an appointment count, and a list capped at 150 AgendaRdvV3
 * entries.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    public class AgendaDayV3
    {
        [CaldelixConversion("Jour", CaldelixTypeV3 = "JDATC")]
        public System.DateTime DateRdv          { get; set; }

        [CaldelixConversion("OpenAM", CaldelixTypeV3 = "JHEURC")]
        public System.DateTime OuvertureAM      { get; set; }

        [CaldelixConversion("CloseAM", CaldelixTypeV3 = "JHEURC")]
        public System.DateTime FermetureAM      { get; set; }

        [CaldelixConversion("OpenPM", CaldelixTypeV3 = "JHEURC")]
        public System.DateTime OuverturePM      { get; set; }

        [CaldelixConversion("ClosePM", CaldelixTypeV3 = "JHEURC")]
        public System.DateTime FermeturePM      { get; set; }

        /// <summary>
        /// NombreRdv is a stored field of its own, and nothing in this class keeps it equal to
        /// Rdvs.Count.
        /// </summary>
        [CaldelixConversion("NbRDV")]
        public ushort NombreRdv                 { get; set; }

        [CaldelixConversion("RDV")]
        [MaxLength(150)]
        public List<AgendaRdvV3> Rdvs             { get; set; }

        /// <summary>
        /// The constructor creates Rdvs as an empty list, so callers can add appointments without a
        /// null check.
        /// </summary>
        public AgendaDayV3()
        {
            Rdvs = new List<AgendaRdvV3>();
        }
    }
}
