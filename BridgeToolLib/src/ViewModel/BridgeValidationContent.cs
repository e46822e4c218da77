/*
 * Holds one BridgeVM together with a list of ActeBridgeVM items as a single object; BridgeBase
 * starts null.
 */
using System.Collections.Generic;

namespace BridgeToolLib.ViewModel
{
    public class BridgeValidationContent
    {
        public BridgeVM BridgeBase
        {
            get;
            set;
        }
        /// <summary>
        /// Starts as an empty list, but the public setter can still assign null.
        /// </summary>
        public List<ActeBridgeVM> Actes
        {
            get;
            set;
        } = new List<ActeBridgeVM>();
    }
}
