using System;
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    ///     L'appel à la fonction 53 est un appel qui sera fait par les noeuds V3 pour récupérer le journal de l'agenda
    /// </summary>
    public class AgendaLogV3
    {
        /// <summary>
        /// Numero du cabinet ???
        /// </summary>
        public uint NumeroCabinet { get; set; }

        /// <summary>
        /// Le numero de la journee RDV
        /// </summary>
        [CaldelixConversion("JourLog", CaldelixTypeV3 = "JNBRC")]
        public ushort JourLog { get; set; }

        /// <summary>
        /// L'heure de l'acte JHEURW
        /// </summary>
        /// <value>Longueur maximale : 6</value>
        [MaxLength(6)]
        [CaldelixConversion("HeureLog")]
        public string HeureLog { get; set; }

        /// <summary>
        /// Le numero  de la journee du RDV JNBRC
        /// </summary>
        [CaldelixConversion("JourRDV")]
        public ushort JourRDV { get; set; }

        /// <summary>
        /// Le numero de la Journée où l'acte está? ????
        /// </summary>
        [CaldelixConversion("JourDEP")]
        public ushort JourDEP { get; set; }

        /// <summary>
        /// Le cabinet du depart (reservé) ????
        /// </summary>
        [CaldelixConversion("CabDEP")]
        public byte CabDEP { get; set; }

        /// <summary>
        /// Heure de début de la première plage de la journée RDV JHEURC
        /// </summary>
        [CaldelixConversion("OpenAM", CaldelixTypeV3 = "JHEURC")]
        public DateTime OpenAM { get; set; }

        /// <summary>
        /// Heure de fin de la première plage de la journée RDV JHEURC
        /// </summary>
        [CaldelixConversion("CloseAM", CaldelixTypeV3 = "JHEURC")]
        public DateTime CloseAM { get; set; }

        /// <summary>
        /// Heure de début de la deuxième plage de la journée RDV JHEURC
        /// </summary>
        [CaldelixConversion("OpenPM", CaldelixTypeV3 = "JHEURC")]
        public DateTime OpenPM { get; set; }

        /// <summary>
        /// Heure de fin de la deuxième plage de la journée RDV JHEURC
        /// </summary>
        [CaldelixConversion("ClosePM", CaldelixTypeV3 = "JHEURC")]
        public DateTime ClosePM { get; set; }

        /// <summary>
        /// Le type d'acte toAjr = 0 , toRdvInsert = 1, toRdvDelete = 2, toRdvModify = 3
        /// </summary>
        [CaldelixConversion("TypeLog")]
        public AgendaActionType TypeLog { get; set; }

        /// <summary>
        ///     Le planning du nouveau RDV
        /// </summary>
        /// <remarks>
        ///     La valeur est facultative et n'est renseigné que pour les appelle de RDV
        /// </remarks>
        [CaldelixConversion("RDV")]
        public AgendaRdvV3 RDV { get; set; }

        /// <summary>
        ///     L'ancien RDV est facultatif et ne s'applique que dans le contexte détectable côté v2 comme suit :
        /// </summary>
        /// <remarks>
        ///     Cela s'applique à un noeud v3 qui veut simuler la position ou la déplacement d'un nouveau RDV
        ///     Les valeurs serons simulé (si le cabinet v2 ne répond pas aux contrainte) et supprimé sinon.
        /// </remarks>
        [CaldelixConversion("RDVold")]
        public AgendaRdvV3 RDVold { get; set; }
    }
}
