/*
 * Record owned by one Praticien, with a label, an int Duree, a colour and a note. It links to
 * RdvEvenement and RdvZoneActe lists, which the constructor creates empty.
 */
using System.Collections.Generic;

namespace PeltaTro.Agenda.Web
{
    public class RdvType : WebBaseModel
    {
        public RdvType()
        {
            RdvEvenements = new List<RdvEvenement>();
            RdvZoneActes = new List<RdvZoneActe>();
        }
        public int RdvTypeId { get; set; }
        public int PraticienId { get; set; }
        public virtual Praticien Praticien { get; set; }
        public string Libelle { get; set; }
        public int Duree { get; set; }
        public int Couleur { get; set; }
        public string Observation { get; set; }
        public virtual IList<RdvEvenement> RdvEvenements { get; set; }
        public virtual IList<RdvZoneActe> RdvZoneActes { get; set; }
    }
}
