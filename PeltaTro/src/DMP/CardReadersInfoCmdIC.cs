/*
 * Session command with no fields beyond the session id and its command name.
 */
namespace PeltaTro.DMP
{
    public class CardReadersInfoCmdIC : SessionBaseCommandIC
    {
        public CardReadersInfoCmdIC()
        {
            Command = "hl_getPcscReaders";
        }
    }
}
