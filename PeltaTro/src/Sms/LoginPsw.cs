/*
 * Holds login data for one account: a numeric IdCyvelix, a login, an email, an existence flag and
 * the password as raw bytes. Each constructor seeds only one key, either the ID or the login, and
 * everything else is set through the properties.
 */
using System.Security.Cryptography;
using System.Runtime.Serialization;

namespace PeltaTro.Sms
{
	public class LoginPsw
	{
		int nIdCyvelix;
		string sLogin = string.Empty;
		string sEMail = string.Empty;
		/// <summary>
		/// False until set, so a fresh instance reports that the account does not exist.
		/// </summary>
		bool bExist;
		/// <summary>
		/// No initializer, so ByPsw stays null until assigned, unlike the string fields, which
		/// start empty.
		/// </summary>
		byte [] byPsw;

		public LoginPsw()
		{
		}
		public LoginPsw(int nIdCyvelix)
		{
			this.nIdCyvelix = nIdCyvelix;
		}
		public LoginPsw(string sLogin)
		{
			this.sLogin = sLogin;
		}
        [DataMember()]
        public string EMail
        {
            get
            {
                return this.sEMail;
            }
            set
            {
                this.sEMail = value;
            }
        }
        [DataMember()]
        public byte[] ByPsw
        {
            get
            {
                return this.byPsw;
            }
            set
            {
                this.byPsw = value;
            }
        }
        [DataMember()]
        public int IdCyvelix
        {
            get
            {
                return this.nIdCyvelix;
            }
            set
            {
                this.nIdCyvelix = value;
            }
        }
        [DataMember()]
        public string Login
        {
            get
            {
                return this.sLogin;
            }
            set
            {
                this.sLogin = value;
            }
        }
        [DataMember()]
        public bool Exist
		{
			get
			{
				return this.bExist;
			}
			set
			{
				this.bExist = value;
			}
		}
    }
}
