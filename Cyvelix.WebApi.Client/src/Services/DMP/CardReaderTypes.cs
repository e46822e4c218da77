using CalbeVo;

namespace Cyvelix.WebApi.Client.Services.DMP
{
    /// <summary>
    /// Slot types of the connector's readers (ReaderInfo.SlotType), as CalbeVo.SlotType numbers them.
    /// </summary>
    public static class CardReaderType
    {
        public const int Vitale = (int)SlotType.Vitale;
        public const int CPS = (int)SlotType.CPS;
    }

    /// <summary>
    /// Access modes of the connector's readers (ReaderInfo.AccessMode), as CalbeVo.AccessMode
    /// numbers them: a pinpad reader is reached through the GALSS.
    /// </summary>
    public static class ReaderAccesType
    {
        public const int PCSC = (int)AccessMode.PCSC;
        public const int Pinpad = (int)AccessMode.GALSS;
    }
}
