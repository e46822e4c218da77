/*
 * Declares a delegate type for handlers that receive one integer value.
 */
namespace AxWPFBridgeToolInForm
{
	public delegate void ControlEventHandler(int NumVal);
}
