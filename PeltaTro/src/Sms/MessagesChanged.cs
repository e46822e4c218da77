namespace PeltaTro.Sms
{
    /// <summary>
    /// Signal relayed to the other stations when a sender's message list changes: the sender and
    /// how many messages were added.
    /// </summary>
    public class MessagesChanged : Base
    {
        public int IdSender { get; set; }

        public int Added { get; set; }
    }
}
