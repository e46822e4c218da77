/*
 * Models a Canal, Pad and Lad tree and resolves a NomSesam name from it. Each lookup builds a name
 * by appending a number to a fixed prefix, so canal 1 and pad 0 match "CANAL1" and "PAD0".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaTro.EntitySV
{
    public class GalssObject
    {
        public List<Canal> Canaux { get; set; }
        public static readonly string CANAL_NAME = "CANAL";

        public static readonly string PAD_NAME = "PAD";

        public static readonly string LAD_NAME = "LAD";




        public string GetNomRessourcePS(int canal, int pad)
        {
            // The PS resource is the LAD2 entry of the chosen pad; the reader resource below is
            // LAD1.
            return NomSesam(canal, pad, 2);
        }
        public string GetNomRessourceLecteur(int canal, int pad)
        {
            return NomSesam(canal, pad, 1);
        }

        private string NomSesam(int canal, int pad, int lad)
        {
            // First takes the earliest canal and pad with the wanted name, while Single needs
            // exactly one matching lad. A missing name at any level throws
            // InvalidOperationException, as does a duplicated lad. Canaux must be set before this
            // is called.
            return Canaux.Where(c => c.Name == CANAL_NAME + canal.ToString()).First().Pads.Where(p => p.Name == PAD_NAME + pad.ToString()).First().Lads.Where(l => l.Name == LAD_NAME + lad.ToString()).Single().NomSesam;
        }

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
        public string PCSC { get; set; }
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
