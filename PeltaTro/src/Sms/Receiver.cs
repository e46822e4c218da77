using System.Diagnostics.CodeAnalysis;

namespace PeltaTro.Sms
{
    /// <summary>
    /// SMS recipient. The constructor calls Reset, so -1 ids mark an unset recipient.
    /// </summary>
    public class Receiver: Base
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
        /// <summary>
        /// Hours before the appointment at which the reminder goes out; Reset sets it to 24.
        /// </summary>
        public int ReminderDelay_hour { get; set; }

        /// <summary>
        /// Sentinel values: -1 ids mean "not assigned" and strings become empty rather than null.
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
        public Receiver()
        {
            Reset();
        }
        /// <summary>
        /// A null source throws; unlike the default constructor, this one does not call Reset.
        /// </summary>
        public Receiver(Receiver _copy)
        {
            Id = _copy.Id;
            IdCyvelix = _copy.IdCyvelix;
            Name = _copy.Name;
            FirstName =_copy.FirstName;
            Civility =_copy.Civility;
            Address = _copy.Address;
            Email = _copy.Email;
            PhoneNumber = _copy.PhoneNumber;
            ReminderDelay_hour = _copy.ReminderDelay_hour;
        }
    }
}
