using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.Sauron
{
    /// <summary>
    /// le modéle de logging du serveur pour les clients
    /// </summary>
    public class LoggeurWeb
    {
        /// <summary>
        /// DateAction starts as the local time of construction. A caller who needs another moment
        /// must set it after creating the object.
        /// </summary>
        public LoggeurWeb()
        {
            // DateTime.Now is local time, not UTC, so entries from machines in different time
            // zones do not compare directly.
            DateAction = DateTime.Now;
        }
        /// <summary>
        /// l'Id du Logging
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// l'action exectué par le user, 
        /// Creation profile,
        /// add contact,edit,supprimer,...
        /// </summary>
        public string  Action { get; set; }

        /// <summary>
        /// description de l'action avec un templet
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// l'id du temp du client , ou l'id du client si elle éxiste
        /// </summary>
        public string IdClient { get; set; }

        /// <summary>
        /// l'etat de l'action,
        /// </summary>
        public bool? Etat { get; set; }

        /// <summary>
        /// la temp de l'action
        /// </summary>
        public DateTime DateAction { get; set; }

        /// <summary>
        /// l'enum du logiciel
        /// (Pc , Mobile,Poste)
        /// </summary>
        public Logiciel Logiciel { get; set; }

        /// <summary>
        /// la version du logiciel
        /// </summary>
        public string Version { get; set; }
       
    }
}
