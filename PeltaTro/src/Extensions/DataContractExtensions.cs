/*
 * Translates SMS statuses between the ESmsStatus enum and single-byte character codes, with one
 * switch for each direction. Decoding casts the byte to a char and matches case-sensitively, so
 * 'C' and 'c', 'I' and 'i', 'R' and 'r', 'W' and 'w' each mean different statuses. Encoding maps
 * several statuses onto one code, so a round trip does not always return the starting value.
 */
using Entity = PeltaTro;

namespace PeltaTro.Extensions
{
    public static class DataContractExtensions
    {
        public static Entity.Agenda.Web.ESmsStatus FromCyvelixStatusCode(this byte statusCode)
        {
            // Any byte without a case falls to ERROR, including 0 and 'e'; so ERROR, encoded as
            // 'e', decodes back to ERROR, and a status that ToCyvelixStatusCode leaves at 0 also
            // decodes as ERROR.
            switch ((char)statusCode)
            {
                case 'W':
                    return Entity.Agenda.Web.ESmsStatus.WAIT_IN_POOL;
                case 'T':
                    return Entity.Agenda.Web.ESmsStatus.TRANSITING;
                case 'R':
                    return Entity.Agenda.Web.ESmsStatus.RECEIVED;
                case 'C':
                    return Entity.Agenda.Web.ESmsStatus.CANCELLED;
                case 'c':
                    return Entity.Agenda.Web.ESmsStatus.REQUEST_CANCELLATION;
                case 'i':
                    return Entity.Agenda.Web.ESmsStatus.INACTIV_ACCOUNT;
                case 'I':
                    return Entity.Agenda.Web.ESmsStatus.INSUFFICIENT_FUNDS;
                case 'r':
                    return Entity.Agenda.Web.ESmsStatus.REJECTED;
                case 'w':
                    return Entity.Agenda.Web.ESmsStatus.WRONG_NUMBER;
                case 'O':
                    return Entity.Agenda.Web.ESmsStatus.OUT_OF_DATE;
                case 'A':
                    return Entity.Agenda.Web.ESmsStatus.CYVELIX_ASK_CANCEL;
                case 'E':
                    return Entity.Agenda.Web.ESmsStatus.CYVELIX_ASK_SEND;
                default:
                    return Entity.Agenda.Web.ESmsStatus.ERROR;
            }
        }

        /// <summary>
        /// This is not the inverse of FromCyvelixStatusCode. WAIT_IN_POOL, TRANSITING and RECEIVED
        /// encode to 'E' and decode back as CYVELIX_ASK_SEND. CANCELLED and REQUEST_CANCELLATION
        /// encode to 'A' and decode as CYVELIX_ASK_CANCEL.
        /// </summary>
        public static byte ToCyvelixStatusCode(this Entity.Agenda.Web.ESmsStatus status)
        {
            // Starts at 0 and stays 0 for any status that has no case below, so such values come
            // back as a zero byte rather than raising an exception.
            byte code = 0;
            switch (status)
            {
                case Entity.Agenda.Web.ESmsStatus.INACTIV_ACCOUNT:
                    code = (byte)'i'; break;
                case Entity.Agenda.Web.ESmsStatus.INSUFFICIENT_FUNDS:
                    code = (byte)'I'; break;
                case Entity.Agenda.Web.ESmsStatus.REJECTED:
                    code = (byte)'r'; break;
                case Entity.Agenda.Web.ESmsStatus.ERROR:
                    code = (byte)'e'; break;
                case Entity.Agenda.Web.ESmsStatus.WRONG_NUMBER:
                    code = (byte)'w'; break;
                case Entity.Agenda.Web.ESmsStatus.OUT_OF_DATE:
                    code = (byte)'O'; break;
                case Entity.Agenda.Web.ESmsStatus.WAIT_IN_POOL:
                case Entity.Agenda.Web.ESmsStatus.TRANSITING:
                case Entity.Agenda.Web.ESmsStatus.RECEIVED:
                case Entity.Agenda.Web.ESmsStatus.CYVELIX_ASK_SEND:
                    code = (byte)'E'; break;
                case Entity.Agenda.Web.ESmsStatus.CANCELLED:
                case Entity.Agenda.Web.ESmsStatus.REQUEST_CANCELLATION:
                case Entity.Agenda.Web.ESmsStatus.CYVELIX_ASK_CANCEL:
                    code = (byte)'A'; break;
            }

            return code;
        }
    }
}
