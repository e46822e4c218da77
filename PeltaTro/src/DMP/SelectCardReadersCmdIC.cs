/*
 * Session command that selects a card reader, identified by both a reader number and a reader
 * name.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class SelectCardReadersCmdIC : SessionBaseCommandIC
    {
        public SelectCardReadersCmdIC()
        {
            Command = "hl_getCpxCard";
        }


        [JsonProperty("i_readerNumber")]
        public int ReaderIndex { get; set; }

        [JsonProperty("s_readerName")]
        public string Name { get; set; }
    }
}
