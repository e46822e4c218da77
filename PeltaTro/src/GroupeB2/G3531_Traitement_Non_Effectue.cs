/*
 * Group 3531 carries only a prestation number as its single field.
 */
namespace PeltaTro.GroupeB2
{
    public class G3531_Traitement_Non_Effectue : GroupeBase
    {
        [DataInGroupSV(0)]
        public int NumeroPrestation { get; set; }
    }
}
