/*
 * Dual COM interface for one act of a bridge, callable through the vtable or through IDispatch by
 * the DispIds below.
 */
using System;
using System.Runtime.InteropServices;

namespace AxWPFBridgeToolInForm
{
	[ComVisible(true)]
	[Guid("C86BEB60-AB26-4F4C-8266-8525A79A7DCB")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IActeBridgePatient
	{
		[DispId(1)]
		string CodeActe { get; set; }

		[DispId(2)]
		string Dents { get; set; }

		[DispId(3)]
		short PrisEnCharge { get; set; }

		[DispId(4)]
		string CodeMateriaux { get; set; }
	}
}
