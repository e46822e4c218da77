/*
 * Reads JSON for IRemindServiceConfiguration by loading the object into a JObject and letting
 * RemindServiceFactory choose a concrete configuration class from its "service" field. Writing is
 * turned off through CanWrite, so Newtonsoft serializes these values by its default rules. The
 * factory gives null for an unknown service value and also for any exception raised while choosing
 * or converting.
 */
using PeltaTro.Sms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Cyvelix.WebApi.Client.Converters
{
    public class RemindServiceConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) {
            return objectType == typeof(IRemindServiceConfiguration);
        }

        /// <summary>
        /// With CanWrite false, Newtonsoft does not call WriteJson below.
        /// </summary>
        public override bool CanWrite => false;

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            return RemindServiceFactory.IRemindServiceConfiguration(JObject.Load(reader));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            serializer.Serialize(writer, value);
        }


    }

    public static class RemindServiceFactory
    {
        public static IRemindServiceConfiguration IRemindServiceConfiguration(JObject jsonDescription) {
            try
            {
                return Build(jsonDescription);
            }
            catch
            {
                // Any failure, such as a missing "service" field making ToString throw on null,
                // becomes a null result instead of an error.
                return null;
            }
        }

        private static IRemindServiceConfiguration Build(JObject jsonDescription) {
            // The match is on these exact, case-sensitive strings; any other value falls through
            // to null.
            switch (jsonDescription["service"].ToString()) {
                case "LAST_REMINDER":
                    return jsonDescription.ToObject<LastReminderServiceConfiguration>();
                case "FIRST_REMINDER":
                    return jsonDescription.ToObject<FirstReminderServiceConfiguration>();
                case "CONFIRMATION":
                    return jsonDescription.ToObject<ConfirmationServiceConfiguration>();
            }
            return null;
        }
    }
}
