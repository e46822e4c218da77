/*
 * Concrete COM-creatable IReceiver, with a copy constructor that takes a snapshot of any
 * IReceiver.
 */
using PeltaTro.Sms;
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace OblaDor.Sms.XClient
{
    [
        Guid("4C9B2056-A958-4BF7-8543-55D4DD5342C3"),
        ProgId("OblaDor.Sms.XClient.Receiver"),
        ClassInterface(ClassInterfaceType.None),
        ComVisible(true)
    ]
    public class Receiver : IReceiver
    {
        /// <summary>
        /// A public parameterless constructor is needed so COM clients can create the class from
        /// its ProgId.
        /// </summary>
        public Receiver() : base()
        {
        }
        /// <summary>
        /// Copies all ten IReceiver properties one by one; a null argument leaves every property at
        /// its default (0, false or null). Strings are copied by reference, and since strings are
        /// immutable the copy stays independent of the source.
        /// </summary>
        public Receiver(IReceiver receiver) : base()
        {
            if (receiver != null)
            {
                Id = receiver.Id;
                IdRequired = receiver.IdRequired;
                IdCyvelix = receiver.IdCyvelix;
                Name = receiver.Name;
                FirstName = receiver.FirstName;
                Civility = receiver.Civility;
                Email = receiver.Email;
                PhoneNumber = receiver.PhoneNumber;
                PhoneNumberRequired = receiver.PhoneNumberRequired;
                ReminderDelay_hour = receiver.ReminderDelay_hour;
            }
        }

        public int Id { get; set; }
        public bool IdRequired { get; set; }
        public int IdCyvelix { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string Civility { get; set; }
        public string PhoneNumber { get; set; }
        public bool PhoneNumberRequired { get; set; }
        public string Email { get; set; }
        public int ReminderDelay_hour { get; set; }
    }
}
