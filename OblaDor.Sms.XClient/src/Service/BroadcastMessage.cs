namespace OblaDor.Sms.XClient.Service
{
    /// <summary>
    /// 編集する送信メッセージクラス
    /// </summary>
    public class BroadcastMessage
    {
        #region *** プロパティ ***

        /// <summary>
        /// id_sender プロパティ
        /// </summary>
        public int IdSender { get; set; }
        /// <summary>
        /// QueryName プロパティ
        /// </summary>
        public string QueryName { get; set; }

        /// <summary>
        /// Receiver ids to address. Nothing here guards against null or duplicate entries.
        /// </summary>
        public int[] IdReceivers { get; set; }
        #endregion
    }
}
