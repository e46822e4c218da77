/*
 * Holds one SMS message's text, time and side; the static _now is captured once when the type
 * initializes, not per instance.
 */
using System;

namespace ShortNoticeList.Model
{
    public class SmsBodyResource
    {
        #region Static fields

        private static DateTime _now = DateTime.Now;
        private static Random _rand = new Random();

        #endregion


        #region Properties

        public string Text { get; set; }
        public DateTime Timestamp { get; set; }
        public MessageSide Side { get; set; }

        #endregion

    }
}
