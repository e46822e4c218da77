/*
 * Reduces a phone number string to its digit characters.
 */
namespace OblaDor.Sms.Framework
{
	public class SmsHelper
	{
		#region Static

		public static string NettoieNumTel(string NumTel)
		{
			string digits = "";

			// A null input throws on Length, and an empty input returns an empty string.
			if (NumTel.Length > 0)
			{
				for (int index = 0; index < NumTel.Length; index++)
				{
					char character = NumTel[index];

					if (char.IsDigit(character))
					{
						digits += character.ToString();
					}
				}
			}

			return digits;
		}

		#endregion
	}
}
