/*
 * Shared field 0 for act groups: the prestation number as text.
 */
namespace PeltaTro.GroupeB2
{
    public class GroupeActeBase : GroupeBase
    {
        [DataInGroupSV(0)]
        public string NumeroPrestationString { get; set; }

        /// <summary>
        /// Gives -1 for blank text, and 0 for non-numeric text since TryParse zeroes its output.
        /// </summary>
        public int NumeroPrestation
        {
            get
            {
                int retval = -1;

                if (!string.IsNullOrWhiteSpace(NumeroPrestationString))
                {
                    int.TryParse(NumeroPrestationString, out retval);
                }

                return retval;
            }
        }
    }
}
