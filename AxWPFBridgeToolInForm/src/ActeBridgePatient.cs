/*
 * COM-visible data object holding one act of a bridge, which callers reach through
 * IActeBridgePatient.
 */
using System;
using System.Runtime.InteropServices;

namespace AxWPFBridgeToolInForm
{
	/// <summary>
	/// No class interface is generated, so late-bound callers use the interface's DispIds.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[Guid("E218DA48-9274-4E0A-95BC-60111F45978C")]
	[ProgId("AxWPFBridgeToolInForm.ActeBridge")]
	public class ActeBridgePatient : IActeBridgePatient
	{
		public string CodeActe { get; set; }

		public string Dents { get; set; }

		public short PrisEnCharge { get; set; }

		public string CodeMateriaux { get; set; }
	}
}
