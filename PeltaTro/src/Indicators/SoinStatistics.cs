/*
 * Act line with Cyvelix and CCAM codes, quantity and price; the codes default to empty text and
 * IsSoin defaults to true.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Indicators
{
    public class SoinStatistics
    {
        public bool IsSoin { get; set; } = true;
        public string CyvelixCode { get; set; } = "";
        public string CcamCode { get; set; } = "";
        public int Quantity { get; set; }
        public double Price { get; set; }
    }
}
