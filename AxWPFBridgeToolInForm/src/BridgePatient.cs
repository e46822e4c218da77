/*
 * COM-visible container for a bridge's acts, and the type that can fill the IBridgePatient arrays
 * sent to event sinks.
 */
using System;
using System.Runtime.InteropServices;

namespace AxWPFBridgeToolInForm
{
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[Guid("6001CF13-33E9-4061-A466-5E97AF8855E8")]
	[ProgId("AxWPFBridgeToolInForm.ActeBridge")]
	public class BridgePatient : IBridgePatient
	{
		public ActeBridgePatient[] actes { get; set; }
	}
}
