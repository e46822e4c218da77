/*
 * Provides comparers for teeth: one orders raw tooth numbers by group and then by arch position,
 * and the others treat Dent objects as equal when they share a number, quadrant or sextant.
 */
namespace SchemaDentaireVectoriel
{
	using global::SchemaDentaireVectoriel.Model;
	using System.Collections.Generic;

	public class DentNumComparer : IComparer<int>
	{
		public int Compare(int x, int y)
		{
			// A number whose tens digit is 5 or more is shifted down by 40, so 53 is compared as
			// 13 and 85 as 45.
			int a = x / 10 < 5 ? x : x - 40;
			int d = y / 10 < 5 ? y : y - 40;
			// A tens digit of 1 or 2 gives group 1, anything else gives group 2, and the group
			// decides first, so 53 (read as 13) sorts before 31.
			int dentier_01 = a / 10 <= 2 ? 1 : 2;
			int dentier_02 = d / 10 <= 2 ? 1 : 2;
			int dentierComparison = dentier_01.CompareTo(dentier_02);
			if (dentierComparison == 0)
			{
				return SchemaDBase.GetDentArcadePosition(a, dentier_01).CompareTo(SchemaDBase.GetDentArcadePosition(d, dentier_02));
			}
			return dentierComparison;
		}
	}

	public class DentComparer : IEqualityComparer<Dent>
	{
		public bool Equals(Dent x, Dent y)
		{
			if (object.ReferenceEquals(x, y))
			{
				return true;
			}
			if (x is null || y is null)
			{
				return false;
			}
			return x.Numero == y.Numero;
		}

		public int GetHashCode(Dent dent)
		{
			// A null Dent hashes to 0, which fits Equals treating two nulls as the same reference.
			if (dent is null)
			{
				return 0;
			}

			return dent.Numero.GetHashCode();
		}
	}

	public class DentQuadrantComparer : IEqualityComparer<Dent>
	{
		public bool Equals(Dent x, Dent y)
		{
			if (object.ReferenceEquals(x, y))
			{
				return true;
			}
			if (x is null || y is null)
			{
				return false;
			}
			return x.Quadrant == y.Quadrant;
		}

		public int GetHashCode(Dent dent)
		{
			if (dent is null)
			{
				return 0;
			}

			return dent.Quadrant.GetHashCode();
		}
	}

	public class DentSextantComparer : IEqualityComparer<Dent>
	{
		public bool Equals(Dent x, Dent y)
		{
			if (object.ReferenceEquals(x, y))
			{
				return true;
			}
			if (x is null || y is null)
			{
				return false;
			}
			return x.Sextant == y.Sextant;
		}

		public int GetHashCode(Dent dent)
		{
			if (dent is null)
			{
				return 0;
			}

			return dent.Sextant.GetHashCode();
		}
	}
}
