using System.Runtime.InteropServices;

namespace LorlaRex
{
	/// <summary>
	/// Interface Pad
	/// </summary>
	/// <remarks>C#</remarks>
	[Guid("373813F1-A67C-4CAC-83B1-B3E45497C926")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[ComVisible(true)]
	public interface ICyvelixPadManager
	{
		/// <summary>
		/// Sets the server configuration.
		/// </summary>
		/// <param name="protocol">The protocol (http ou https).</param>
		/// <param name="server">The server.</param>
		/// <param name="port">The port.</param>
		/// <param name="root">File.</param>
		[DispId(1)]
		void SetServerConfiguration(string protocol, string server, long port, string root);

		/// <summary>
		/// Gets the devices list.
		/// </summary>
		/// <param name="list">The list.</param>
		/// <returns></returns>
		[DispId(2)]
		long GetDevicesList(out string list);

		/// <summary>
		/// Configurations the devices.
		/// </summary>
		[DispId(3)]
		void ConfigurationDevices();

		/// <summary>
		/// Creates the session part and supply the Guid generated for the connection.
		/// </summary>
		/// <returns></returns>
		[DispId(4)]
		ICyvelixPadSession CreateCyvelixPadSession();
		/// <summary>
		/// Deletes the Juli ePad session.
		/// </summary>
		/// <param name="sessionGuid">The session identifier.</param>
		/// <returns></returns>
		[DispId(5)]
		int DeleteCyvelixPadSession(string sessionGuid);
		/// <summary>
		/// Resets the binding.
		/// </summary>
		/// <returns>0 for success</returns>
		[DispId(6)]
		int ResetBinding();
		/// <summary>
		/// Error for code example as API request refused or partialy treaty
		/// </summary>
		/// <param name="numError"></param>
		/// <param name="messageError"></param>
		/// <returns>50000 for API request refused or partialy treatment</returns>
		[DispId(7)]
		int GetErrorMessage(int numError, out string messageError);
		/// <summary>
		/// Gets the version of the COM.
		/// </summary>
		/// <returns></returns>
		[DispId(8)]
		string GetVersionCOM();
		/// <summary>
		/// Get Licence information
		/// </summary>
		/// <returns>ICyvelixTabLicence</returns>
		[DispId(9)]
		ICyvelixTabLicence GetLicenceDetails();
		/// <summary>
		/// Request an admin licence
		/// </summary>
		/// <returns>true if request sucess</returns>
		[DispId(10)]
		bool SendMailLicenceCyvelixTab();
	}
}
