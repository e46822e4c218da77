/*
 * Declares asynchronous creation, update and initialisation of a poste, returning PosteInfo or an
 * integer.
 */
using PeltaTro.Sauron;
using System.Threading.Tasks;

namespace Manager_Dynamik
{
    public interface IPosteManager
    {
        Task<PosteInfo> CreatePosteAsync();

        Task<PosteInfo> UpdatePoste(int id, bool isActif = true);

        Task<int> InitPoste(int PosteId);
    }
}
