/*
 * Dual COM interface exposing one bridge as a read-write array of ActeBridgePatient objects.
 */
using System;
using System.Runtime.InteropServices;

namespace AxWPFBridgeToolInForm
{
	[ComVisible(true)]
	[Guid("AA1DA45C-1947-4A0E-8224-BF12F4ADCF9E")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IBridgePatient
	{
		[DispId(1)]
		ActeBridgePatient[] actes { get; set; }
	}
}
