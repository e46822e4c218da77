using System.Diagnostics.CodeAnalysis;

namespace PeltaTro.Sms
{
    /// <summary>
    /// Same fields as Receiver, but the class has no constructor that calls Reset, so a new
    /// instance has ids of 0, null strings and a delay of 0 until Reset is called.
    /// </summary>
    public class Sender : Base
    {
        /// <summary>
        /// Identifiant du client
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Identifiant interne cyvelix
        /// </summary>
        public int IdCyvelix { get; set; }
        /// <summary>
        /// nom du destinataire 
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Prenom du destinataire 
        /// </summary>
        public string FirstName { get; set; }
        /// <summary>
        /// Civilité
        /// </summary>
        public string Civility { get; set; }
        /// <summary>
        /// adresse postale du destinataire
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// Email du destinataire
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// Numéro de telephone, ne pas oublier la regle d'internationalisation des numéros<br/>
        /// Le numéro doit etre au format more-geographic
        /// </summary>
        public string PhoneNumber { get; set; }
        public int ReminderDelay_hour { get; set; }

        /// <summary>
        /// Puts the values back to the unset state: -1 ids, empty strings and a 24-hour delay.
        /// </summary>
        public void Reset()
        {
            this.Id = -1;
            this.IdCyvelix = -1;
            this.Name = "";
            this.FirstName = "";
            this.Civility = "";
            this.Address = "";
            this.Email = "";
            this.PhoneNumber = "";
            this.ReminderDelay_hour = 24;
        }
    }
}
