/*
 * Contract for asynchronously extracting settings from string inputs, then reading each value by
 * key as a requested Type.
 */
using System;
using System.Threading.Tasks;

namespace CalbeVo.Application.ParamParser
{
    public interface ISettingsReaderExternal
    {
        Task<bool> Extract(string[] inputs);
        object GetValue(string key, Type t);
    }
}
