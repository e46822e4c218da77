/*
 * Converts ESmsType values to and from three-letter codes, and tells which types accept replies.
 * ToString and Parse use the same eight pairs, so a code produced by one is read back by the
 * other. Any other input maps to an empty string or to ESmsType.NONE.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace PeltaTro.Sms
{
    public static class SmsType
    {
        /// <summary>
        /// Types with no case, NONE included, fall out of the switch and return an empty string,
        /// which Parse turns back into NONE.
        /// </summary>
        public static string ToString(ESmsType type)
        {
            switch (type)
            {
                case ESmsType.REMINDER:
                    return "RDV";
                case ESmsType.FIRST_DATE:
                    return "NEW";
                case ESmsType.REMINDER_ONE_WEEK_BEFORE:
                    return "RV7";
                // "RMC" is also the code Model.IsBroadcast compares against ModelType.TxtType.
                case ESmsType.MULTICRITERIA:
                    return "RMC";
                case ESmsType.CONFIRMATION:
                    return "CFM";
                case ESmsType.INVITATION:
                    return "INV";
                case ESmsType.UNAVAILABILITY:
                    return "UNA";
                case ESmsType.RECALL:
                    return "RCL";
            }
            return "";
        }

        public static ESmsType Parse(string v)
        {
            // Matching is exact and case sensitive: "rdv", " RDV" and null all miss every case and
            // return NONE.
            switch(v)
            {
                case "RDV":
                    return ESmsType.REMINDER;
                case "NEW":
                    return ESmsType.FIRST_DATE;
                case "RV7":
                    return ESmsType.REMINDER_ONE_WEEK_BEFORE;
                case "RMC":
                    return ESmsType.MULTICRITERIA;
                case "CFM":
                    return ESmsType.CONFIRMATION;
                case "INV":
                    return ESmsType.INVITATION;
                case "UNA":
                    return ESmsType.UNAVAILABILITY;
                case "RCL":
                    return ESmsType.RECALL;
            }
            return ESmsType.NONE;
        }

        /// <summary>
        /// True if this kind of message allow replies
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool TypeAllowReplies(ESmsType type) 
        { 
            // For example, REMINDER returns true, while CONFIRMATION and REMINDER_ONE_WEEK_BEFORE
            // return false.
            return type == ESmsType.REMINDER || type == ESmsType.INVITATION || type == ESmsType.RECALL || type == ESmsType.FIRST_DATE;
        }


        /// <summary>
        /// True if this kind of message allow to know the automatic reply 
        /// </summary>
        public static bool TypeAllowAutoReplies(ESmsType type)
        {
            // INVITATION is the only match, and it also passes TypeAllowReplies, so no type allows
            // automatic replies without also allowing replies.
            return type == ESmsType.INVITATION;
        }
    }
}
