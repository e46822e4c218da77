using Newtonsoft.Json.Converters;

namespace OblaDor.Sms.XClient
{
    /// <summary>
    /// Reads the IReceiver of a pool file back as a Receiver.
    /// </summary>
    public class ReceiverConverter : CustomCreationConverter<IReceiver>
    {
        public override IReceiver Create(System.Type objectType) => new Receiver();
    }

    /// <summary>
    /// Reads the IMessage of a pool file back as a Message.
    /// </summary>
    public class MessageConverter : CustomCreationConverter<IMessage>
    {
        public override IMessage Create(System.Type objectType) => new Message();
    }
}
