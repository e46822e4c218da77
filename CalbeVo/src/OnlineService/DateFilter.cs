using System;

namespace CalbeVo.OnlineService
{
	public class DateFilter
	{
		/// <summary>
		/// Nom du champ date en base de données.
		/// </summary>
		public string FieldName { get; protected set; }

		private DateTime _a;
		private DateTime _b;
		
		public DateFilter( string fieldName )
		{
			FieldName = fieldName;
		}

		/// <summary>
		/// Reading A while Filter is TODAY overwrites the stored date with the current local date
		/// at midnight, so a value set earlier is lost.
		/// </summary>
		public DateTime A
		{
			get
			{
				// Si le filtre est à 'today' alors on force la date à la date actuelle
				if (Filter == EDateFilter.TODAY)
					_a = DateTime.Now.Date;

				return _a;
			}
			set { _a = value; }
		}
		
		public bool A_Allowed { get { return Filter != EDateFilter.TODAY; } }
		public DateTime B { get { return _b; } set { _b = value; } }

		/// <summary>
		/// B is only meaningful for IN_BETWEEN; A is used by every other filter and is computed for
		/// TODAY.
		/// </summary>
		public bool B_Allowed { get { return Filter == EDateFilter.IN_BETWEEN; } }

		public EDateFilter Filter { get; set; }

		public override string ToString()
		{
			return (ToString( Filter ));
		}

		public static string ToString( EDateFilter filter )
		{
			switch (filter)
			{
				case EDateFilter.BEFORE:
					return ("Avant le");
				case EDateFilter.AFTER:
					return ("Après le");
				case EDateFilter.IN_BETWEEN:
					return ("Entre le");
				case EDateFilter.TODAY:
					return ("Aujourd'hui");
			}

			// Any value not listed above yields an empty label.
			return ("");
		}
	}
}
