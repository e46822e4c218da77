/*
 * Manages a practitioner's favourites and favourite groups. Three queries take pratId, Save
 * methods return an object of the saved type, and Remove methods take an id and return a bool.
 */
namespace Cyvelix.WebApi.Client.Services
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using PeltaTro.AssistantCCAM.Favoris;

    public interface IAssistantCCAMService
    {
        Task<List<FavoriGroup>> GetFavoriGroupsAsync(int pratId);
        Task<List<FavoriContainer>> GetAllFavorisAsync(int pratId);
        Task<List<FavoriContainer>> GetLonelyFavorisAsync(int pratId);

        Task<FavoriGroup> SaveGroup(FavoriGroup group);
        Task<FavoriContainer> SaveFavori(FavoriContainer favori);

        Task<bool> RemoveGroup(int groupId);
        Task<bool> RemoveFavori(int favoriId);
    }
}
