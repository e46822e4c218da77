/*
 * Keeps the prestation number as text at position 0 and exposes it parsed as an int.
 */
namespace PeltaTro.GroupeB2
{
    public class GroupeActeBase : GroupeBase
    {
        [DataInGroupSV(0)]
        public string NumeroPrestationString { get; set; }
        public int NumeroPrestation
        {
            get
            {
                int result = -1;
                // Null or blank text gives -1; text that cannot be parsed gives 0 because TryParse
                // resets result, and "07" gives 7.
                if (!string.IsNullOrWhiteSpace(NumeroPrestationString))
                {
                    int.TryParse(NumeroPrestationString, out result);
                } 
                return result;
            }
        }
    }
}
