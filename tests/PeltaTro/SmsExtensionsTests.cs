/*
 * Tests for ToEntities on the SMS status view table. The view's rows for one message, one per
 * reply, are merged into a single SmsOrigin with its replies. A later message for the same
 * appointment, chair and patient is hung under it as Child. AddRow fills a row with fixed values
 * and sets the reply columns only when a reply id is given.
 */
using System;
using PeltaTro.Extensions;
using PeltaTro.Sms;
using Xunit;

namespace Tests.PeltaTro
{
    public class SmsExtensionsTests
    {
        /// <summary>
        /// Every row shares practitioner 7, patient 42, chair 2 and the same appointment time, so
        /// rows are grouped by idSMS unless the test changes IdClient.
        /// </summary>
        private static dsSMS.tbSMSStatutViewRow AddRow(dsSMS.tbSMSStatutViewDataTable table, long idSms, ESmsType type, DateTime sent, long? idReply, DateTime repliedAt)
        {
            var row = (dsSMS.tbSMSStatutViewRow)table.NewRow();
            row.idSMS = idSms;
            row.idPraticien = 7;
            row.IdClient = 42;
            row.Texte = "Rappel " + idSms;
            row.dtSoumission = sent;
            row.dtPrévisionEnvoi = sent.AddMinutes(-5);
            row.CodeStatut = 13002;
            row.strStatut = "Reçu";
            row.Téléphone = "0600000000";
            row.MsgType = (int)type;
            row.RID = "r" + idSms;
            row.SID = "s" + idSms;
            row.Supprimé = false;
            row.Prénom = "Anne";
            row.dtRendezVous = new DateTime(2026, 3, 2, 9, 30, 0);
            row.FauteuilIndex = 2;
            // Without a reply, the reply columns are left unset.
            if (idReply.HasValue)
            {
                row.IdReply = idReply.Value;
                row.TargetNumber = "0600000000";
                row.RepliedAt = repliedAt;
                row.Answer = "OUI";
                row.IsYes = true;
                row.IsNo = false;
            }
            table.Rows.Add(row);
            return row;
        }

        [Fact]
        public void ToEntities_MergesTheViewRowsOfAMessage_AndHangsTheFollowUpUnderIt()
        {
            var ds = new dsSMS();
            var view = ds.tbSMSStatutView;
            var sent = new DateTime(2026, 3, 1, 10, 0, 0);
            // The view repeats message 1 once per reply; message 2 is the confirmation sent later
            // for the same appointment, chair and patient.
            AddRow(view, 1, ESmsType.REMINDER, sent, 11, sent.AddHours(2));
            AddRow(view, 1, ESmsType.REMINDER, sent, 10, sent.AddHours(1));
            AddRow(view, 2, ESmsType.CONFIRMATION, sent.AddHours(3), null, default(DateTime));

            var messages = view.ToEntities();

            var root = Assert.Single(messages);
            Assert.Equal(1, root.IdSms);
            Assert.Equal(ESmsType.REMINDER, root.Type);
            Assert.Equal(EMessageStatus.FINISHED, root.Status);
            Assert.Equal(sent, root.SentAt);
            // The view row has no surname column set, so Name stays null while the first name is
            // copied.
            Assert.Null(root.Name);
            Assert.Equal("Anne", root.FirstName);
            Assert.Equal(2, root.FauteuilIndex);
            Assert.Equal(-1, root.Duration_min);
            Assert.Equal(new long[] { 10, 11 }, root.Replies.ConvertAll(r => r.IdReply));
            var followUp = Assert.IsType<SmsOrigin>(root.Child);
            Assert.Equal(2, followUp.IdSms);
            Assert.Empty(followUp.Replies);
            // The count covers the root's two replies plus the follow-up's none.
            Assert.Equal(2, root.TotalRepliesInConversation());
        }

        [Fact]
        public void ToEntities_KeepsEveryReplyGivenAtTheSameMinute()
        {
            var view = new dsSMS().tbSMSStatutView;
            var sent = new DateTime(2026, 3, 1, 10, 0, 0);
            // Twenty replies share the same RepliedAt time, and all twenty are kept.
            for (int i = 1; i <= 20; i++)
                AddRow(view, 1, ESmsType.REMINDER, sent, i, sent.AddHours(1));

            var messages = view.ToEntities();

            Assert.Equal(20, Assert.Single(messages).Replies.Count);
        }

        [Fact]
        public void ToEntities_WithoutAFilter_ReadsEveryRow_AfterAFilteredCall()
        {
            var view = new dsSMS().tbSMSStatutView;
            var sent = new DateTime(2026, 3, 1, 10, 0, 0);
            AddRow(view, 1, ESmsType.REMINDER, sent, null, default(DateTime));
            // Patient 43 keeps message 3 from hanging under message 1, so both come back as roots.
            AddRow(view, 3, ESmsType.REMINDER, sent.AddHours(4), null, default(DateTime)).IdClient = 43;

            // The first call filters and sorts. The call after it, without a filter, still reads
            // both rows.
            Assert.Equal(3, Assert.Single(view.ToEntities("idSMS = 3", "idSMS DESC")).IdSms);
            Assert.Equal(new long[] { 1, 3 }, view.ToEntities().ConvertAll(m => m.IdSms));
        }
    }
}
