/*
 * Holds one settable proxy address, passed along with invitation events.
 */
namespace Cyvelix.WebApi.Client
{
    using System;

    public interface IProxyConfiguration
    {
        Uri Uri { get; set; }
    }
}
