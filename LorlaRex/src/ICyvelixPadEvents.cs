/*
 * Declares the COM callback interface through which a displayed message is passed to the client.
 */
using System.Runtime.InteropServices;

namespace LorlaRex
{
	#region Callbacks
	[Guid("25268DC6-3454-49A3-9337-278B2EE17700")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[ComVisible(true)]
	public interface ICyvelixPadEvents
	{
		/// <summary>
		/// Clients call this by dispatch number 1, so changing it breaks existing callers.
		/// </summary>
		[DispId(1)]
		void MessageDisplayed(string message);
	}
	#endregion
}
