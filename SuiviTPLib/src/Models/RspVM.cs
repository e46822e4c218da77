/*
 * Holds one received file's identity, its transfer reference and its invoice headers; the empty
 * constructor leaves FacturesRsp null and VirementEncaisse false.
 */
using System.Collections.Generic;

namespace SuiviTPLib.Models
{
    public class RspVM
    {
        public uint NumeroFichier { get; set; }
        public string NomFichier { get; set; }
        public string OrganismeEmetteur { get; set; }
        public uint NumeroPS { get; set; }
        public string TypeEmetteur { get; set; }
        public ReferenceVirement ReferenceVirement { get; set; }

        public List<HeaderFactureVM> FacturesRsp { get; set; }
        public short NombreVirements { get; set; }
        public bool VirementEncaisse = false;

        public RspVM()
        {

        }

    }
}
