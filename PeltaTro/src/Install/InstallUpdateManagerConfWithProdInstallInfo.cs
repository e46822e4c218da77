/*
 * Update source combined with product and install details: product name, version, product code,
 * caller, execution mode, install type and third-party application. It offers the same
 * reflection-based metadata export as InstallUpdateManagerConf.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaTro.Install
{
    public class InstallUpdateManagerConfWithProdInstallInfo : IProductConnectionSourceInfo, IProductInfo, IProductInstallInfo, IProductSourceInfo, IUnknownManagerType
    {
        public UpdateManagerType Kind { get; set; }

        /// <summary>
        /// The string properties start as empty text, so GetMeta succeeds unless one of them is
        /// later set to null. The Guid and enum properties are value types and are never null.
        /// </summary>
        public string ConnectionString { get; set; } = "";
        public string Container { get; set; } = "";
        public string Prefix { get; set; } = "";
        public string Token { get; set; } = "";
        public string ProdInfoConnection { get; set; } = "";
        public string ProductName { get; set; } = "";
        public string Version { get; set; } = "";
        public Guid ProductCode { get; set; } = Guid.Empty;
        public Guid CallerId { get; set; } 
        public UpdateKind ExecutionMode { get; set; }
        public InstallType InstallType { get; set; }
        public PeltaTro.ThirdParty.EThirdPartyApplication App { get; set; }

        public Dictionary<string, object> GetTypedMeta()
        {
            return this.GetType().GetProperties().ToDictionary(prop => prop.Name, prop => prop.GetValue(this,null));
        }

        /// <summary>
        /// Guid values are rendered in their default hyphenated form, and enum values by member
        /// name.
        /// </summary>
        public Dictionary<string, string> GetMeta()
        {
            return GetType().GetProperties().ToDictionary(prop => prop.Name, prop => prop.GetValue(this, null).ToString());
        }
    }
}
