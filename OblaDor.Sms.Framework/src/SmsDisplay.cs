namespace OblaDor.Sms.Framework
{
	public static class SmsDisplay
	{
		// Header to parse logs. Allow to read easily logs
		public static string Log
		{
			// Fixed tag put in log lines so they can be filtered.
			get { return "SMS"; }
		}
	}
}
