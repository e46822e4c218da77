/*
 * Gathers file names as static readonly strings; being fields rather than const, their values are
 * read at run time.
 */
namespace CaldelixNetLib
{
    public class CaldelixConstant
    {
        public static readonly string FILE_CLIENTS_DAT = "Clients.dat";
        public static readonly string FILE_CLIENTS2_DAT = "Clients2.dat";
        public static readonly string FILE_CLIENTS3_DAT = "Clieindx.dat";
        public static readonly string FILE_CLIENTS4_DAT = "Clients4.dat";
        public static readonly string FILE_CLIEMUT_DAT = "Cliemut.dat";
    }
}
