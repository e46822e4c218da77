/*
 * Pairs a CodeRegroupement with an Opposable flag; plain data with no logic.
 */
namespace PeltaTro.ElviMex.AMCPyx
{
    public class RegroupementOpposable
    {
        public string CodeRegroupement { get; set; }
        public bool Opposable { get; set; }

    }
}
