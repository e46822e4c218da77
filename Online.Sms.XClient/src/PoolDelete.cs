/*
 * Replays a pooled message deletion. It is the object PoolFactory deserializes from a pool file
 * whose Action is Delete, and its DoIt sends a single DELETE_REMINDER request for the stored
 * message and receiver.
 */
using PeltaTro.Sms;
using static PeltaTro.Sms.Transmitter;
using Newtonsoft.Json;
using OblaDor.Sms.Framework;
using OblaDor.Sms.XClient.Service;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OblaDor.Sms.XClient
{
    public class PoolDelete : IPoolBase
    {
        /// <summary>
        /// Json.NET cannot construct an interface-typed property by itself, so deserialization of
        /// this property goes through ReceiverConverter, and Message below through
        /// MessageConverter.
        /// </summary>
        [JsonConverter(typeof(ReceiverConverter))]
        public IReceiver Receiver { get; set; }

        [JsonConverter(typeof(MessageConverter))]
        public IMessage Message { get; set; }

        public ERegisteredAction Action
        {
            get { return ERegisteredAction.Delete; }
        }

        /// <summary>
        /// Returns false without throwing if an argument is missing or the send throws. The file
        /// then gets its content back, so the request is replayed later.
        /// </summary>
        public bool DoIt()
        {
            try
            {
                if (Message != null
                    && Receiver != null)
                {
                    // The sender is rebuilt from the message alone: Message.IdSender becomes the
                    // Sender's IdCyvelix, and every other Sender field stays at its default.
                    var toSend = new List<SmsBody>()
                    {
                        MessageNetService.CastIntoEnvoiSms(
                            new Sender() { IdCyvelix = Message.IdSender },
                            Receiver, Message,
                            enumAction.DELETE_REMINDER)
                    };

                    return DataAccess.SendSmsActorObjets(toSend.ToArray());

                }
                else
                {
                    SmsLogManager.Log.Error("PoolDelete : Erreur dans les arguments d'entrée");
                    return false;
                }
            }
            catch (Exception ex)
            {
                SmsLogManager.Log.Error("PoolDelete : Erreur lors de la suppression d'un message", ex);
                return false;
            }
        }
    }
}
