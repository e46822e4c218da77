/*
 * Concrete COM-creatable ISender, with a parameterless constructor for COM creation and a copy
 * constructor like Receiver's.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace OblaDor.Sms.XClient
{
    [
        Guid("0CBA7442-2B97-45DC-AA31-C970EF62310F"),
        ProgId("OblaDor.Sms.XClient.Sender"),
        ClassInterface(ClassInterfaceType.None),
        ComVisible(true),
    ]
    public class Sender : ISender
    {
        public Sender() : base()
        {
        }

        /// <summary>
        /// Copies the eight ISender properties, and a null argument leaves the defaults. PoolDelete
        /// builds a Sender with only IdCyvelix set, so code reading a Sender cannot count on the
        /// other fields being filled.
        /// </summary>
        public Sender(ISender sender) : base() 
        {
            if (sender != null)
            {
                Id = sender.Id;
                IdRequired = sender.IdRequired;
                IdCyvelix = sender.IdCyvelix;
                Name = sender.Name;
                FirstName = sender.FirstName;
                Civility = sender.Civility;
                Email = sender.Email;
                PhoneNumber = sender.PhoneNumber;
            }
        }

        public int Id { get; set; }

        public bool IdRequired { get; set; } //par défaut il s'agit d'un INT32, par défaut nul

        /// <summary>
        /// Identifiant Cyvelix du praticien
        /// </summary>
        public int IdCyvelix { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string Civility { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
    }
}
