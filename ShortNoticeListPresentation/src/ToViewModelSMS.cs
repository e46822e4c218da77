/*
 * Maps an SMS to a chat-style resource, deciding which side of the conversation it appears on.
 */
using System;
using PeltaTro.OblaDor;
using ShortNoticeList.Model;
using PeltaTro.Sms;

namespace ShortNoticeList
{
    public static class ToViewModelSMS
    {
        public static SmsBodyResource ToResource(this SmsBody sms)
        {
            // The side is Me by default. It becomes You only when there is a recipient whose phone
            // number is blank. A null recipient therefore keeps Me.
            var side = MessageSide.Me;
            if(sms.Destinataire!= null && String.IsNullOrWhiteSpace(sms.Destinataire.Téléphone))
            {
                side = MessageSide.You;
            }
            // sms.Sms must not be null, because its text and scheduled send date are read here.
            var resource = new SmsBodyResource()
            {
                Side = side,
                Text = sms.Sms.Texte,
                Timestamp = sms.Sms.DateEnvoiProgrammé
            };

            return resource;
        }
    }
}
