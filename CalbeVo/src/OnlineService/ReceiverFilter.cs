using System.Collections.Generic;

namespace CalbeVo.OnlineService
{
	public class ReceiverFilter
	{
		/// <summary>
		/// Nom du champ de liaison en base de données.
		/// </summary>
		public List<string> FieldNames { get; private set; }

		/// <summary>
		/// OR / AND
		/// </summary>
		public string Condition { get; private set; }

		public ReceiverFilter(List<string> fieldNames, string statementOrOrAnd = "OR")
		{
			FieldNames = fieldNames;
			Condition = statementOrOrAnd;
		}

		/// <summary>
		/// This constructor leaves Condition null; only the list constructor sets it, defaulting to
		/// "OR".
		/// </summary>
		public ReceiverFilter( string fieldId = "id" )
		{
			FieldNames = new List<string>{ fieldId };
		}

		public string ReceiverKeyString { get; set; }

		public int ReceiverId { get; set; }
	}
}
