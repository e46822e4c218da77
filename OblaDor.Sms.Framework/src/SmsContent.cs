/*
 * Keeps SMS text and recomputes its billed length each time Content is set. Characters in
 * _charDouble count twice, and that count gives the number of parts and the characters left in the
 * last part.
 */
using System;

namespace OblaDor.Sms.Framework
{
	public class SmsContent
	{
		public SmsContent(string content)
		{
			Content = content;
		}

		public string Content
		{
			get { return _content; }
			set
			{
				_content = value ?? "";
				Compute();
			}
		}

		private string _content = "";
		private string _charDouble = "^|€}{[~]\\";

		public int RemainingChars { get; private set; }
		public int NbOfSms { get; private set; }

		private void Compute()
		{
			var length = countMessageLength();
			// Past 160 counted characters the text splits into 153-character parts. For example,
			// 200 gives (200+152)/153 = 2 parts and (153-47)%153 = 106 characters left.
			if (length > 160)
			{
				RemainingChars = (153 - length % 153) % 153;                                // Longueur instantanée du sms    
				NbOfSms = (length + 152) / 153;
			}
			else
			{
				RemainingChars = 160 - length;
				NbOfSms = length > 0 ? 1 : 0;
			}
		}

		private int countMessageLength()
		{
			var count = Content.Length;
			try
			{
				foreach (var t in Content.ToCharArray())
				{
					if (_charDouble.Contains(t.ToString()))
						count++;
				}
			}
			catch (Exception e)
			{
                SmsLogManager.Log.Error("Impossible de calculer la taille du message direct.", e, false);
			}

			return count;
		}
	}
}
