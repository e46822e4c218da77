/*
 * Process-wide settings held as static properties. Nothing here loads or checks them, so callers
 * must assign them before other code reads them.
 */
namespace OblaDor.Sms.Framework
{
	public static class Context
	{
		static Context()
		{
		}

		// Access to the database
		public static string ConnectionString { get; set; }

		/// <summary>
		/// Integer settings stay at zero until assigned, and this code gives no unit or range for
		/// them.
		/// </summary>
		public static int DelaisPerimeDirect { get; set; }
		public static int DelaiPerimeDiffere { get; set; }
		public static int IntervalRappel { get; set; }

		public static int CheckNetwork_Min { get; set; }

		public static int WebSync_Min { get; set; }
		
		public static int PurgeWebSync_Min { get; set; }
		public static int TemplateSync_Min { get; set; }
		public static int ReplySync_Min { get; set; }
		public static int SmsClientSync_Min { get; set; }
		public static int ConfirmationSync_min { get; set; }
		public static int ConfirmationDelay_min { get; set; }

		public static string CyvelixOnWebUri { get; set; }

		public static string OblaDorEndPointAddress { get;  set; }

		public static int IdSender { get; set; }

        public static string ClientConfigurationFile { get;  set; }
    }
}
