/*
 * Declares a reading model for agenda colours: each of its sixteen properties holds an
 * AgendaCouleurActe and is tagged with FileIniConversion, naming the section "Agenda" and one
 * colour key. The last two attribute arguments are null on every property.
 */
using PeltaTro;
using PeltaTro.EntitiesV3;
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetDAL.Repository
{
    /// <summary>
    /// Internal, so the type is visible only inside this assembly.
    /// </summary>
    internal class AgendaCouleurActeForReading
    {
        /// <summary>
        /// The key string passed to the attribute, not the property name, identifies the entry
        /// inside the "Agenda" section.
        /// </summary>
        [FileIniConversion("Agenda", "Maron", null, null)]
        public AgendaCouleurActe Maron { get; set; }
        [FileIniConversion("Agenda", "Bleu", null, null)]
        public AgendaCouleurActe Bleu { get; set; }
        [FileIniConversion("Agenda", "Jaune", null, null)]
        public AgendaCouleurActe Jaune { get; set; }
        /// <summary>
        /// C# identifiers cannot contain spaces, so the property uses an underscore while the
        /// attribute keeps the exact key "Bleu clair". The same pattern applies to every "clair"
        /// colour below.
        /// </summary>
        [FileIniConversion("Agenda", "Bleu clair", null, null)]
        public AgendaCouleurActe Bleu_clair { get; set; }
        [FileIniConversion("Agenda", "Cyan clair", null, null)]
        public AgendaCouleurActe Cyan_clair { get; set; }
        [FileIniConversion("Agenda", "Noir", null, null)]
        public AgendaCouleurActe Noir { get; set; }
        [FileIniConversion("Agenda", "Rouge", null, null)]
        public AgendaCouleurActe Rouge { get; set; }
        [FileIniConversion("Agenda", "Vert", null, null)]
        public AgendaCouleurActe Vert { get; set; }
        [FileIniConversion("Agenda", "Magenta", null, null)]
        public AgendaCouleurActe Magenta { get; set; }
        [FileIniConversion("Agenda", "Cyan", null, null)]
        public AgendaCouleurActe Cyan { get; set; }
        [FileIniConversion("Agenda", "Gris", null, null)]
        public AgendaCouleurActe Gris { get; set; }
        [FileIniConversion("Agenda", "Gris clair", null, null)]
        public AgendaCouleurActe Gris_clair { get; set; }
        [FileIniConversion("Agenda", "Rouge clair", null, null)]
        public AgendaCouleurActe Rouge_clair { get; set; }
        [FileIniConversion("Agenda", "Vert clair", null, null)]
        public AgendaCouleurActe Vert_clair { get; set; }
        [FileIniConversion("Agenda", "Magenta clair", null, null)]
        public AgendaCouleurActe Magenta_clair { get; set; }
        /// <summary>
        /// Blanc is the last of the sixteen keys.
        /// </summary>
        [FileIniConversion("Agenda", "Blanc", null, null)]
        public AgendaCouleurActe Blanc { get; set; }
    }

}
