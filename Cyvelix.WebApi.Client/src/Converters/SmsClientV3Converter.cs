/*
 * Reads SmsClientV3 from JSON by loading it into a JObject, converting it with the default rules,
 * then setting EtatSMS and EtatRDV explicitly from the "etatSMS" and "etatRDV" fields as bytes.
 * Writing is turned off through CanWrite.
 */
using PeltaTro.EntitiesV3;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Cyvelix.WebApi.Client.Converters
{
    public class SmsClientV3Converter : JsonConverter
    {

        public override bool CanConvert(Type objectType) {
            return objectType == typeof(SmsClientV3);
        }

        public override bool CanWrite => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            return SmsClientV3Factory.Build(JObject.Load(reader));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            serializer.Serialize(writer, value);
        }

    }

    public static class SmsClientV3Factory
    {
        /// <summary>
        /// Sms ClientV3 factory. Convert JObject to SmsClientV3
        /// </summary>
        public static SmsClientV3 Build(JObject jsonDescription )
        {
            var entity = jsonDescription.ToObject<SmsClientV3>();

            // Unlike the reminder factory, nothing here catches errors, so a field that cannot be
            // cast to byte makes the whole read fail.
            entity.EtatSMS = (byte)jsonDescription["etatSMS"];
            entity.EtatRDV = (byte)jsonDescription["etatRDV"];

            return entity;
        }
    }
}
