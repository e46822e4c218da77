/*
 * Helpers on List for joining items to text, parsing strings to ints and comparing contents as
 * sets.
 */
using System.Collections.Generic;
using System.Linq;

namespace AssistantBiblioCCAMLib.Extensions
{
	public static class ListExtensions
	{
		public static bool ConvertToStr<T>(this List<T> list, string separator, ref string result)
		{
			result = string.Empty;
			try {
				foreach (T c in list)
				{
					// The separator follows every item, the last included: [1, 2] with "," gives
					// "1,2,"; a null item throws, leaving result empty and returning false.
					result = result + c.ToString() + separator;
				}
				return true;
			}
			catch
			{
				result = string.Empty;
				return false;
			}
		}

		/// <summary>
		/// Convertie une liste de string en liste d'int
		/// </summary>
		public static bool ToIntList(this List<string> list, ref List<int> result)
		{
			result = new List<int>();

			foreach (var item in list)
			{
				int intRes = -1;

				if (int.TryParse(item, out intRes))
					result.Add(intRes);
				else {
					result = null;
					return false;
				}
			}

			return true;
		}

		public static bool ContentEquals<T>(this List<T> list, List<T> comp)
		{
			// Except compares distinct values, so order and duplicates are ignored: [1, 1, 2]
			// equals [2, 1].
			var inList1NotInList2 = list.Except(comp).ToList();
			var inList2NotInList1 = comp.Except(list).ToList();

			if (inList1NotInList2.Any() || inList2NotInList1.Any())
				return false;

			return true;
		}
	}
}
