/*
 * Holds a practitioner ID, a date range and a result text. ChargeSuivi asks FetchSuivi for a count
 * of journal lines and writes either a summary or an error into Msg.
 */
using System;
using System.Runtime.Serialization;

namespace PeltaTro.Sms
{
	[DataContract()]
	public class SuiviSMS
	{
		/// <summary>
		/// Both dates are set to DateTime.Today when the instance is created.
		/// </summary>
		DateTime dtDébut = DateTime.Today;
		string sMsg = string.Empty;
		int nID;
		DateTime dtFin = DateTime.Today;
		public SuiviSMS()
		{
		}
		/// <summary>
		/// Only the ID is stored; the date arguments feed the fetch and the message, while
		/// DateDébut and DateFin keep their earlier values. A count of zero or more counts as
		/// success. For example, a count of 1 for ID 5 gives "J'ai trouvé 1 lignes ..." with both
		/// dates in short format. A negative count selects the error text.
		/// </summary>
		public void ChargeSuivi(int nID, DateTime dtDébut, DateTime dtFin)
		{
			this.nID = nID;
			string sErreur;
			int nNb = this.FetchSuivi(nID, dtDébut, dtFin, out sErreur);

			if (nNb >= 0)
			{
				this.sMsg = String.Format("J'ai trouvé {0} lignes dans le journal pour le suivi de {1} entre {2} et {3}.",
					nNb, nID, dtDébut.ToShortDateString(), dtFin.ToShortDateString());
			}
			else
			{
				this.sMsg = "Erreur de lecture du journal pour le praticien " + nID.ToString() + " : [" + sErreur + "]";
			}
		}
		/// <summary>
		/// Contract used by ChargeSuivi: a negative return marks a failure, with the reason in
		/// sErreur.
		/// </summary>
		protected int FetchSuivi(int nID, DateTime dtDébut, DateTime dtFin, out string sErreur)
		{
			sErreur = string.Empty;
			return 1;
		}


		[DataMember()]
		public int ID
		{
			get
			{
				return this.nID;
			}
			set
			{
				this.nID = value;
			}
		}
        [DataMember()]
		public DateTime DateDébut
		{
			get
			{
				return this.dtDébut;
			}
			set
			{
				this.dtDébut = value;
			}
		}
        [DataMember()]
        public DateTime DateFin
		{
			get
			{
				return this.dtFin;
			}
			set
			{
				this.dtFin = value;
			}
		}
        [DataMember()]
        public string Msg
        {
            get
            {
                return this.sMsg;
            }
            set
            {
                this.sMsg = value;
            }
        }
	}
}
