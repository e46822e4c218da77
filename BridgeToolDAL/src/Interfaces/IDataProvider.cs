/*
 * Contract for a source of CCAM acts that can be read, and reloaded with a status code.
 */
using BridgeToolModel;
using System.Collections.Generic;

namespace BridgeToolDAL.Interfaces
{
    public interface IDataProvider
    {
        List<ActeElementCCAM> GetData();
        int RefreshData();
    }
}
