/*
 * Per-Fauteuil hours for one JourSemaine, split into morning and afternoon open and close times
 * that are all nullable. It also carries flags for a closed day, a continuous day and
 * EstSemainePaire.
 */
using System;

namespace PeltaTro.Agenda.Web
{
    public class RdvHoraireOuverture : WebBaseModel
    {
        public int RdvHoraireOuvertureId { get; set; }

        public int FauteuilId { get; set; }
        public Fauteuil Fauteuil { get; set; }

        public bool EstSemainePaire { get; set; }
        public short JourSemaine { get; set; }
        public bool EstJourneeFermee { get; set; }
        public bool EstJourneeContinue { get; set; }
        public DateTime? OuvertureAM { get; set; }
        public DateTime? FermetureAM { get; set; }
        public DateTime? OuverturePM { get; set; }
        public DateTime? FermeturePM { get; set; }
    }
}
