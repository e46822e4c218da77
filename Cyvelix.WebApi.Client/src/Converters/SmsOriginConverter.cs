using PeltaTro.Sms;
using Newtonsoft.Json;
using System;

namespace Cyvelix.WebApi.Client.Converters
{
    /// <summary>
    /// Every IConversationTreeItem (the Child of an SmsOrigin) is read as SmsOrigin. Writing
    /// serializes the runtime object as is.
    /// </summary>
    public class SmsOriginConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(IConversationTreeItem);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return serializer.Deserialize<SmsOrigin>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
