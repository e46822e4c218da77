namespace ShortNoticeList.Model
{
    /// <summary>
    /// Which side of an SMS conversation a message is on: sent by the practice (Me) or by the
    /// patient (You).
    /// </summary>
    public enum MessageSide
    {
        Me,
        You
    }
}
