/*
 * Builds the Dynamik web API addresses from a host that HoteDef chooses on each call, and looks up
 * the local OBLADOR service address through ServiceFinder. Requeteur gets its URLs through the
 * IUrlService interface.
 */
using CalbeVo;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using System;

namespace Manager_Dynamik
{
    public interface IUrlService
    {
        Uri GetUrlDynamik();
        string NameServerWebApi();
        Uri GetUrlPosteInfo();
        Uri GetUrlCabinetInfo();
        Uri GetUrlDynamikActuPost();
    }

    public class UrlManager : IUrlService
    {
        readonly ILogManager _logger;
        public const string Hote = "http://internal-api.example";
        public const string HoteTest = "http://internal-api-test.example";

        public UrlManager(ILogManager logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Each getter calls HoteDef again, so URLs built at different times can point to different
        /// hosts.
        /// </summary>
        public Uri GetUrlDynamik()
        {
            // Ends with an empty IdPoste value, so callers append the id straight onto it.
            return new Uri(HoteDef() + "/api/DynamikActusApi?IdPoste=");
        }

        public Uri GetUrlDynamikActuPost()
        {
            return new Uri(HoteDef() + "/api/DynamikActuPostsApi");
        }

        public Uri GetUrlPosteInfo()
        {
            return new Uri(HoteDef() + "/api/PosteInfo");
        }

        public Uri GetUrlCabinetInfo()
        {
            return new Uri(HoteDef() + "/api/CabinetInfo");
        }

        /// <summary>
        /// Returns the OBLADOR service URI with the posteinfo path appended. When the service or
        /// its URI is not found it returns the text "Introuvable", whereas NameServerWebApi returns
        /// null in that case.
        /// </summary>
        public string GetLocalHostSauron()
        {
            ServiceDescription desc = null;

            ServiceFinder finder = new ServiceFinder();
            desc = finder.FindFromCyvelixData("OBLADOR");

            if (desc != null && desc.Uri != null)
            {
                _logger.Info("Cyvelix.RDV", "Url du service Cyvelix rdv :" + desc.Uri.ToString());
                return $"{desc.Uri?.ToString()}api/cyvelix/posteinfo/";
            }
            else
                return "Introuvable";
        }

        public string NameServerWebApi()
        {
            ServiceDescription desc = null;

            ServiceFinder finder = new ServiceFinder();
            desc = finder.FindFromCyvelixData("OBLADOR");

            if (desc != null && desc.Uri != null)
            {
                return desc.Uri.ToString();
            }
            else
                return null;
        }
     
        /// <summary>
        /// The registry entry "DynamikHote" of the Cyvelix settings names the host when set.
        /// Otherwise the check is made on every call, relative to the process's current directory,
        /// so creating or removing "test.txt" switches hosts at runtime.
        /// </summary>
        public static string HoteDef()
        {
            // The server named in the Cyvelix settings (registry entry "DynamikHote") comes first.
            string hote = Juliew.Configuration.ReadCyvelixRegistryEntry("DynamikHote");
            if (!string.IsNullOrWhiteSpace(hote))
            {
                return hote.TrimEnd('/');
            }
            if (System.IO.File.Exists("test.txt"))
            {
                return HoteTest;
            }
            else
                return Hote;

        }
    }
}
