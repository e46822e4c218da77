/*
 * Turns rows of the SMS status view into SmsOrigin objects, one per idSMS, with their replies
 * merged in. It then links sends for the same appointment into Child chains and keeps only the
 * heads of those chains. Other extensions walk a Child chain to list it or count replies. The
 * remaining methods classify an SMS by its type, status or replies. ToEntities must run its
 * private steps in a set order: fill, bind, prune, sort.
 */
using PeltaTro.Sms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PeltaTro.Extensions
{
    public static class SmsExtensions
    {
        /// <summary>
        /// Takes the status from the wrapped Sms's StatutLogique value, not from any field on the
        /// body itself.
        /// </summary>
        public static EMessageStatus GetStatus(this SmsBody body)
        {
            return MessageStatus.GetStatus(body.Sms.StatutLogique);
        }

        public static string StatusAsText(this SmsOrigin sms)
        {
            return MessageStatus.ToString(sms.Status);
        }

        public static int TotalRepliesInConversation(this SmsOrigin sms)
        {
            // Walks from sms down the Child chain and adds each level's Replies.Count. For
            // example, a root with 2 replies, a child with 1 and a grandchild with none gives 3.
            int nbOfAnswers = 0;

            // Recursive descendance depth reader
            Func<IConversationTreeItem, int> Descendance = null;
            Descendance = x =>
            {
                SmsOrigin item = x as SmsOrigin;
                if (item != null && item.Replies != null)
                {
                    // nbOfAnswers is captured by the lambda, so every recursive call adds to the
                    // same running total that the outer call returns.
                    nbOfAnswers += item.Replies.Count;
                }

                if (item.Child != null)
                {
                    Descendance(item.Child);
                }

                return nbOfAnswers;
            };

            return Descendance(sms);
        }

        public static bool HasReplies(this SmsOrigin sms, bool considerRootOnly = false)
        {
            // With considerRootOnly true, only the root's own Replies are checked. Otherwise any
            // reply anywhere in the Child chain counts.
            return considerRootOnly ? sms.Replies != null && sms.Replies.Any() : sms.TotalRepliesInConversation() > 0;
        }

        public static bool IsCancelled(this SmsOrigin sms)
        {
            // IsCancelled and IsValidated check their flags independently, so a conversation with
            // both a no and a yes reply returns true from each.
            if (sms.Replies != null)
            {
                return sms.Replies.Any(x => x.IsNo);
            }

            return false;
        }
        public static bool IsValidated(this SmsOrigin sms)
        {
            if (sms.Replies != null)
            {
                return sms.Replies.Any(x => x.IsYes);
            }

            return false;
        }

        /// <summary>
        /// where and orderby are DataView RowFilter and Sort expressions, and blank strings leave
        /// them unset. Any exception makes the method return null instead of a list, so callers
        /// must check for null.
        /// </summary>
        public static List<SmsOrigin> ToEntities(this dsSMS.tbSMSStatutViewDataTable source, string where = "", string orderby = "")
        {
            List<SmsOrigin> outcoming = new List<SmsOrigin>();

            // Sort and RowFilter are set on a view of this call only, so they do not stay on the
            // table's shared DefaultView for later calls or other readers.
            try
            {
                DataView dataView = new DataView(source);

                if (!String.IsNullOrWhiteSpace(orderby))
                {
                    dataView.Sort = orderby;
                }

                if (!String.IsNullOrWhiteSpace(where))
                {
                    dataView.RowFilter = where;
                }

                // Several view rows can share one idSMS. FillInWithData merges them into a single
                // SmsOrigin and adds each row's reply to it.
                for (int i = 0; i < dataView.Count; i++)
                {
                    dsSMS.tbSMSStatutViewRow row = (dsSMS.tbSMSStatutViewRow)dataView[i].Row;
                    FillInWithData(outcoming, row);
                }

                // Binding has to come before BuildTree, because BuildTree removes every SMS that
                // has been set as another's Child. OrderReplies relies on FillInWithData having
                // given every item a non-null Replies list.
                ManageConversationBinding(outcoming); // Sms included in a conversation (Response, Replies...)

                BuildTree(outcoming);// prompt SmsCore as Root sent
                OrderReplies(outcoming); // Order replies by localDate

                return outcoming;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Lists origin first and then each SmsOrigin down the Child chain, so LastSentOriginated
        /// returns the deepest link in the chain.
        /// </summary>
        public static List<SmsOrigin> ToOriginatedList(this SmsOrigin origin)
        {
            List<SmsOrigin> outcoming = new List<SmsOrigin>();
            Descendance(outcoming, origin);
            return outcoming;
        }

        private static void Descendance(List<SmsOrigin> container, SmsOrigin item)
        {
            container.Add(item);

            // Recursion stops when Child is null or is not an SmsOrigin.
            if (item.Child is SmsOrigin)
            {
                Descendance(container, item.Child as SmsOrigin);
            }
        }

        /// <summary>
        /// Only these five types count as a conversation root, and any other type returns false.
        /// </summary>
        public static bool IsRoot(this SmsOrigin sms)
        {
            switch (sms.Type)
            {
                case ESmsType.FIRST_DATE:
                case ESmsType.REMINDER:
                case ESmsType.MULTICRITERIA:
                case ESmsType.UNKNOWN:
                case ESmsType.REMINDER_ONE_WEEK_BEFORE:
                    return true;

                default: return false;
            }
        }

        /// <summary>
        /// Any status not listed here, including statuses still waiting for a reply or delivery,
        /// counts as not final.
        /// </summary>
        public static bool IsFinal(this SmsOrigin sms)
        {
            switch (sms.Status)
            {
                case EMessageStatus.HANDLED:
                case EMessageStatus.CONFIRMED:
                case EMessageStatus.CANCELED:
                case EMessageStatus.DELIVERED:
                case EMessageStatus.SENDING_FAILED:
                    return true;

                default:
                    return false;
            }
        }


        public static SmsOrigin LastSentOriginated(this SmsOrigin sms)
        {
            return sms.ToOriginatedList().Last();
        }

        private static void FillInWithData(List<SmsOrigin> storage, dsSMS.tbSMSStatutViewRow cr)
        {
            if (storage == null)
            {
                storage = new List<SmsOrigin>();
            }

            bool IsNewInstance = false;
            // An existing SmsOrigin with the same IdSms is reused, so later rows for that SMS only
            // add replies.
            SmsOrigin SmsBody = storage.FirstOrDefault(x => x.IdSms == cr.idSMS);

            if (SmsBody == null)
            {
                IsNewInstance = true;
                // SentAt takes the later of the planned send time and the submission time. For
                // example, a message submitted at 10:00 and planned for 14:00 gets 14:00, and one
                // planned for 09:00 gets 10:00.
                SmsBody = new SmsOrigin()
                {
                    IdSms = cr.idSMS,
                    IdPraticien = cr.idPraticien,
                    IdClient = cr.IdClient,
                    Content = cr.Texte,
                    CreatedAt = cr.dtSoumission,
                    SentAt = cr.dtPrévisionEnvoi > cr.dtSoumission ? cr.dtPrévisionEnvoi : cr.dtSoumission,
                    Status = MessageStatus.GetStatus(Convert.ToInt32(cr.CodeStatut)),
                    TargetPhoneNumber = cr.Téléphone,
                    Type = (ESmsType)cr.MsgType,
                    Rid = cr.RID,
                    Sid = cr.SID,
                    IsDeleted = cr.Supprimé,
                    StrStatus = cr.strStatut
                };

                if (!cr.IsNomNull())
                {
                    SmsBody.Name = cr.Nom;
                }

                if (!cr.IsPrénomNull())
                {
                    SmsBody.FirstName = cr.Prénom;
                }

                if (!cr.IsNomPrénomNull())
                {
                    SmsBody.DisplayName = cr.NomPrénom;
                }

                if (!cr.IsdtRendezVousNull())
                {
                    SmsBody.MeetingDate = cr.dtRendezVous;
                }

                // A missing chair index or duration becomes -1. Because of this, two SMS that both
                // lack a chair still match each other in ManageConversationBinding.
                if (!cr.IsFauteuilIndexNull())
                {
                    SmsBody.FauteuilIndex = cr.FauteuilIndex;
                }
                else
                {
                    SmsBody.FauteuilIndex = -1;
                }

                if (!cr.IsDurationNull())
                {
                    SmsBody.Duration_min = Convert.ToInt32(cr.Duration);
                }
                else
                {
                    SmsBody.Duration_min = -1;
                }
            }

            if (SmsBody.Replies == null)
            {
                SmsBody.Replies = new List<SmsReply>();
            }

            if (!cr.IsIdReplyNull())
            {
                // A reply is added only if its IdReply is positive and not already in the list, so
                // rows repeated by the view do not duplicate it.
                if (cr.IdReply > 0 && !SmsBody.Replies.Any(x => x != null && x.IdReply == cr.IdReply))
                {
                    SmsBody.Replies.Add(new SmsReply()
                    {
                        IdReply = cr.IdReply,
                        PhoneNumber = cr.TargetNumber,
                        RepliedAt_locale = cr.RepliedAt,
                        Content = cr.Answer,
                        IsNo = cr.IsNo,
                        IsYes = cr.IsYes
                    });
                }
            }

            if (IsNewInstance)
            {
                storage.Add(SmsBody);
            }
        }

        /// <summary>
        /// Each list is sorted in place by RepliedAt_locale ascending. This needs a non-null
        /// Replies on every item.
        /// </summary>
        private static void OrderReplies(List<SmsOrigin> sms)
        {
            sms.ForEach(x =>
            {
                // Tri des Réponses par LocalDate croissant (utile pour les conversations)
                SmsReplyTimelineComparer cmp = new SmsReplyTimelineComparer();
                x.Replies.Sort(cmp);
            });
        }

        /// <summary>
        /// Removes every SMS that is some other SMS's Child, so the list keeps only the first
        /// message of each conversation.
        /// </summary>
        private static void BuildTree(List<SmsOrigin> sms)
        {
            List<IConversationTreeItem> toBeRemoved = new List<IConversationTreeItem>();

            sms.ForEach(x =>
            {
                if (x.Child != null)
                {
                    toBeRemoved.Add(x.Child);
                }
            });

            sms.RemoveAll(x => toBeRemoved.Contains(x));
        }

        private static void ManageConversationBinding(List<SmsOrigin> sms)
        {
            foreach (var s in sms)
            {
                // Deleted SMS never get a Child, but they can still become the Child of another
                // SMS.
                if (!s.IsDeleted && s.Child == null)
                {
                    // The Child is the earliest SMS sent later for the same meeting date, chair
                    // and client. For example, sends at 09:00, 10:00 and 11:00 chain as 09→10→11,
                    // and BuildTree then keeps only the 09:00 one.
                    s.Child = sms.Where(x => x.MeetingDate == s.MeetingDate && x.FauteuilIndex == s.FauteuilIndex && x.IdClient == s.IdClient && x.SentAt > s.SentAt).OrderBy(x => x.SentAt).FirstOrDefault();
                }
            }
        }
    }

    public class SmsReplyTimelineComparer : IComparer<SmsReply>
    {
        /// <summary>
        /// Sorts by ascending reply time; equal times give 0, and List.Sort gives no fixed order
        /// for ties.
        /// </summary>
        public int Compare(SmsReply x, SmsReply y)
        {
            return x.RepliedAt_locale.CompareTo(y.RepliedAt_locale);
        }
    }
}
