/*
 * Declares one method, GetCountNewsRead, which returns an integer count.
 */
namespace Manager_Dynamik
{
    public interface INewsManager
    {
        int GetCountNewsRead();
    }
}
