/*
 * Describes a channel tree of Canal, Pad and Lad entries, each matched by Id. It resolves the
 * SESAM resource name for a channel and pad, using Lad 1 for the practitioner resource and Lad 0
 * for the reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaTro.EntitySV
{
    public class GalssObject
    {
        #region Properties

        public List<Canal> Canaux { get; set; }

        #endregion

        #region Methods

        public string GetNomRessourcePS(int canal, int pad) => NomSesam(canal, pad, 1);
        public string GetNomRessourceLecteur(int canal, int pad) => NomSesam(canal, pad, 0);

        #endregion

        /// <summary>
        /// Each level uses Single, so any missing or duplicate Id at any level throws
        /// InvalidOperationException instead of returning null.
        /// </summary>
        private string NomSesam(int canal, int pad, int lad) => 
            Canaux.Where(c => c.Id == canal).Single()
            .Pads.Where(p => p.Id == pad).Single()
            .Lads.Where(l => l.Id == lad).Single().NomSesam;
    }

    public class Canal
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int PortCOM { get; set; }

        public int Vitesse { get; set; }

        public int Depart { get; set; }

        public int Donnees { get; set; }

        public int Parite { get; set; }

        public int Arret { get; set; }

        public List<Pad> Pads { get; set; }
    }


    public class Pad
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public List<Lad> Lads { get; set; }
    }


    public class Lad
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string NomSesam { get; set; }
    }
}
