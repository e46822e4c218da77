/*
 * Result of the reader-list command: StatusResultIC members plus a list of ReaderInfo entries,
 * each pairing numeric access-mode and slot-type codes with their text forms.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaTro.DMP
{   
    public class CardReadersInfoResultIC: StatusResultIC
    {
        /// <summary>
        /// Has no JsonProperty, so it binds by its own name, Readers.
        /// </summary>
        public List<ReaderInfo> Readers { get; set; }
    }

    public class ReaderInfo
    {
        [JsonProperty("i_accessMode")]
        public int AccessMode { get; set; }
        [JsonProperty("i_slotType")]
        public int SlotType { get; set; }
        [JsonProperty("s_accessMode")]
        public string AccessModeDesc { get; set; }
        [JsonProperty("s_name")]
        public string Name { get; set; }
        [JsonProperty("s_slotType")]
        public string SlotTypeDesc { get; set; }
    }
}
