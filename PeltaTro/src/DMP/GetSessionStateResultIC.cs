/*
 * Session-state reply that adds ten integer indicators to the status, one per i_ key. They cover
 * token, certificate, connection, cards, reader, connector, documents, practice location and user.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
	public class GetSessionStateResultIC : StatusResultIC
	{
		#region Propriétés

		/// <summary>
		/// Each value is kept as the raw int received and is not interpreted in this class.
		/// </summary>
		[JsonProperty("i_authToken")]
		public int Token { get; set; }

		[JsonProperty("i_caCert")]
		public int Cert { get; set; }

		[JsonProperty("i_connection")]
		public int Connection { get; set; }

		[JsonProperty("i_cpxCard")]
		public int Card { get; set; }

		[JsonProperty("i_cpxReader")]
		public int Reader { get; set; }

		[JsonProperty("i_dmpConnector")]
		public int DMPConnector { get; set; }

		[JsonProperty("i_documentsFound")]
		public int Documents { get; set; }

		[JsonProperty("i_practiceLocation")]
		public int PraticienLocation { get; set; }

		[JsonProperty("i_user")]
		public int User { get; set; }

		[JsonProperty("i_vitaleCard")]
		public int VitaleCard { get; set; }

		#endregion
	}
}
