/*
 * Maps one CodeCcam to its CodeRegroupement; plain data with no logic.
 */
namespace PeltaTro.ElviMex.AMCPyx
{
    public class CodeCcamRegroupement
    {
        public string CodeCcam { get; set; }

        public string CodeRegroupement { get; set; }
    }
}
