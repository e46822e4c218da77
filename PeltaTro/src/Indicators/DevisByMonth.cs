/*
 * Monthly quote indicators: the number of quotes and proposals, the total proposal price, and the
 * validated quotes with their price. Prices are euro amounts held as double.
 */
using System.ComponentModel.DataAnnotations;

namespace PeltaTro.Indicators
{
    public class DevisByMonth : BaseModel
    {
        public int TotalDevisPropositions
        {
            get; set;
        }

        public int TotalDevis
        {
            get; set;
        }

        public double TotalPropositionsPrice_euros
        {
            get; set;
        }

        public int TotalValidatedDevis
        {
            get; set;
        }

        public double TotalValidatedDevisPrice_euros
        {
            get; set;
        }

        public DevisByMonth() { }

        /// <summary>
        /// Copies position and month through the base constructor, then each value by hand. A new
        /// property must be added here too, and a null copy throws.
        /// </summary>
        public DevisByMonth(DevisByMonth copy):base(copy)
        {
            Months = copy.Months;
            TotalDevisPropositions = copy.TotalDevisPropositions;
            TotalDevis = copy.TotalDevis;
            TotalPropositionsPrice_euros = copy.TotalPropositionsPrice_euros;
            TotalValidatedDevis = copy.TotalValidatedDevis;
            TotalValidatedDevisPrice_euros = copy.TotalValidatedDevisPrice_euros;
        }
    }
}
