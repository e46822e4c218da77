using CaldelixNetLib.Interop;

namespace CaldelixNetLib.Btrieve
{
    /// <summary>
    /// Minimal contract for a file handle, allowing files of different record types to be held
    /// together.
    /// </summary>
    public interface ICaldelixFileBase
    {

        int Open(int cle = 0);

        int Close();
        /// <summary>
        /// Create a serie of index for the BTrieve file
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        CaldelixErrorEnum CreateIndex(InteropBtrieve.caldelixKey[] keys);
    }
}
