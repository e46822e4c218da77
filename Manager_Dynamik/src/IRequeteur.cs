/*
 * Declares the web calls that Requeteur implements: fetching the item list, creating and updating
 * PosteInfo, posting read marks, and reading the extensions version.
 */
using PeltaTro.Sauron;
using System.Threading.Tasks;

namespace Manager_Dynamik
{
    

    public interface IRequeteur
    {
        Task<bool> RecupererListItem(int IdPoste);

        Task<PosteInfo> CreatePosteInfoAsync(PosteInfo poste);

        Task<bool> AddReadDynamik(int IdPoste, int IdDynamik);

        Task<PosteInfo> UpdatePosteInfo(PosteInfo poste);

        string GetVersionExtensions();
    }
}
