/*
 * Describes a service by its alias, interface Type and concrete Type.
 */
using System;

namespace CalbeVo.OnlineService
{
    public interface IOnlineService
    {
        string Alias { get; }
        Type InterfaceType { get; }
        Type ConcreteType { get; }
    }
}
