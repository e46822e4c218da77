/*
 * Registers this workstation with the server, or refreshes its record, by sending a snapshot of
 * machine facts. InitPoste picks the path: an id of 0 creates a new record, any other id updates
 * the existing one, and the id in the server's reply is the one to keep. Each snapshot gathers the
 * install's DLL file version, the antivirus name via WMI, OS bitness and version, the requeteur's
 * extension version, the firewall flag, the cabinet number and the machine name.
 */
using CalbeVo.Diagnostic;
using PeltaTro.Sauron;
using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Threading.Tasks;

namespace Manager_Dynamik

{
    public class PosteManager : IPosteManager
    {
        private readonly ILogManager _logger;
        private readonly IPathService _pathmanager;
        private readonly ICabinetService _cabinetService;
        private readonly IRequeteur _requeteur;

        public PosteManager(ILogManager logManager, ICabinetService cabinetService, IRequeteur requeteur, IPathService pathmanager)
        {
            _logger = logManager;
            _pathmanager = pathmanager;
            _cabinetService = cabinetService;
            _requeteur = requeteur;
        }
        
        /// <summary>
        /// Exceptions from any getter, such as FileVersionInfo throwing for a missing DLL, are not
        /// caught here and reach InitPoste's catch.
        /// </summary>
        public async Task<PosteInfo> CreatePosteAsync()
        {
            var posteinfo = new PosteInfo
            {
                versionCyvelix = VersionCyvelix(),
                nameAntivirus = NameAntivirus(),
                windowsVersionx64 = Isx64(),
                windowsVersionMajor = WindowsVersionMajor(),
                windowsVersionMinor = WindowsVersionMinor(),
                IsActif = true,
                VersionWebApiService = VersionExtensions(),                
                isPareFeu = IsFireWallActive(),
                licenceNum = await _cabinetService.GetIdCabinetAsync(),
                nomPoste = NamePoste(),
                UpdatedAt = DateTime.Now
            };
            return await _requeteur.CreatePosteInfoAsync(posteinfo);
        }

        /// <summary>
        /// Same snapshot as CreatePosteAsync plus the existing id; IsActif lets a caller report the
        /// workstation as inactive.
        /// </summary>
        public async Task<PosteInfo> UpdatePoste(int id, bool IsActif = true)
        {

            var posteinfo = new PosteInfo
            {
                id = id,
                versionCyvelix = VersionCyvelix(),
                nameAntivirus = NameAntivirus(),
                windowsVersionx64 = Isx64(),
                windowsVersionMajor = WindowsVersionMajor(),
                windowsVersionMinor = WindowsVersionMinor(),
                IsActif = IsActif,
                VersionWebApiService = VersionExtensions(),
                isPareFeu = IsFireWallActive(),
                licenceNum = await _cabinetService.GetIdCabinetAsync(),
                nomPoste = NamePoste(),
                UpdatedAt = DateTime.Now
            };
            return await _requeteur.UpdatePosteInfo(posteinfo);
        }

        public static bool IsFireWallActive()
        {
            return true;
        }        

        /// <summary>
        /// Reads the version resource of a DLL in the install folder; a file with no version string
        /// gives an empty string, while a missing file throws.
        /// </summary>
        public string VersionCyvelix() => FileVersionInfo.GetVersionInfo(Path.Combine(_pathmanager.GetPathCyvelix(), "JWVer.dll")).FileVersion??"";

        public string VersionExtensions()
        {            
            return _requeteur.GetVersionExtensions();
        }     

        private bool Isx64() => Environment.Is64BitOperatingSystem;

        private int WindowsVersionMajor() => Environment.OSVersion.Version.Major;

        private int WindowsVersionMinor() => Environment.OSVersion.Version.Minor;

        public string NameAntivirus()
        {
            try {
                // Queries the SecurityCenter2 WMI namespace, which lists the registered antivirus
                // products.
                var wmi = new ManagementObjectSearcher("root\\SecurityCenter2", "SELECT * FROM AntiVirusProduct");
                object name = null;
                var info = wmi.Get();
                // When several products are listed, only the last one's display name is kept. When
                // none are listed, name stays null and ToString throws, so the catch returns the
                // fallback text.
                foreach (ManagementObject obj in info)
                {
                    name = obj["displayName"];
                    var productState = obj["productState"];
                }

                return name.ToString();
            }
            catch (Exception ex)
            {
                _logger.Error("Erreur à la récupération du nom de l'antivirus", ex);
                return "Antivirus Nok";
            }
        }

        public string NamePoste()
        {
            string name = "";
            try
            {
                name = Environment.MachineName;
            }
            catch (Exception ex)
            {
                _logger.Error("Erreur à la récupération du nom de la machine", ex);
                return name;
            }
            return name;

        }

        /// <summary>
        /// Returns the id to store. For example, 0 with a reply whose id is 42 gives 42, and 7 with
        /// a null reply gives 0. If creation or update throws, the incoming id comes back
        /// unchanged, so a failed create still returns 0.
        /// </summary>
        public async Task<int> InitPoste(int PosteId)
        {
            PosteInfo pi;
            try
            {
                if (PosteId == 0)
                {
                    pi = await CreatePosteAsync();
                    PosteId = pi?.id ?? 0;
                }
                else
                {
                    pi = await UpdatePoste(PosteId, true);
                    PosteId = pi?.id ?? 0;
                }
                return PosteId;
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible de créer le poste sur le serveur dynamik", ex);
                return PosteId;
            }
        }
    }
}
