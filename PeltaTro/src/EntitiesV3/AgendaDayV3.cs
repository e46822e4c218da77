using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    ///     Planning du jour
    /// </summary>
    public class AgendaDayV3
    {
        /// <summary>
        ///     La date de RDV
        /// </summary>
        [CaldelixConversion("Jour", CaldelixTypeV3 = "JDATC")]
        public DateTime DateRdv { get; set; }

        /// <summary>
        ///     Ouverture matin
        /// </summary>
        [CaldelixConversion("OpenAM", CaldelixTypeV3 = "JHEURC")]
        public DateTime OuvertureAM { get; set; }

        /// <summary>
        ///     Fermeture matin
        /// </summary>
        [CaldelixConversion("CloseAM", CaldelixTypeV3 = "JHEURC")]
        public DateTime FermetureAM { get; set; }

        /// <summary>
        ///     Ouverture après midi
        /// </summary>
        [CaldelixConversion("OpenPM", CaldelixTypeV3 = "JHEURC")]
        public DateTime OuverturePM { get; set; }

        /// <summary>
        ///     Fermeture après midi
        /// </summary>
        [CaldelixConversion("ClosePM", CaldelixTypeV3 = "JHEURC")]
        public DateTime FermeturePM { get; set; }

        /// <summary>
        ///     Combien de RDV sont planifiées pour ce jour
        /// </summary>
        [CaldelixConversion("NbRDV")]
        public ushort NombreRdv { get; set; }

        /// <summary>
        ///     La liste des RDV du jour
        /// </summary>
        /// <value>Longueur maximale : 150</value>
        [CaldelixConversion("RDV")]
        [MaxLength(150)]
        public List<AgendaRdvV3> Rdvs { get; set; }

        /// <summary>
        /// Constructor AgendaDayV3
        /// </summary>
        public AgendaDayV3()
        {
            // Starts empty so callers can add appointments without a null check. NombreRdv is not
            // updated when this list changes.
            Rdvs = new List<AgendaRdvV3>();
        }
    }
}
