/*
 * Describes a date condition on a named field: a filter kind, bounds A and B, flags saying which
 * bounds apply, and a French label for each kind.
 */
using System;

namespace OblaDor.Sms.Framework
{
	public class DateFilter
	{
        private DateTime _a = new DateTime();
        private DateTime _b = new DateTime();

		public DateFilter(string fieldName)
		{
		   FieldName = fieldName;
		}

		public string FieldName { get; protected set; }

		/// <summary>
		/// Under TODAY, reading A replaces the stored value with today's local date at midnight, so
		/// anything set earlier is lost.
		/// </summary>
		public DateTime A { get {
				if (Filter == EDateFilter.TODAY)  _a = DateTime.Now.Date;
				return _a; } set { _a = value; } }
		public bool A_Allowed { get { return Filter != EDateFilter.TODAY; } }
		public DateTime B { get { return _b; } set { _b = value; } }
		public bool B_Allowed { get { return Filter == EDateFilter.IN_BETWEEN; } }
		public EDateFilter Filter { get; set; }

		public override string ToString()
		{
			return ToString(Filter);
		}

		public static string ToString(EDateFilter filter)
		{
			switch (filter)
			{
				case EDateFilter.BEFORE: return "Avant le";
				case EDateFilter.AFTER: return "Après le";
				case EDateFilter.IN_BETWEEN: return "Entre le";
				case EDateFilter.TODAY: return "Aujourd'hui";
			  
			}
			// Any value outside the four cases gets an empty label.
			return "";
		}



	}


    public enum EDateFilter
    {
        BEFORE,
        AFTER,
        IN_BETWEEN,
        TODAY
    }
}
