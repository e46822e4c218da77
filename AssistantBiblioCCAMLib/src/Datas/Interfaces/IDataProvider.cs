/*
 * Synchronous ActeParam provider. Its refresh methods return an int, and its database query takes
 * remember and EstNGAP without defaults.
 */
using System.Collections.Generic;
using AssistantBiblioCCAMLib.Models;

namespace AssistantBiblioCCAMLib.Datas.Interfaces
{
    public interface IDataProvider
    {
        List<ActeParam> Data { get; }
        int RefreshData();
        void ResetData();
        int RefreshDataForCode(string CodeCyvelix, string CodeCCAM);
        List<ActeParam> GetDataFromDB(string CodeCCAM, bool remember, bool EstNGAP);
    }
}
