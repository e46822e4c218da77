namespace CalbeVo.OnlineService
{
	/// <summary>
	/// Différents filtres qu'on peut appliquer pour les requêtes ds la bdd
	/// </summary>
	public class Filter
	{
		public DateFilter Date { get; set; }

		public ReceiverFilter Receiver { get; set; }

		/// <summary>
		/// Starts empty so Where is not null unless a caller assigns null.
		/// </summary>
		private string _where = "";
		public string Where { get { return (_where); } set { _where = value; } }

		public bool RemoveDeleted { get; set; }

	}
}
