/*
 * Groups date, receiver and free-text where criteria. Where starts empty, Date and Receiver start
 * null, and both flags start false.
 */
namespace OblaDor.Sms.Framework
{
	public class Filter
	{
		public DateFilter Date { get; set; }
		public ReceiverFilter Receiver { get; set; }
		private string _where = "";

		public string Where
		{
			get { return _where; }
			set
			{
				_where = value;
			}
		}
		public bool RemoveDeleted { get; set; }
		public bool WithRepliesOnly { get; set; } = false;
	}
}
