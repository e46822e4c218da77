/*
 * IUnknown-based event interface that delivers arrays of bridges with a short devis flag, plus a
 * parameterless close notification.
 */
using System;
using System.Runtime.InteropServices;

namespace AxWPFBridgeToolInForm
{
	[ComVisible(true)]
	[Guid("9d36c320-4de5-4c32-8b0b-ed46992dab14")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAxWpfEvents
	{
		[DispId(1)]
		void OnBridgeValidation(IBridgePatient[] bridges, short bDevis);

		[DispId(2)]
		void OnCanCloseBridgeTool();
	}
}
