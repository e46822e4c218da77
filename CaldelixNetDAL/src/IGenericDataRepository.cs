/*
 * Generic add, update and remove contract that returns success flags. One Add overload takes the
 * item by reference.
 */
using CaldelixNetLib.Interop;

namespace CaldelixNetDAL
{
    public interface IGenericDataRepository<T>
    {
        bool Add(T item);
        bool Add(ref T item);
        bool Update(T item);
        bool Remove(T item);
    }
}
