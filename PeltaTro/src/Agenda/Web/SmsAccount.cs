/*
 * Holds an SMS account login, its password as a byte array, and the Praticien entries linked to
 * it, which the constructor creates as an empty list.
 */
using System.Collections.Generic;
namespace PeltaTro.Agenda.Web
{
    public class SmsAccount
    {
        public SmsAccount()
        {
            Praticiens = new List<Praticien>();
        }

        public int SmsAccountId { get; set; }
        public string Login { get; set; }
        public byte[] Password
        {
            get;
            set;
        }
        public ICollection<Praticien> Praticiens { get; set; }
    }
}
