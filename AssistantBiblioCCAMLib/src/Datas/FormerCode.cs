using PeltaTro.ElviMex;
using System.Collections.Generic;

namespace AssistantBiblioCCAMLib.Datas
{
	/// <summary>
	/// Modèle de donnée permettant de formater la sortie d'une fonction réalisant la synchronisation entre une ancienne nomenclature vers l'actuelle nomenclature CCAM
	/// </summary>
	public class FormerCode
	{
		/// <summary>
		/// Code CCAM n'existant plus dans la nomenclature actuelle
		/// </summary>
		public string UnvalidCcamCode { get; set; }

		/// <summary>
		/// Liste des codes CCAM se subsituant à l'ancien code
		/// </summary>
		public List<string> Alternatives { get; set; }
	}
}
