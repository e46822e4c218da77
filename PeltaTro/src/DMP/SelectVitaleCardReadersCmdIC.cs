/*
 * Picks a vitale card reader by number and name, sent under the hl_getVitaleCard command that the
 * constructor sets.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    /// <summary>
    /// Sélectionne un lecteur de carte vitale
    /// </summary>
    public class SelectVitaleCardReadersCmdIC : SessionBaseCommandIC
    {
        public SelectVitaleCardReadersCmdIC() => Command = "hl_getVitaleCard";

        [JsonProperty("i_readerNumber")]
        public int ReaderIndex { get; set; }

        [JsonProperty("s_readerName")]
        public string Name { get; set; }
    }
}
