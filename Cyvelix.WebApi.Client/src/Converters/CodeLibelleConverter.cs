/*
 * Newtonsoft.Json converter that reads any property declared as the ICodeLibelle interface by
 * deserializing it as the concrete CodeLibelleBase, and writes the value by serializing its
 * runtime object unchanged.
 */
using PeltaTro.EntitySV;
using Newtonsoft.Json;
using System;

namespace Cyvelix.WebApi.Client.Converters
{
    public class CodeLibelleConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Only the exact interface type matches, so properties declared with a concrete type
            // keep default handling.
            if (objectType == typeof(ICodeLibelle))
                return true;

            return false;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return serializer.Deserialize<CodeLibelleBase>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
