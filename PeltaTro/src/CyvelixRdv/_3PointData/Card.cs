/*
 * Data-contract card carrying a type, an id, an Appointments body and the list of ActionPossible
 * entries offered on it. Each ActionPossible names an action and gives the type and id of a card.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PeltaTro.CyvelixRdv._3PointData
{
    [DataContract]
    public class Card
    {
        [DataMember]
        public string CardType { get; set; }

        [DataMember]
        public string CardId { get; set; }

        [DataMember]
        public Appointments Body { get; set; }

        [DataMember]
        public List<ActionPossible> Actions { get; set; }
    }

    public class ActionPossible
    {
        public ActionPossible()
        {
        }

        public string CardType { get; set; }

        [DataMember]
        public string CardId { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
