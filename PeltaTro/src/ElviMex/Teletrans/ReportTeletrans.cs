using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.ElviMex.Teletrans
{
    /// <summary>
    /// Contains the information telling if it is OK to update a teletrans, 
    /// and informations of which files could not be send and which page of the teletrans are not full.
    /// These informations can be used to warn user to launch the telesheet teletransmission manually or to update praticens on the second.
    /// </summary>
    public  class ReportTeletrans
        {
        /// <summary>
        /// When false, the cabinet lists tell what must be sent by hand before updating.
        /// </summary>
        public Boolean IsOkForUpdate { get; set; }

        public List<ReportTeletransCabinet> ReportCabinets { get; set; }

   
        }

    /// <summary>
    /// One entry per cabinet and billing number, with the files it could not send.
    /// </summary>
    public class ReportTeletransCabinet
        {
        public int NumeroCabinet { get; set; }

        public String NumeroFacturation { get; set; }

        public String PractitionerName { get; set; }

        /// <summary>
        /// Both lists start empty, not null, so callers can add to them right away.
        /// </summary>
        public List<String> ListFSEDRENotSend { get; set; } = new List<string>();
        public List<String> ListFilesB2NotSend { get; set; } = new List<string>();
        }
}
