/*
 * Declares the operations on Dynamik items for a poste. They fetch web content, mark items read
 * and process HTML content for an item. They also keep two lists of DynamikActuLocal, a local list
 * and a favourites list, which can be read, added to, updated, saved or cleaned, and local items
 * can be deactivated. Most methods take a poste id, and the rest take the items themselves.
 */
using PeltaTro.DynamikActu;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Manager_Dynamik
{
    public interface IManagerActu
    {
        Task<bool> GetContenuWebDynamik(int IdPoste);
        
        void AddReadPostActu(int idposte, int idDynamik);
        
        List<DynamikActuLocal> GetListDynamikLocalActu(int IdPoste);
        
        void UpdateDynamikActu(DynamikActuLocal dynamikActu);

        void AjouterLocalDynamikActu(DynamikActuLocal dynamikActu, int idposte);

        void AjouterLocalDynamikActuFavoris(DynamikActuLocal dynamikActulocalFavoris, int idposte);
        
        bool TraiteHtmlContent(string HtmlContent, DynamikActu da, int IdPoste, int CurrentActu);
        
        bool SaveListDynamikLocalActu(List<DynamikActuLocal> listDynamik);
        
        void DesactiverLocalDynamikActu(DynamikActuLocal dynamikActu, int idposte);
        
        void CleanDynamikActu();
        
        void UpdateDynamikActuFavoris(DynamikActuLocal dynamikActu);
        
        bool SaveListDynamikLocalActuFavoris(List<DynamikActuLocal> listDynamikFavoris);
        
        List<DynamikActuLocal> GetListDynamikLocalActuFavoris(int IdPoste);
    }
}
