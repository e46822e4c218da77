/*
 * Plain record of one API call: client, called process, UTC time and a JSON payload.
 */
using System;

namespace PeltaTro {
	public class ApiTrace {
		public int	ApiTraceId		{ get; set; }
		public string	Client			{ get; set; }
		public string	CalledProcess	{ get; set; }
		public DateTime CalledAt_utc	{ get; set; }
		public string	Data_json		{ get; set; }
	}
}
