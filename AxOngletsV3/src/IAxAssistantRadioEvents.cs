using System;
using System.Runtime.InteropServices;

namespace AxOngletsV3
{
	/// <summary>
	/// Evénements du contrôle assistant radio vers l'hôte : les actes radio à insérer.
	/// </summary>
	[ComVisible(true)]
	[Guid("4a7a3880-f2b0-4f2f-9cbe-8f0bb2ebc4cf")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IAxAssistantRadioEvents
	{
		[DispId(1)]
		void OnAddActesClick(JCompoV3COM.IActeRadioPatient[] arrayActePatient);
	}
}
