/*
 * Carries the data of one act as a plain property bag with no change notification. Strings default
 * to empty, PrisEnCharge to true and PanierDeSoin to Aucun, so an instance built with the empty
 * constructor has no null strings.
 */
using AssistantBiblioCCAMLib.Models;

namespace AssistantBiblioCCAMLib.ViewModel
{
    public class DataEnvoiActe
    {
        public string FamilleName { get; set; } = string.Empty;
        public string LibelleCCAM { get; set; } = string.Empty;
        public string CodeCCAM { get; set; } = string.Empty;
        public string RefActe { get; set; } = string.Empty;
        public decimal Tarif { get; set; }
        public string Dents { get; set; } = string.Empty;
        public bool PrisEnCharge { get; set; } = true;
        public string CodeMateriaux { get; set; } = string.Empty;
        public string LibelleObservation { get; set; } = string.Empty;
        public PanierDeSoin PanierDeSoin { get; set; } = PanierDeSoin.Aucun;
        public int DateSoin { get; set; }
        public bool IsBitewing { get; set; }
        public ushort FlagsFaceCouronneRacine { get; set; }
        public FlagIndicateur IndicateurRemboursement { get; set; }

        public DataEnvoiActe()
        {
        }
    }
}
