/*
 * Single-method contract that returns the dental cabinet record and takes no cabinet argument.
 */
using PeltaTro.EntitiesV3;

namespace CaldelixNetDAL.Services.Abstract
{
    public interface ICabinetService
    {
        CabinetDentaireV3 GetCabinet();
    }
}
