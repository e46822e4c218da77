using System;
using System.Diagnostics.CodeAnalysis;

namespace PeltaTro.Sms
{
    /// <summary>
    /// Shared request header: every message derived from Base carries the sending instance and the
    /// submission time.
    /// </summary>
    public class Base
    {
        /// <summary>
        /// contiendra le nom de l'example du logiciel qui a envoyé la demande
        /// <remarks>ce nom permettra d'identifer le retour d'evenemnet</remarks></summary>
        public string Origin { get; set; }

        /// <summary>
        /// temps que la demande de sms a été envoyé
        /// </summary>
        public DateTime SubmitRequestDate { get; set; }
    }
}
