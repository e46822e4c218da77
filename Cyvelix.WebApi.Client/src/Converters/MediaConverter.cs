/*
 * Newtonsoft.Json converter that reads any property declared as the IMediaItem interface by
 * deserializing it as SmsBody, so every incoming media item becomes an SmsBody, and writes the
 * value by serializing it unchanged.
 */
using PeltaTro.Sms;
using PeltaTro.OblaDor;
using Newtonsoft.Json;
using System;

namespace Cyvelix.WebApi.Client.Converters
{
    public class MediaConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Only the exact interface type matches, so properties declared with a concrete media
            // type keep default handling.
            if (objectType == typeof(IMediaItem))
                return true;

            return false;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return serializer.Deserialize<SmsBody>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
