using System;
using System.Runtime.InteropServices;

namespace AxOngletsV3
{
	/// <summary>
	/// Interface COM du contrôle assistant radio placé par l'hôte dans un onglet.
	/// </summary>
	[ComVisible(true)]
	[Guid("52fa8e81-6a4a-4d27-819c-beeb5d1ba7b0")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IAxAssistantRadio
	{
		[DispId(1)]
		void SetSelectionDents(string listeDents, int clientId);
	}
}
