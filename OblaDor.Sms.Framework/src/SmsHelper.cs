namespace OblaDor.Sms.Framework
{
	public class SmsHelper
	{
		#region Static

		/// <summary>
		/// The input must not be null, since its Length is read first.
		/// </summary>
		public static string NettoieNumTel(string NumTel)
		{
			string s = "";

			if (NumTel.Length > 0)
			{
				// Keeps digits only, so "+33 6-12" gives "33612"; an empty input returns empty.
				for (int prefixeCounter = 0; prefixeCounter < NumTel.Length; prefixeCounter++)
				{
					char prefixeLetter = NumTel[prefixeCounter];

					if (char.IsDigit(prefixeLetter))
					{
						s += prefixeLetter.ToString();
					}
				}
			}

			return s;
		}

		#endregion
	}
}
