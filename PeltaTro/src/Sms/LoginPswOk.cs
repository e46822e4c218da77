/*
 * Carries a verification result for one IdCyvelix: whether it was verified, plus an Alerte flag.
 */
using System.Security.Cryptography;
using System.Runtime.Serialization;

namespace PeltaTro.Sms
{
	public class LoginPswOk
	{
		int nIdCyvelix;
		bool estVérifié;
		/// <summary>
		/// The field initializer runs before either constructor body, so Alerte is true in both
		/// constructors, and only the property can clear it.
		/// </summary>
		bool bAlerte = true;

		public LoginPswOk()
		{
		}
		public LoginPswOk(int nIdCyvelix, bool estVérifié)
		{
			this.nIdCyvelix = nIdCyvelix;
			this.estVérifié = estVérifié;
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
		public bool EstVérifié
		{
			get
			{
				return this.estVérifié;
			}
			set
			{
				this.estVérifié = value;
			}
		}
		[DataMember()]
		public bool Alerte
		{
			get
			{
				return this.bAlerte;
			}
			set
			{
				this.bAlerte = value;
			}
		}
    }
}
