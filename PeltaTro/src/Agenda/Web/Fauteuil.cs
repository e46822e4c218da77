/*
 * Data holder deriving from WebBaseModel that links to one owning Praticien through PraticienId
 * and Praticien. It also keeps a separate Praticien list and an RdvZoneActe list, both created
 * empty by the constructor.
 */
using System.Collections.Generic;

namespace PeltaTro.Agenda.Web
{
    public class Fauteuil : WebBaseModel
    {
        public Fauteuil()
        {
            Praticiens = new List<Praticien>();
            RdvZoneActes = new List<RdvZoneActe>();
        }

        public int FauteuilId { get; set; }
        public string Nom { get; set; }
        public string Salle { get; set; }
        public string Observation { get; set; }

        public int PraticienId { get; set; }
        public Praticien Praticien { get; set; }

        public byte[] Avatar { get; set; }
        /// <summary>
        /// Colour kept as an int, the same form as ColorPalette.Color and Praticien.Couleur.
        /// </summary>
        public int Couleur { get; set; }
        public int IndexFauteuilPerPraticienId { get; set; }

        public IList<Praticien> Praticiens { get; set; }
        public IList<RdvZoneActe> RdvZoneActes { get; set; }
    }
}
