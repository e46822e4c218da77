/*
 * Read-only contract exposing the nomenclature as Famille and Acte lists.
 */
using System.Collections.Generic;
using AssistantBiblioCCAMLib.Models;

namespace AssistantBiblioCCAMLib.Datas
{
    public interface INomenclatureCCAM
    {
        List<Famille> Familles { get; }
        List<Acte> Actes { get; }

    }
}
