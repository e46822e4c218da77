/*
 * A plain COM-creatable property bag implementing IMessage, with no logic or validation of its
 * own.
 */
using System;
using System.Runtime.InteropServices;

namespace OblaDor.Sms.XClient
{
    /// <summary>
    /// ClassInterfaceType.None exposes no class interface, so COM clients reach these members only
    /// through IMessage, after creating the object from the ProgId given.
    /// </summary>
    [Guid("6B9FE947-270B-476E-A14B-81CE4DD43D75"),
      ProgId("OblaDor.Sms.XClient.IMessage"),
      ClassInterface(ClassInterfaceType.None),
      ComVisible(true)]
    public class Message : IMessage
    {
        public int Id { get; set; }

        public bool IdRequired { get; set; } //par défaut il s'agit d'un INT32, par défaut nul

        public int IdSender { get; set; }

        public string Content { get; set; }

        public DateTime EventDate { get; set; }
        public bool EventDateRequired { get; set; }

        public string SearchQuery { get; set; }

        public bool SearchQueryRequired { get; set; }

        public EMessageNature Nature { get; set; }

        public EMessageTemplate Template { get; set; }

        public int Duration_minute { get; set; }

        public int FauteuilIndex { get; set; }
    }

}
