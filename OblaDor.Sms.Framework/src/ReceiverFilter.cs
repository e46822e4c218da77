/*
 * Names the fields that identify a receiver and holds a key string or id to match against them.
 */
using System.Collections.Generic;

namespace OblaDor.Sms.Framework
{
	public class ReceiverFilter
	{
		public List<string> FieldNames { get; private set; }

		public string Condition { get; private set; }

		public ReceiverFilter(List<string> fieldNames, string statementOrOrAnd = "OR")
		{
			FieldNames = fieldNames;
			Condition = statementOrOrAnd;
		}

		/// <summary>
		/// This constructor leaves Condition null, while the list constructor defaults it to OR.
		/// </summary>
		public ReceiverFilter(string fieldId = "id")
		{
			FieldNames = new List<string> { fieldId };
		}

		public string ReceiverKeyString { get; set; }
		public int ReceiverId { get; set; }
	}
}
