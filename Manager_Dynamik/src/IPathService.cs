/*
 * Declares directory creation and two path lookups that return strings.
 */
namespace Manager_Dynamik
{
    public interface IPathService
    {
        bool CreateDirectory();

        string GetPathCyvelix();
        
        string GetPathDataCyvelix();
    }
}
