using System.Runtime.InteropServices;

namespace LorlaRex
{
	/// <summary>
	/// Informations de licence CyvelixTab
	/// </summary>
	/// <remarks>C#</remarks>
	[Guid("8E914CAD-5312-407D-8C3F-5C22248E5E40")]
	[ProgId("LorlaRex.CyvelixTabLicence")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class CyvelixTabLicence : ICyvelixTabLicence
	{
		/// <summary>
		/// Identifiant licence
		/// </summary>
		public string Id { get; set; }
		/// <summary>
		/// Client licence
		/// </summary>
		public string Customer { get; set; }
		/// <summary>
		/// Nombre de postes déclarés
		/// </summary>
		public int Devices { get; set; }
		/// <summary>
		/// Trial days
		/// </summary>
		public int Trial_days { get; set; }
		/// <summary>
		/// Expiration de la licence
		/// </summary>
		public bool Expired { get; set; }
	}

	/// <summary>
	/// Not COM-visible, unlike CyvelixTabLicence. Trial_days here reads and writes through License
	/// rather than holding its own value.
	/// </summary>
	public class CyvelixTabInstall
	{
		/// <summary>
		/// Install identifier
		/// </summary>
		public string Install_id { get; set; }
		/// <summary>
		/// Licence details
		/// </summary>
		public CyvelixTabLicence License { get; set; }
		/// <summary>
		/// Installation status
		/// </summary>
		public string Status { get; set; }
		/// <summary>
		/// Trial days
		/// </summary>
		public int Trial_days
		{
			get
			{
				// With no License attached, zero trial days is reported instead of throwing.
				if (License == null)
					return(0);
				return (License.Trial_days);
			}
			set
			{
				// With no License attached, the assignment is dropped and later reads still give
				// zero.
				if (License != null)
					License.Trial_days = value;
			}
		}
	}
}
