/*
 * Pairs an integer quantity with a double total for indicator sums.
 */
namespace PeltaTro.Indicators
{
    public partial class TotalsStats
    {
        public int Quantity { get; set; }
        public double Total { get; set; }
    }
}
