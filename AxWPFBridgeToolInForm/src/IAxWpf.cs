/*
 * Dual COM interface through which a host drives the bridge tool: it loads teeth, cabinet and mode
 * data, closes the tool, and reports whether validation succeeded.
 */
using System;
using System.Runtime.InteropServices;

namespace AxWPFBridgeToolInForm
{
	[ComVisible(true)]
	[Guid("7221e19d-cd59-493b-b6b8-9448fa386ed1")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAxWpf
	{
		[DispId(1)]
		void Test();

		[DispId(2)]
		short InitBridgeToolData(string Dents, string Absentes, ushort numCabinet, short CMU, bool bDevisMode, bool bSurImplant);

		[DispId(3)]
		void CloseBridgeTool();

		[DispId(4)]
		void NotifyEndOfValidationProcess(bool bSuccess);
	}
}
